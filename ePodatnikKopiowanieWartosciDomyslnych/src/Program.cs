using System;
using System.Windows.Forms;

namespace ePodatnikKopiowanieWartosciDomyslnych
{
    /// <summary>
    /// Starts the tool copying default values between form types.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }
    }
}
