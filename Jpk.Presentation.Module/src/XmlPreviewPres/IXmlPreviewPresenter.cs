/*
 * Presenter contract for previewing a JpkDocument's XML, with an overload taking a modal flag and
 * a parent window, plus copy, save and external-viewer actions.
 */
using eDeklaracje.Entities;
using System;
using System.Windows.Forms;

namespace Jpk.Presentation.Module.XmlPreviewPres
{
    public interface IXmlPreviewPresenter
    {
        JpkDocument JpkDocument { get; set; }

        bool ShowView();
        bool ShowView(bool modal, IWin32Window parent);
        void Activate();
        event EventHandler VisibleChanged;
        void ShowHelp();
        void CopyToClipboard();
        void ShowXMLDocumentInExternalProgram();
        void SaveXmlToFile();
    }
}
