using System.Collections.Generic;
using Jpk.Forms;

namespace Jpk.Presentation.Module.ImportPres
{
    /// <summary>
    /// Asks for JPK files and reads them; JpkDocumentDatas holds the files that could be read.
    /// </summary>
    public interface IOpenFilePresenter
    {
        List<IJpkForm> JpkDocumentDatas { get; }

        void ImportJpkDocumentData();
        void ShowView();
    }
}
