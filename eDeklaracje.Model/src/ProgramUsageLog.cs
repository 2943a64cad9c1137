using System;
using System.IO;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace eDeklaracje.Model
{
    /// <summary>
    /// Appends the time of each use record to usage.log in the program's data folder.
    /// </summary>
    public class ProgramUsageLog : IProgramUsageLog
    {
        public void LogUsage(UsageLog log)
        {
            string folder = Configurator.Configurator.GetCurrentConfiguration().DataFolder;
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, "usage.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine);
        }
    }
}
