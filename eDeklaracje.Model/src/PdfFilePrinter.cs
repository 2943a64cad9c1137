using System;
using System.Diagnostics;

namespace eDeklaracje.Model
{
    /// <summary>
    /// Prints a PDF file on a named printer: through Adobe Reader when its path is set (the
    /// configuration's AcrobatPath), else through the system's print command (CUPS lp).
    /// </summary>
    public class PdfFilePrinter
    {
        private readonly string pdfPath;
        private readonly string printerName;

        public PdfFilePrinter(string pdfPath, string printerName)
        {
            this.pdfPath = pdfPath;
            this.printerName = printerName ?? string.Empty;
        }

        public static string AdobeReaderPath { get; set; }

        /// <summary>
        /// Throws when the program cannot be started or the print command fails.
        /// </summary>
        public void Print()
        {
            if (!string.IsNullOrEmpty(AdobeReaderPath))
            {
                // Reader's /t prints and leaves the reader running, so it is not waited for.
                Process.Start(new ProcessStartInfo(AdobeReaderPath, "/t \"" + pdfPath + "\" \"" + printerName + "\"") { UseShellExecute = false });
                return;
            }
            var start = new ProcessStartInfo("lp", (printerName.Length > 0 ? "-d \"" + printerName + "\" " : string.Empty) + "\"" + pdfPath + "\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            using (Process process = Process.Start(start))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new ApplicationException("Drukowanie nie powiodło się: " + error.Trim());
            }
        }
    }
}
