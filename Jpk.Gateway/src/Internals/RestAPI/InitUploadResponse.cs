/*
 * Holds plain data classes exchanged with the upload service: the init-upload reply, a header key
 * and value pair, and the finish request. The reply carries a reference number, a timeout and
 * per-file upload instructions. The finish request names the uploaded blobs for that reference.
 */
using Jpk.Gateway;

namespace Jpk.Gateway.Internals.RestAPI
{
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class InitUploadResponse
    {
        public string ReferenceNumber { get; set; }
        public int TimeoutInSec { get; set; }
        public RequestToUploadFile[] RequestToUploadFileList { get; set; }
    }
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class Header
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class FinishUploadRequest
    {
        public string ReferenceNumber { get; set; }
        public string[] AzureBlobNameList { get; set; }
    }
}
