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
        /// <summary>
        /// A question answered with Yes or No.
        /// </summary>
        YesNo,
        /// <summary>
        /// A question answered with Yes, No or Cancel.
        /// </summary>
        YesNoCancel,
    }
}
