namespace eDeklaracje.Presentation.Controls.Alert
{
    /// <summary>
    /// Holds the namespace that callers import; it has no alerts yet.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
