using System.Windows.Forms;
using System.Xml;
using eDeklaracje.Common;

namespace Jpk.Presentation.Module.PrintPres
{
    /// <summary>
    /// Print dialog: the printer, and the printout of one document (header, details, XML).
    /// </summary>
    public interface IPrintView
    {
        void AttachPresenter(IPrintPresenter presenter);
        bool PrintDeliveryNoteEnabled { set; }
        DialogResult ShowDialog();

        /// <summary>
        /// Pages the XML takes when printed.
        /// </summary>
        int EstimatePageCount(XmlDocument document);
        DialogResult ShowMessage(string message, string title, MessageType type);

        string DocumentHeader { set; }
        string DocumentDetails { set; }
        XmlDocument XmlDocument { set; }

        /// <summary>
        /// Prints the header, details and XML set last on the chosen printer.
        /// </summary>
        void PrintDocument();
        string PrinterName { get; }
    }
}
