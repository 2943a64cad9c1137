using System;
using System.IO;
using eDeklaracje.Common;

namespace eDeklaracje.Model
{
    /// <summary>
    /// Appends exceptions to errors.log in the program's data folder.
    /// </summary>
    public class ExceptionLogger : IExceptionLogger
    {
        private static readonly object fileLock = new object();

        public void LogException(Exception ex)
        {
            LogException(ex, null);
        }

        /// <summary>
        /// A log that cannot be written is left unwritten: logging never throws.
        /// </summary>
        public void LogException(Exception ex, string message)
        {
            try
            {
                string folder = Configurator.Configurator.GetCurrentConfiguration().DataFolder;
                Directory.CreateDirectory(folder);
                string entry = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine + ex + Environment.NewLine + Environment.NewLine;
                lock (fileLock)
                    File.AppendAllText(Path.Combine(folder, "errors.log"), entry);
            }
            catch (Exception)
            {
            }
        }
    }
}
