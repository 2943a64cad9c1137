using System;
using System.Xml;

namespace Jpk.Gateway
{
    /// <summary>
    /// State of a sent file as the gateway reports it. Upo is the receipt's XML once the file is
    /// accepted, otherwise empty.
    /// </summary>
    public class JPKStatus
    {
        public int Code { get; set; }
        public string Description { get; set; }
        public string Details { get; set; }
        public string Timestamp { get; set; }
        public string Upo { get; set; }
    }

    /// <summary>
    /// What one send leaves to be kept with the document: the session's reference number, the
    /// signed InitUpload, the AES key the file was encrypted with and when it was sent.
    /// </summary>
    public class JPKSendFileReceipt
    {
        public string ReferenceNumber { get; set; }
        public XmlDocument SignedInitUpload { get; set; }
        public byte[] EncryptionKey { get; set; }
        public DateTime SendDate { get; set; }
    }

    /// <summary>
    /// Progress calls of the gateway client; the reporter may be null.
    /// </summary>
    internal static class ProgressReporterExtensions
    {
        public static void ReportStartWorkEx(this IProgressReporter reporter, int steps)
        {
            reporter?.ReportStartWork(steps);
        }

        public static void ReportProgressEx(this IProgressReporter reporter, int steps)
        {
            reporter?.ReportProgress(steps);
        }

        public static void ReportMessageEx(this IProgressReporter reporter, string message)
        {
            reporter?.ReportMessage(message);
        }
    }
}
