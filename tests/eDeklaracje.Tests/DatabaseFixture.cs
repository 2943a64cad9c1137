using System;
using System.IO;
using eDeklaracje.Model;
using Xunit;
using Cfg = eDeklaracje.Configurator;

namespace eDeklaracje.Tests
{
    /// <summary>
    /// A program folder in the temp directory whose built-in database is created by DatabaseManager.
    /// </summary>
    public sealed class DatabaseFixture : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "edekl-db-" + Guid.NewGuid().ToString("N"));

        public DatabaseFixture()
        {
            Directory.CreateDirectory(Folder);
            string exe = Path.Combine(Folder, "ePodatnik.exe");
            Cfg.Configurator.Configure(exe, exe, true);
            new DatabaseManager().CreateDbSchema(Cfg.Configurator.GetCurrentConfiguration().SqlCEConnectionString);
        }

        /// <summary>
        /// Makes this folder's configuration the current one again (other test classes change it).
        /// </summary>
        public void Use()
        {
            string exe = Path.Combine(Folder, "ePodatnik.exe");
            Cfg.Configurator.Configure(exe, exe, false);
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// The configuration is one per process, so the classes that change it run one at a time.
    /// </summary>
    [CollectionDefinition("Configuration", DisableParallelization = true)]
    public class ConfigurationCollection
    {
    }
}
