namespace eDeklaracje.Common.Extensions
{
    /// <summary>
    /// Holds the namespace that callers import; it has no extensions yet.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace eDeklaracje.Common.Events
{
    /// <summary>
    /// Holds the namespace that callers import; it has no events yet.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
