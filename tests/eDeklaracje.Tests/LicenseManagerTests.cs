using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using eDeklaracje.Model;
using Stubs.LicenseServer;
using Xunit;
using Cfg = eDeklaracje.Configurator;

namespace eDeklaracje.Tests
{
    [Collection("Configuration")]
    public class LicenseManagerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "edekl-lic-" + Guid.NewGuid().ToString("N"));
        private readonly string address;

        public LicenseManagerTests()
        {
            Directory.CreateDirectory(folder);
            string exe = Path.Combine(folder, "ePodatnik.exe");
            Cfg.Configurator.Configure(exe, exe, false);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/licencja/";
            listener.Stop();
            Cfg.Configurator.GetCurrentConfiguration().LicenseServerAddress = address;
        }

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void RefusedRegistrationLeavesEveryGateClosed()
        {
            var server = new RefusingLicenseServer(address);
            server.Start();
            try
            {
                var manager = new LicenseManager();
                Assert.False(manager.Register("ABCDE-12345-FGHIJ"));
                Assert.Null(manager.GetLicensee());
                Assert.False(manager.IsFormTypeLicensed("PIT-11"));
                Assert.False(manager.IsJpkDocumentLicensed("JPK_VAT", new DateTime(2020, 1, 1), new DateTime(2020, 1, 31)));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void RegistrationWithoutAServerThrows()
        {
            Assert.Throws<WebException>(() => new LicenseManager().Register("ABCDE-12345-FGHIJ"));
        }
    }
}
