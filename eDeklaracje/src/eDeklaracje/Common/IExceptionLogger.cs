/*
 * Declares logging of an exception, optionally with an extra message.
 */
using System;

namespace eDeklaracje.Common
{
    public interface IExceptionLogger
    {
        void LogException(Exception ex);
        void LogException(Exception ex, string message);
    }
}
