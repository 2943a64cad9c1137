/*
 * Drives the upload gateway. InvokeBeginUpload posts an XML request and gets back a reference
 * number with per-file upload instructions. That reply feeds InvokePutBlob, which streams each
 * file part to its given URL, and InvokeFinishUpload, which reports the blob names back under the
 * same reference. InvokeStatus later polls by reference number. Every request comes from one
 * factory, and every call turns an HTTP error response into an ApplicationException carrying the
 * status and the body.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Security;
using System.IO;
using Jpk.Gateway;
using System.Xml;
using System.Web.Script.Serialization;
using Infra.Net.BCHttps;
using System.Web;

namespace Jpk.Gateway.Internals.RestAPI
{
    class JPKProxy
    {
        /// <summary>
        /// Endpoint addresses fixed at construction; statusServiceURL is a base to which
        /// InvokeStatus appends a slash and the reference number.
        /// </summary>
        string initUploadServiceURL = null;
        string finishUploadServiceURL = null;
        string statusServiceURL = null;
        bool bypassSSLCertificateValidation = false;

        public JPKProxy(string initUploadServiceURL, string finishUploadServiceURL, string statusServiceURL, bool bypassSSLCertificateValidation)
        {
            this.initUploadServiceURL = initUploadServiceURL;
            this.finishUploadServiceURL = finishUploadServiceURL;
            this.statusServiceURL = statusServiceURL;
            this.bypassSSLCertificateValidation = bypassSSLCertificateValidation;
        }

        /// <summary>
        /// Sends the init-upload XML as a UTF-8 POST body and deserializes the JSON reply with
        /// JavaScriptSerializer. The resulting reference number and RequestToUploadFileList drive
        /// InvokePutBlob and InvokeFinishUpload.
        /// </summary>
        internal InitUploadResponse InvokeBeginUpload(XmlDocument initUploadRequestDocument)
        {
            InitUploadResponse ret = null;
            if (bypassSSLCertificateValidation)
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = (senderX, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
            }
            WebRequest req = CreateWebRequest(initUploadServiceURL);
            req.Method = "POST";
            byte[] bytesToWrite = Encoding.UTF8.GetBytes(initUploadRequestDocument.OuterXml);
            req.ContentType = "application/xml; charset=utf-8";
            // ContentLength must be set before GetRequestStream opens the body stream. It is the
            // UTF-8 byte count, not the string length, so a character such as ł counts as two
            // bytes.
            req.ContentLength = bytesToWrite.Length;
            using (Stream stream = req.GetRequestStream())
            {
                stream.Write(bytesToWrite, 0, bytesToWrite.Length);
            }
            try
            {
                using (var resp = req.GetResponse())
                {
                    var respBuffer = ReadResponseBytes(resp);
                    string responseData = Encoding.UTF8.GetString(respBuffer);
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    ret = js.Deserialize<InitUploadResponse>(responseData);
                }
            }
            catch (WebException wex) when (wex.Response != null)
            {
                // Only WebExceptions that carry a server response land here; failures with no
                // response propagate unchanged. The body is read only when a positive length is
                // declared, then the status and body are rethrown as an ApplicationException.
                using (var resp = wex.Response)
                {
                    string responseData = string.Empty;
                    if (resp.ContentLength > 0)
                    {
                        var respBuffer = ReadResponseBytes(resp);
                        responseData = Encoding.UTF8.GetString(respBuffer);
                    }
                    HttpStatusCode status = GetStatusCode(resp);
                    throw new ApplicationException("Serwer odrzucił żądanie. Kod błędu: " + status + ", treść odpowiedzi: " + responseData);
                }
            }
            return ret;
        }

        /// <summary>
        /// Tells the service that the listed blobs are uploaded, sending the reference number and,
        /// in list order, the BlobName of every RequestToUploadFileList entry as JSON.
        /// </summary>
        internal void InvokeFinishUpload(InitUploadResponse initUploadData)
        {
            if (bypassSSLCertificateValidation)
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = (senderX, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
            }
            var req = new FinishUploadRequest();
            req.ReferenceNumber = initUploadData.ReferenceNumber;
            req.AzureBlobNameList = initUploadData.RequestToUploadFileList.Select((f) => f.BlobName).ToArray();

            JavaScriptSerializer js = new JavaScriptSerializer();
            var requestDataJson = js.Serialize(req);

            WebRequest httpWReq = CreateWebRequest(finishUploadServiceURL);
            httpWReq.Method = "POST";
            byte[] bytesToWrite = Encoding.UTF8.GetBytes(requestDataJson);
            httpWReq.ContentType = "application/json";
            httpWReq.ContentLength = bytesToWrite.Length;
            using (Stream stream = httpWReq.GetRequestStream())
            {
                stream.Write(bytesToWrite, 0, bytesToWrite.Length);
            }
            try
            {
                using (WebResponse resp = httpWReq.GetResponse())
                {
                    // The reply body is read and decoded but not used; success is signalled only
                    // by the absence of an exception.
                    var respBuffer = ReadResponseBytes(resp);
                    string responseData = Encoding.UTF8.GetString(respBuffer);

                }
            }
            catch (WebException wex) when (wex.Response != null)
            {
                using (var resp = wex.Response)
                {
                    string responseData = string.Empty;
                    if (resp.ContentLength > 0)
                    {
                        var respBuffer = ReadResponseBytes(resp);
                        responseData = Encoding.UTF8.GetString(respBuffer);
                    }
                    HttpStatusCode status = GetStatusCode(resp);
                    throw new ApplicationException("Serwer odrzucił żądanie. Kod błędu: " + status + ", treść odpowiedzi: " + responseData);
                }
            }
        }

        /// <summary>
        /// Fetches the processing status for a reference number with a GET, for example base "base"
        /// and reference "123" give "base/123". The JSON reply is deserialized into StatusResponse.
        /// </summary>
        internal StatusResponse InvokeStatus(string referenceNumber)
        {
            StatusResponse ret = null;
            string url = statusServiceURL + "/" + referenceNumber;

            if (bypassSSLCertificateValidation)
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = (senderX, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
            }
            WebRequest req = CreateWebRequest(url);
            req.Method = "GET";
            try
            {
                using (var resp = req.GetResponse())
                {
                    var respBuffer = ReadResponseBytes(resp);
                    string responseData = Encoding.UTF8.GetString(respBuffer);
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    ret = js.Deserialize<StatusResponse>(responseData);
                }
            }
            catch (WebException wex) when (wex.Response != null)
            {
                using (var resp = wex.Response)
                {
                    string responseData = string.Empty;
                    if (resp.ContentLength > 0)
                    {
                        var respBuffer = ReadResponseBytes(resp);
                        responseData = Encoding.UTF8.GetString(respBuffer);
                    }
                    HttpStatusCode status = GetStatusCode(resp);
                    throw new ApplicationException("Serwer odrzucił żądanie. Kod błędu: " + status + ", treść odpowiedzi: " + responseData);
                }
            }
            return ret;
        }

        /// <summary>
        /// Uploads the parts one after another. FilesParts and FilesNames are read in parallel by
        /// index, so part i must match name i, and each part goes to the upload entry whose
        /// FileName equals that name. Returned status codes are ignored; a failure stops the loop
        /// through an exception.
        /// </summary>
        internal void InvokePutBlob(JPKSendFileData file, InitUploadResponse initUploadData, IProgressReporter reporter)
        {
            for (int i = 0; i < file.FilesParts.Length; ++i)
            {
                var fileName = file.FilesNames[i];
                var uploadFile = initUploadData.RequestToUploadFileList.FirstOrDefault((f) => f.FileName == fileName);
                InvokePutBlob(file.FilesParts[i], uploadFile, reporter);
            }
        }

        /// <summary>
        /// Streams one file to the URL, with the HTTP method and headers the init reply gave for
        /// it, and returns the status code of a successful response.
        /// </summary>
        internal HttpStatusCode InvokePutBlob(string filePathToSend, RequestToUploadFile filePutBlobData, IProgressReporter reporter)
        {
            var request = CreateWebRequest(filePutBlobData.Url);
            request.Method = filePutBlobData.Method;
            // The declared length is the file size on disk, set before the request stream opens,
            // so the loop below must write exactly that many bytes.
            request.ContentLength = new FileInfo(filePathToSend).Length;
            foreach (var h in filePutBlobData.HeaderList)
            {
                request.Headers.Add(h.Key, h.Value);
            }

            // Uses 128 KiB chunks, so a 300 KiB file is written as 128, 128 and 44 KiB. After each
            // write the reporter gets that chunk's byte count, so progress is measured in bytes.
            byte[] reqBuffer = new byte[128 * 1024];
            using (FileStream fs = File.OpenRead(filePathToSend))
            {
                using (Stream s = request.GetRequestStream())
                {
                    int len = fs.Read(reqBuffer, 0, reqBuffer.Length);
                    while (len > 0)
                    {
                        s.Write(reqBuffer, 0, len);
                        reporter.ReportProgressEx(len);
                        len = fs.Read(reqBuffer, 0, reqBuffer.Length);
                    }
                }
            }
            try
            {
                using (var resp = request.GetResponse())
                {
                    var respBuffer = ReadResponseBytes(resp);
                    string responseData = Encoding.UTF8.GetString(respBuffer);
                    return GetStatusCode(resp);
                }
            }
            catch (WebException wex) when (wex.Response != null)
            {
                using (var resp = wex.Response)
                {
                    string responseData = string.Empty;
                    if (resp.ContentLength > 0)
                    {
                        var respBuffer = ReadResponseBytes(resp);
                        responseData = Encoding.UTF8.GetString(respBuffer);
                    }
                    HttpStatusCode status = GetStatusCode(resp);
                    throw new ApplicationException("Serwer odrzucił żądanie. Kod błędu: " + status + ", treść odpowiedzi: " + responseData);
                }
            }
        }

        /// <summary>
        /// All four operations build their requests here, so they share the BCHttpsRequest
        /// transport.
        /// </summary>
        private WebRequest CreateWebRequest(string url)
        {
            return new BCHttpsRequest(new Uri(url));
        }

        /// <summary>
        /// Reads the status from either of the two response types checked; any other response type
        /// yields 300 MultipleChoices as a fallback.
        /// </summary>
        private HttpStatusCode GetStatusCode(WebResponse response)
        {
            HttpStatusCode status = System.Net.HttpStatusCode.MultipleChoices;
            if (response is HttpWebResponse)
            {
                status = (response as HttpWebResponse).StatusCode;
            }
            else if (response is BCHttpResponse)
            {
                status = (response as BCHttpResponse).StatusCode;
            }
            return status;
        }

        /// <summary>
        /// Reads exactly ContentLength bytes into a buffer of that size. One read runs first, then
        /// the loop reads until the declared length is reached: with 10 declared bytes and a first
        /// read of 4, it asks for the remaining 6. A stream that ends early throws
        /// EndOfStreamException. A declared length of 0 gives an empty array.
        /// </summary>
        private Byte[] ReadResponseBytes(WebResponse resp)
        {
            var respBuffer = new Byte[resp.ContentLength];
            int totalRead = 0;
            using (var stream = resp.GetResponseStream())
            {
                int remaining = respBuffer.Length - totalRead;
                int nowRead = stream.Read(respBuffer, totalRead, remaining);
                totalRead += nowRead;
                while (totalRead < resp.ContentLength)
                {
                    remaining = respBuffer.Length - totalRead;
                    if (remaining <= 0) throw new InvalidOperationException("Za mały bufor do odczytania odpowiedzi serwera");

                    nowRead = stream.Read(respBuffer, totalRead, remaining);
                    if (nowRead <= 0) throw new EndOfStreamException("Odpowiedź serwera urwała się przed jej końcem");
                    totalRead += nowRead;
                }
            }
            return respBuffer;
        }
    }
}
