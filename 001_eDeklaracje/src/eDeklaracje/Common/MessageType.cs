namespace eDeklaracje.Common
{
    /// <summary>
    /// Kind of message shown to the user, which also decides its icon and buttons.
    /// </summary>
    public enum MessageType
    {
        Information,
        Warning,
        Error,
        Question,
    }
}
