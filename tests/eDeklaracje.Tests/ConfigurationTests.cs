using System;
using System.IO;
using eDeklaracje.Entities;
using Xunit;
using Cfg = eDeklaracje.Configurator;

namespace eDeklaracje.Tests
{
    [Collection("Configuration")]
    public class ConfigurationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "edekl-cfg-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void SavedConfigurationIsReadBackByTheProgramItBelongsTo()
        {
            Directory.CreateDirectory(folder);
            string exe = Path.Combine(folder, "ePodatnik.exe");
            Cfg.Configurator.Configure(exe, exe, true);
            var cfg = Cfg.Configurator.GetCurrentConfiguration();
            Assert.True(cfg.FirstRun);
            cfg.FirstRun = false;
            cfg.DatabaseConnectionType = DatabaseConnectionType.SqlServer;
            cfg.ConnectionString = "Data Source=srv;Initial Catalog=eDeklaracje";
            Cfg.Configurator.SaveConfiguration(cfg);

            Cfg.Configurator.Configure(exe, exe, false);
            var read = Cfg.Configurator.GetCurrentConfiguration();
            Assert.False(read.FirstRun);
            Assert.Equal("Data Source=srv;Initial Catalog=eDeklaracje", read.ConnectionString);

            read.DatabaseConnectionType = DatabaseConnectionType.SqlCE;
            Assert.Equal("Data Source=" + Path.Combine(folder, "Data", "eDeklaracje.sdf"), read.ConnectionString);
        }
    }
}
