namespace eDeklaracje.Model.Util
{
    /// <summary>
    /// Holds the namespace that callers import; it has no helpers yet.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
