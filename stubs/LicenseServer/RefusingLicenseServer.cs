// Stand-in for the licence server, which registers product keys and renews licences of the
// program and cannot be had here. It listens on a loopback address and refuses every request
// with 403 Forbidden, so no licence is ever granted.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Stubs.LicenseServer
{
    /// <summary>
    /// Answers every request on its prefix with a refusal.
    /// </summary>
    public class RefusingLicenseServer
    {
        /// <summary>
        /// The program's default Configuration.LicenseServerAddress.
        /// </summary>
        public const string DefaultPrefix = "http://127.0.0.1:8731/licencja/";

        private readonly HttpListener listener = new HttpListener();

        public RefusingLicenseServer(string prefix)
        {
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }
                context.Request.InputStream.CopyTo(Stream.Null);
                byte[] body = Encoding.UTF8.GetBytes("Odmowa: licencja nie została przyznana.");
                context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }

    internal static class Program
    {
        /// <summary>
        /// Serves on the prefix given as the argument (default DefaultPrefix) until killed.
        /// </summary>
        private static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : RefusingLicenseServer.DefaultPrefix;
            new RefusingLicenseServer(prefix).Start();
            Console.WriteLine("Licence server stand-in on " + prefix + ": every request is refused.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
