/*
 * Parses the HTTP status line and headers that a server sends back over an already established
 * BouncyCastle TLS connection, and exposes them through the standard WebResponse members. The
 * constructor reads the whole header block at once. This leaves the TLS stream at the first body
 * byte. It then throws for an unwanted status. GetResponseStream later wraps that same stream,
 * using the parsed Transfer-Encoding and Content-Length headers. Close ends the TLS session shared
 * with the request.
 */
using Org.BouncyCastle.Crypto.Tls;
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Infra.Net.BCHttps
{
  public class BCHttpResponse : System.Net.WebResponse
  {
    private System.Net.WebHeaderCollection headers;
    private Uri responseUri;
    /// <summary>
    /// Shared with the request that created this response; its Stream carries both the headers read
    /// here and the body handed out later.
    /// </summary>
    private TlsClientProtocol tlsProtocol = null;

    internal BCHttpResponse(Uri responseUri, TlsClientProtocol tlsProtocol)
    {
      this.responseUri = responseUri;
      this.tlsProtocol = tlsProtocol;
      this.headers = new System.Net.WebHeaderCollection();
      ReadResponseHeaders(tlsProtocol.Stream);

      // Only 200, 201 and 202 count as success, so a 204 or any redirect also throws. The
      // WebException's Response is this object, so callers can still read its status and headers.
      if (StatusCode != System.Net.HttpStatusCode.OK && StatusCode != System.Net.HttpStatusCode.Created &&
        StatusCode != System.Net.HttpStatusCode.Accepted)
      {
        throw new System.Net.WebException("Erroneous Status Code", null, System.Net.WebExceptionStatus.UnknownError, this);
      }
    }

    //
    // The properties below are specific to HTTP. The can be used to retrieve the HTTP-specific status line and headers
    //
    public string HttpVersion { get; set; }
    public System.Net.HttpStatusCode StatusCode { get; set; }
    public string StatusDescription { get; set; }

    //
    // The properties below comply with the standard response behaviour. The body is always returned
    // through the stream (GetResponseStream).
    //
    public override long ContentLength { get; set; }
    public override string ContentType { get; set; }
    public override System.Net.WebHeaderCollection Headers { get { return this.headers; } }
    public override Uri ResponseUri { get { return this.responseUri; } }
    public override bool IsFromCache { get { return false; } }
    public override bool IsMutuallyAuthenticated { get { return false; } }

    /// <summary>
    /// Closing the response ends the TLS session and the connection of the whole request.
    /// </summary>
    public override void Close()
    {
      tlsProtocol.Close();
    }

    public override Stream GetResponseStream()
    {
      bool isChunked = false;
      string transferEncoding = this.Headers.Get("Transfer-Encoding");
      // Only the exact, case-sensitive value "chunked" turns on chunked reading; a combined value
      // such as "gzip, chunked" does not.
      if (!string.IsNullOrEmpty(transferEncoding) && transferEncoding == "chunked")
      {
        isChunked = true;
      }
      long? contentLength = null;
      // A body without a Content-Length header has no length limit; one of 0 is empty.
      if (this.Headers.Get("Content-Length") != null)
      {
        contentLength = this.ContentLength;
      }
      return new NonCloseableHttpStream(tlsProtocol.Stream, isChunked, contentLength);
    }

    private void ReadResponseHeaders(Stream stream)
    {
      byte[] endOfHeaderSequence = Encoding.ASCII.GetBytes("\r\n\r\n");
      byte[] responseBytes = StreamHelper.ReadResponseUntilByteSequence(stream, endOfHeaderSequence);
      string responseString = Encoding.ASCII.GetString(responseBytes);
      string[] lines = responseString.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
      if (lines.Length == 0)
      {
        throw new System.Net.WebException("Bad response received", System.Net.WebExceptionStatus.ReceiveFailure);
      }

      // Status (first line)
      string statusLine = lines[0];
      string[] statusParts = statusLine.Split(' ');
      this.HttpVersion = statusParts[0];
      // For "HTTP/1.1 404 Not Found", the split gives HttpVersion "HTTP/1.1", StatusCode 404 and
      // StatusDescription "Not Found". A line with no second part throws IndexOutOfRangeException,
      // and a non-numeric code throws FormatException.
      this.StatusCode = (System.Net.HttpStatusCode)int.Parse(statusParts[1]);
      this.StatusDescription = string.Join(" ", statusParts, 2, statusParts.Length - 2);

      // Headers
      if (lines.Length > 1)
      {
        for (int i = 1; i < lines.Length; i++)
        {
          string line = lines[i];
          int idx = line.IndexOf(':');
          // Lines without a colon, or starting with one, are skipped. A repeated header name is
          // appended, so Get returns its values joined by commas.
          if (idx > 0)
          {
            string key = line.Substring(0, idx).TrimEnd();
            string val = line.Substring(idx + 1).TrimStart();
            this.Headers.Add(key, val);
            // Header names are case-insensitive, so "content-length" sets ContentLength too.
            if (string.Equals(key, "Content-Type", StringComparison.OrdinalIgnoreCase))
            {
              this.ContentType = val;
            }
            else if (string.Equals(key, "Content-Length", StringComparison.OrdinalIgnoreCase))
            {
              long len = 0;
              // NumberStyles.None accepts digits only. A sign, trailing spaces or a value above
              // long.MaxValue leaves ContentLength at its previous value, which is 0 unless an
              // earlier header set it.
              if (long.TryParse(val, NumberStyles.None, CultureInfo.InvariantCulture, out len))
              {
                this.ContentLength = len;
              }
            }
          }
        }
      }
    }
  }
}
