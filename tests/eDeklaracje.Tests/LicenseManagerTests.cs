/*
 * Checks the license manager against a configuration in a fresh temp folder whose license server
 * address points at a loopback port that nothing listens on. One test writes a license file by
 * hand into the data folder and expects it to grant no licensee and no form type. The other
 * expects registration to fail with a WebException, since no server answers.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using eDeklaracje.Model;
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
            // Port 0 lets the system pick a free port; stopping the listener at once leaves an
            // address with no server behind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/licencja/";
            listener.Stop();
            Cfg.Configurator.GetCurrentConfiguration().LicenseServerAddress = address;
        }

        public void Dispose()
        {
            // The folder holds the configured executable path and its data folder, so removing it
            // clears everything these tests wrote.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void AHandWrittenLicenceFileLicensesNothing()
        {
            string data = Cfg.Configurator.GetCurrentConfiguration().DataFolder;
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "license.xml"), "<License><ProductKey>ABCDE-12345-FGHIJ-67890-KLMNO</ProductKey>"
                + "<Licensee><Name>Kowalski</Name><LicensedFormTypes><string>PIT-11</string></LicensedFormTypes></Licensee></License>");
            var manager = new LicenseManager();
            Assert.Null(manager.GetLicensee());
            Assert.False(manager.IsFormTypeLicensed("PIT-11"));
        }

        [Fact]
        public void RegistrationWithoutAServerThrows()
        {
            Assert.Throws<WebException>(() => new LicenseManager().Register("ABCDE-12345-FGHIJ"));
        }
    }
}
