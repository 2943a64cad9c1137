/*
 * Distinguishes two document kinds: normal cyclical and control.
 */
namespace Jpk.Gateway
{
    public enum JPKDocumentTypeEnum
    {
        NormalCyclical,
        Control
    }

}
