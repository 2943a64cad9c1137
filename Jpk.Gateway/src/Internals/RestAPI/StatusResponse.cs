namespace Jpk.Gateway.Internals.RestAPI
{
    /// <summary>
    /// The JSON answer of Status; Upo is HTML-encoded.
    /// </summary>
    class StatusResponse
    {
        public int Code { get; set; }
        public string Description { get; set; }
        public string Details { get; set; }
        public string Timestamp { get; set; }
        public string Upo { get; set; }
    }

    /// <summary>
    /// Where and how to upload one part: the request (URL, method, headers) the server prepared.
    /// </summary>
    class RequestToUploadFile
    {
        public string FileName { get; set; }
        public string BlobName { get; set; }
        public string Url { get; set; }
        public string Method { get; set; }
        public Header[] HeaderList { get; set; }
    }
}
