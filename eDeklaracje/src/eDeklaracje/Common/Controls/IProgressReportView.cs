/*
 * Declares a progress window that holds a PracaZRaportem delegate and exposes its result and error
 * read-only, with caption, message texts, progress bar style and cancel settings, shown modally or
 * modeless.
 */
using System;
using System.Windows.Forms;

namespace eDeklaracje.Common.Controls
{
    public interface IProgressReportView
    {
        PracaZRaportem Logika { get; set; }
        Exception Blad { get; }
        object Wynik { get; }
        string InformacjaFormat { get; set; }
        string InformacjaPoczatkowa { get; set; }
        ProgressBarStyle StylPaskaPostepu { get; set; }
        bool MoznaAnulowac { get; set; }
        string Text { get; set; }
        bool ShowInTaskbar { get; set; }
        DialogResult ShowDialog();
        DialogResult ShowDialog(IWin32Window oknoNadrzedne);
        void Show();
        void Show(IWin32Window oknoNadrzedne);
    }
}
