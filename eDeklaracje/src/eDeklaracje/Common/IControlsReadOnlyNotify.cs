/*
 * Lets a control react before and after being set read-only.
 */
using eDeklaracje.Common;

namespace eDeklaracje.Common
{
    public interface IControlsReadOnlyNotify
    {
        bool BeforeSetReadOnly();
        void AfterReadOnly();
    }
}
