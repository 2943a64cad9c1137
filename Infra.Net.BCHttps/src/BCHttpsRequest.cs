/*
 * Sends an HTTPS request over a raw socket using BouncyCastle's TLS client, optionally tunnelling
 * through an HTTP proxy with CONNECT. Whichever of GetRequestStream or GetResponse runs first
 * opens the socket, performs the handshake and writes the request line and headers. The other one
 * then reuses that TLS connection, so a body must be written to the request stream before
 * GetResponse is called. During the handshake the nested authentication class checks the server
 * certificate against the system's trust store and the request host. A static resolver also
 * supplies referenced assemblies from resources embedded in this assembly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;

using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Tls;
using Org.BouncyCastle.Security;

using X509 = System.Security.Cryptography.X509Certificates;

namespace Infra.Net.BCHttps
{
  public class BCHttpsRequest : WebRequest
  {
    /// <summary>
    /// Assemblies already loaded by FindAssem, keyed by simple name, so a repeated resolve of the
    /// same name returns the stored Assembly instead of loading its bytes again.
    /// </summary>
    private static Dictionary<string, Assembly> libs;

    static BCHttpsRequest()
    {
      libs = new Dictionary<string, Assembly>();
      // Registered in the static constructor, so the handler is in place before this type is first
      // used. It receives every failed assembly resolve in the application domain, not only this
      // library's.
      AppDomain.CurrentDomain.AssemblyResolve += FindAssem;
    }

    private static Assembly FindAssem(object sender, ResolveEventArgs args)
    {
      Assembly ret = null;

      string name = new AssemblyName(args.Name).Name;

      if (libs.ContainsKey(name))
        return libs[name];

      // A missing resource gives a null stream, and the resulting exception is swallowed like any
      // other load failure. Null is then returned, so the runtime reports the assembly as not
      // found in its usual way.
      try
      {
        // GetManifestResourceStream(Type, string) scopes the name by the namespace of lib.Lib, so
        // a request for "Foo" looks up the resource "Infra.Net.BCHttps.lib.Foo.dll".
        using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(lib.Lib),
          name + ".dll"))
        {
          var assemData = new BinaryReader(stream).ReadBytes((int)stream.Length);
          var assem = Assembly.Load(assemData);

          libs[name] = assem;

          ret = assem;
        }
      }
      catch
      {
      }

      return ret;
    }

    private Socket socket = null;
    private TlsClientProtocol tlsProtocol = null;
    private Uri requestUri;

    public BCHttpsRequest(Uri uri)
    {
      requestUri = uri;

      CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Default);
      Headers = new WebHeaderCollection();
      // Only the host name goes into the Host header; the port is left out even when the URI has a
      // non-default one.
      Headers.Add("Host", requestUri.Host);

      // Copy Parameter from a http request
      var normalRequest = (HttpWebRequest)Create(uri);
      // An HttpWebRequest created for the same URI supplies the platform defaults: the system
      // proxy, method GET, ContentLength -1 and a Timeout of 100000 milliseconds.
      Proxy = normalRequest.Proxy;
      Method = normalRequest.Method;
      ContentType = normalRequest.ContentType;
      ContentLength = normalRequest.ContentLength;
      Timeout = normalRequest.Timeout;
    }

    public override long ContentLength { get; set; }
    public override string ContentType { get; set; }
    public override WebHeaderCollection Headers { get; set; }
    public override IWebProxy Proxy { get; set; }
    public override string Method { get; set; }
    public override Uri RequestUri { get { return this.requestUri; } }
    public override int Timeout { get; set; }
    public override System.Net.Cache.RequestCachePolicy CachePolicy { get; set; }
    public override string ConnectionGroupName { get; set; }
    public override ICredentials Credentials
    {
      get { return base.Credentials; }
      set { base.Credentials = value; }
    }
    public override bool PreAuthenticate { get; set; }
    public override bool UseDefaultCredentials { get; set; }

    public override Stream GetRequestStream()
    {
      if (tlsProtocol == null)
      {
        // Connecting here writes the request line and headers at once, so the returned stream
        // carries only the body, which follows them directly.
        EstablishConnection(true);
      }

      bool isChunked = false;
      string transferEncoding = this.Headers.Get("Transfer-Encoding");
      if (!string.IsNullOrEmpty(transferEncoding) && transferEncoding == "chunked")
      {
        isChunked = true;
      }
      // Checked after the connection is set up, because EstablishConnection may have just added
      // Transfer-Encoding: chunked for a body that has a content type but no length.
      return new NonCloseableHttpStream(tlsProtocol.Stream, isChunked);
    }

    public override WebResponse GetResponse()
    {
      if (tlsProtocol == null)
      {
        // Without an earlier GetRequestStream the request goes out with headers only. Otherwise
        // the connection opened there is reused, and the response is read from the same TLS
        // stream.
        EstablishConnection(false);
      }
      return new BCHttpResponse(this.requestUri, tlsProtocol);
    }

    #region Private Methods

    private void EstablishConnection(bool setChunkedIfNoLength)
    {
      if (tlsProtocol != null)
      {
        throw new InvalidOperationException("Connection already established");
      }

      bool isUsingProxy;
      Uri destinationUri;
      if (Proxy == null || Proxy.IsBypassed(this.requestUri))
      {
        // Direct connection
        isUsingProxy = false;
        destinationUri = this.requestUri;
      }
      else
      {
        isUsingProxy = true;
        destinationUri = Proxy.GetProxy(this.requestUri);
      }

      // Only the first address that DNS returns is tried; if connecting to it fails, no other
      // address is attempted.
      IPAddress ipAddress = Dns.GetHostAddresses(destinationUri.Host)[0];
      IPEndPoint ipEndPoint = new IPEndPoint(ipAddress, destinationUri.Port);
      socket = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
      // Timeout bounds each send and receive (handshake and response included); the connect itself
      // is bounded by the system.
      socket.SendTimeout = socket.ReceiveTimeout = Timeout;
      socket.Connect(ipEndPoint);
      // Separate write and read streams over one socket, both owning it, are handed to the TLS
      // layer as its output and input; closing the TLS layer (or its failing) closes the socket.
      NetworkStream networkStream = new NetworkStream(socket, FileAccess.Write, true);
      NetworkStream networkReadStream = new NetworkStream(socket, FileAccess.Read, true);

      if (isUsingProxy)
      {
        string newLine = "\r\n";

        // Send CONNECT command  to proxy, appending the port number
        string firstline = "CONNECT " + this.requestUri.Host + ":" + this.requestUri.Port.ToString() + " HTTP/1.1" + newLine;
        WriteAscii(networkStream, firstline);

        // End request with another empty line
        WriteAscii(networkStream, newLine);

        // Read proxy server response
        byte[] endOfHeaderSequence = Encoding.ASCII.GetBytes(newLine + newLine);
        // Reading byte by byte up to the blank line stops right at the end of the proxy's reply,
        // so the next bytes on the read stream belong to the TLS handshake.
        byte[] responseBytes = StreamHelper.ReadResponseUntilByteSequence(networkReadStream, endOfHeaderSequence);
        string responseString = Encoding.ASCII.GetString(responseBytes);
        string[] lines = responseString.Split(new string[] { newLine }, StringSplitOptions.RemoveEmptyEntries);
        if (lines.Length == 0)
        {
          socket.Close();
          throw new WebException("Bad response received from proxy server", WebExceptionStatus.ReceiveFailure);
        }

        // Check status code
        string statusLine = lines[0];
        string[] statusLineItems = statusLine.Split(' ');
        string httpVersion = statusLineItems[0];
        HttpStatusCode code = (HttpStatusCode)int.Parse(statusLineItems[1]);
        string statusDescription = string.Join(" ", statusLineItems, 2, statusLineItems.Length - 2);
        // Any status other than 200, 201 or 202, such as 407 when the proxy asks for credentials,
        // closes the socket and fails before TLS starts.
        if (code != HttpStatusCode.OK && code != HttpStatusCode.Created && code != HttpStatusCode.Accepted)
        {
          socket.Close();
          throw new WebException("Proxy server rejected request: " + ((int)code).ToString() + " " + statusDescription,
           WebExceptionStatus.ReceiveFailure);
        }
      }

      // Negotiate TLS


      SecureRandom secureRandom = new SecureRandom();
      // The TLS layer reads from the read-only stream and writes to the write-only one. Everything
      // sent afterwards, including the request header, goes encrypted through tlsProtocol.Stream.
      tlsProtocol = new TlsClientProtocol(networkReadStream, networkStream, secureRandom);
      var tlsClient = new MyDefaultTlsClient(this.requestUri.Host);
      // Connect blocks until the handshake completes. MyTlsAuthentication can abort it with a
      // fatal alert when the server certificate fails its checks.
      tlsProtocol.Connect(tlsClient);

      // Send HTTPS request
      if (!string.IsNullOrEmpty(this.ContentType))
      {
        Headers["Content-Type"] = this.ContentType;
      }
      // ContentLength defaults to -1 from the constructor, and 0 is handled the same way, so
      // neither value adds a Content-Length header.
      if (this.ContentLength > 0)
      {
        Headers["Content-Length"] = this.ContentLength.ToString(CultureInfo.InvariantCulture);
      }
      // A body with a content type but no length is sent chunked, unless the caller already set
      // Transfer-Encoding. For example, ContentType "application/json" with ContentLength -1 adds
      // Transfer-Encoding: chunked.
      if (string.IsNullOrEmpty(Headers["Content-Length"]) && !string.IsNullOrEmpty(Headers["Content-Type"]))
      {
        string transferEncoding = this.Headers.Get("Transfer-Encoding");
        if (string.IsNullOrEmpty(transferEncoding))
        {
          Headers["Transfer-Encoding"] = "chunked";
        }
      }
      byte[] header = CreateRequestHeader(Method, this.requestUri.OriginalString, Headers);
      tlsProtocol.Stream.Write(header, 0, header.Length);
    }

    private void WriteAscii(NetworkStream stream, string text)
    {
      byte[] bytes = Encoding.ASCII.GetBytes(text);
      stream.Write(bytes, 0, bytes.Length);
    }

    private byte[] CreateRequestHeader(string method, string addresss, WebHeaderCollection headers)
    {
      StringBuilder res = new StringBuilder();
      res.Append(method + " " + addresss + " HTTP/1.1" + "\r\n");

      foreach (string key in headers.Keys)
      {
        // The indexer returns all values of a repeated header joined by commas, so each name is
        // written on a single line. Characters outside ASCII become '?' when encoded.
        string value = headers[key];
        res.Append(key + ": " + value + "\r\n");
      }
      res.Append("\r\n");

      return Encoding.ASCII.GetBytes(res.ToString());
    }

    #endregion

    /// <summary>
    /// Validates the server's certificate during the handshake. GetClientCredentials returns null,
    /// so no client certificate is offered.
    /// </summary>
    private class MyTlsAuthentication : TlsAuthentication
    {
      private readonly string host;

      public MyTlsAuthentication(string host)
      {
        this.host = host;
      }

      public TlsCredentials GetClientCredentials(CertificateRequest certificateRequest)
      {
        return null;
      }

      public void NotifyServerCertificate(Certificate serverCertificate)
      {
        X509CertificateStructure[] certificates = serverCertificate == null ? null : serverCertificate.GetCertificateList();
        // The first certificate is taken as the server's own. A null or empty list, a chain that
        // does not build, or a host mismatch aborts the handshake with a bad_certificate alert.
        if (certificates == null || certificates.Length == 0 || !IsTrusted(certificates) || !MatchesHost(certificates[0], host))
        {
          throw new TlsFatalAlert(AlertDescription.bad_certificate);
        }
      }

      private static bool IsTrusted(X509CertificateStructure[] certificates)
      {
        var chain = new X509.X509Chain();
        // The leaf is checked with the platform X509Chain against the system's trusted roots, and
        // the rest of the server's list serves only as intermediates. Revocation is not checked.
        chain.ChainPolicy.RevocationMode = X509.X509RevocationMode.NoCheck;
        for (int i = 1; i < certificates.Length; i++)
        {
          chain.ChainPolicy.ExtraStore.Add(new X509.X509Certificate2(certificates[i].GetEncoded()));
        }
        return chain.Build(new X509.X509Certificate2(certificates[0].GetEncoded()));
      }

      private static bool MatchesHost(X509CertificateStructure certificate, string host)
      {
        if (string.IsNullOrEmpty(host))
        {
          return false;
        }
        // Only DNS entries in the subject alternative name extension are compared. A certificate
        // without that extension never matches, because the subject's common name is not
        // consulted.
        var names = new Org.BouncyCastle.X509.X509Certificate(certificate).GetSubjectAlternativeNames();
        if (names == null)
        {
          return false;
        }
        int dot = host.IndexOf('.');
        foreach (System.Collections.IList entry in names)
        {
          if (Convert.ToInt32(entry[0]) != GeneralName.DnsName)
          {
            continue;
          }
          string name = entry[1] as string;
          if (string.IsNullOrEmpty(name))
          {
            continue;
          }
          if (string.Equals(name, host, StringComparison.OrdinalIgnoreCase))
          {
            return true;
          }
          // A wildcard covers one left-most label. For "*.example.com", host "api.example.com"
          // gives ".example.com" on both sides and matches. "a.b.example.com" gives
          // ".b.example.com" and "example.com" gives ".com", so neither of those matches.
          if (name.StartsWith("*.") && dot > 0 && string.Equals(name.Substring(1), host.Substring(dot), StringComparison.OrdinalIgnoreCase))
          {
            return true;
          }
        }
        return false;
      }
    }

    private class MyDefaultTlsClient : DefaultTlsClient
    {
      private readonly string host;

      public MyDefaultTlsClient(string host)
      {
        this.host = host;
      }

      /// <summary>
      /// Gives the handshake a validator bound to the request host, which NotifyServerCertificate
      /// uses for the name check.
      /// </summary>
      public override TlsAuthentication GetAuthentication()
      {
        return new MyTlsAuthentication(host);
      }
    }
  }
}
