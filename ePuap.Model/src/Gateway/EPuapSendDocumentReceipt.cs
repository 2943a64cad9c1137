namespace ePuap.Gateway
{
    /// <summary>
    /// The mailbox service's answer to a sent document (OdpowiedzSkrytki). StatusKod 1 means the
    /// document was accepted.
    /// </summary>
    public class EPuapSendDocumentReceipt
    {
        public int StatusKod { get; internal set; }
        public string StatusKomunikat { get; internal set; }
        public string IdentyfikatorDokumentu { get; internal set; }

        /// <summary>
        /// Id of the official acknowledgement of receipt (UPP); empty for a trial send.
        /// </summary>
        public string IdentyfikatorUPP { get; internal set; }
    }
}
