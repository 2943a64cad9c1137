/*
 * Declares callbacks that start a counted piece of work, advance it, post messages, end it and ask
 * whether cancellation is pending.
 */
namespace Jpk.Gateway
{
    public interface IProgressReporter
    {
        void ReportStartWork(int liczbaKrokow);
        void ReportProgress(int kroki);
        void ReportMessage(string wiadomosc);
        void ReportEndWork();
        bool IsCancellationPending();
    }
}
