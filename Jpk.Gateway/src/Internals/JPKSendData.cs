using System.Security.Cryptography;

namespace Jpk.Gateway.Internals
{
    /// <summary>
    /// A JPK file ready to send: its encrypted, split parts with the AES key (and that key encrypted
    /// for the ministry) and the document type ("JPK" or "JPKAH").
    /// </summary>
    class JPKSendData
    {
        public Aes EncryptionKey { get; set; }
        public byte[] EncryptionKeyEncryptedByRSA { get; set; }
        public string DocumentType { get; set; }
        public string RestApiVersion { get; set; }
        public JPKSendFileData[] FilesToSend { get; set; }
    }

    /// <summary>
    /// A JPK file on disk and its form code (KodFormularza: text, kodSystemowy, wersjaSchemy).
    /// </summary>
    class JPKFileData
    {
        public string FilePath { get; set; }
        public string SchemaVersion { get; set; }
        public string FormSystemCode { get; set; }
        public string FormCode { get; set; }
    }
}
