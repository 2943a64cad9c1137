namespace eDeklaracje.Model
{
    /// <summary>
    /// Adobe Reader on this computer, as the PDF previews use it. The previews ask nothing of it
    /// yet.
    /// </summary>
    public interface IAdobeReaderHelper
    {
    }

    /// <summary>
    /// The plain implementation.
    /// </summary>
    public class AdobeReaderHelper : IAdobeReaderHelper
    {
    }
}
