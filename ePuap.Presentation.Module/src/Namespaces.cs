namespace ePuap.Presentation.Module.DocumentFileExportPres
{
    /// <summary>
    /// Holds the namespace that callers import; it has no presenter yet.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
