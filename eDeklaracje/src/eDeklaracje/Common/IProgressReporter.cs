using System;
using System.Windows.Forms;

namespace eDeklaracje.Common
{
    /// <summary>
    /// Typ delegata do "procesu", który ma być wykonywany w prezenterze
    /// </summary>
    /// <param name="raporter">Obiekt informujący o stanie pracy
    /// procesu</param>
    /// <returns>dowolny obiekt przekazywany wywyłującemu
    /// standardowo zwraca null w przypadku wywoałania anulowania (Cancel() )</returns>
    public delegate object PracaZRaportem(IProgressReporter raporter);

    /// <summary>
    /// Interfejs klienta prezentera informującego o stanie pracy procesu
    /// </summary>
    public interface IProgressReportPresenter
    {
        /// <summary>
        /// Właściwość Text, Z formularza okna dialogowego
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Właściwość wg org_InformacjaFormat z okna dialogowego. (domyślnie
        /// pusty string)
        /// </summary>
        string InformationFormat { get; set; }

        /// <summary>
        /// Właściwość wg org_InfomacjaPoczatkowa z okna dialogowego
        /// </summary>
        string InformationOnStart { get; set; }

        /// <summary>
        /// Z powrotem błądy z org_blad
        /// </summary>
        Exception Error { get; }

        /// <summary>
        /// Z powrotem wynik z org_wynik.Wynik
        /// </summary>
        object Result { get; }

        /// <summary>
        /// Metoda, która ma być wykonana w osobnym wątku. pod into układane
        /// jest obiekty związane z postępem pracy
        /// </summary>
        PracaZRaportem Logic { get; set; }

        /// <summary>
        /// Właściwość wg kontrolki displayProgressBar z okna dialogowego
        /// </summary>
        ProgressBarStyle ProgressBarStyle { get; set; }

        /// <summary>
        /// Właściwość wg kontrolki AllowCancel z okna dialogowego
        /// </summary>
        bool AllowCancel { get; set; }

        /// <summary>
        /// czy blokować wątek wykonujący prezentera
        /// </summary>
        bool BlockParentThread { get; set; }

        /// <summary>
        /// Właściwość wg okna dialogowego
        /// </summary>
        bool ShowInTaskbar { get; set; }

        /// <summary>
        /// Runs Logic under the dialog; read Error and Result once it returns.
        /// </summary>
        DialogResult ShowView();
        DialogResult ShowView(IWin32Window parentWindow);
    }

    /// <summary>
    /// Interfejs obwieszczacza stanu pracy (uwaga!, nie system zdarzeniowy)
    /// </summary>
    public interface IProgressReporter
    {
        /// <summary>
        /// Sets the total number of steps that later calls to ReportProgress count towards.
        /// </summary>
        void ReportStartWork(int liczbaKrokow);

        /// <summary>
        /// Reports the number of steps done so far out of the total given to ReportStartWork.
        /// </summary>
        void ReportProgress(int kroki);

        /// <summary>
        /// Shows a status text to the user while the work runs.
        /// </summary>
        void ReportMessage(string wiadomosc);

        /// <summary>
        /// Call once the work has finished, including when it stops after a cancellation.
        /// </summary>
        void ReportEndWork();

        /// <summary>
        /// Wystosowuje pytanie czy dalej wykonywać pracę (chodzi o anulowanie)
        /// </summary>
        /// <returns>true, jeżeli wysłano rządanie przerwania, false jeżeli możesz
        /// dalej pracować</returns>
        bool IsCancellationPending();
    }
}
