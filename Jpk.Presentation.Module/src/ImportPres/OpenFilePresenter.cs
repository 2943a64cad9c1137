/*
 * Loads JPK documents from file paths chosen in a view through a data provider and keeps the ones
 * that loaded in a public list. The constructor attaches itself to the view so the view can call
 * back into it. ImportJpkDocumentData reads the view's paths, collects per-file errors instead of
 * stopping, reports them through the view, then replaces the list contents.
 */
using Jpk.Forms;
using Jpk.Model;
using System;
using System.Collections.Generic;
using System.IO;

namespace Jpk.Presentation.Module.ImportPres
{
    public class OpenFilePresenter : IOpenFilePresenter
    {
        private readonly IJpkDocumentDataProvider dataProvider;
        private readonly IOpenFileView view;
        public List<IJpkForm> JpkDocumentDatas { get; private set; }
        public OpenFilePresenter(IJpkDocumentDataProvider dataProvider, IOpenFileView view)
        {
            if (dataProvider == null) throw new ArgumentNullException("dataProvider");
            if (view == null) throw new ArgumentNullException("view");

            this.dataProvider = dataProvider;
            this.view = view;
            JpkDocumentDatas = new List<IJpkForm>();

            view.AttachPresenter(this);
        }

        public void ImportJpkDocumentData()
        {
            var errors = new List<string>();
            var filesToCheck = new List<IJpkForm>();
            foreach (var filePath in view.FilePaths)
            {
                try
                {
                    var data = dataProvider.GetJpkDocumentData(filePath);
                    filesToCheck.Add(data);
                }
                catch (Exception ex)
                {
                    // Each failure is recorded as "file name - message", using only the file name,
                    // and the loop moves on to the next path.
                    errors.Add(System.IO.Path.GetFileName(filePath) + " - " + ex.Message);
                }

            }
            // A failure when some files loaded gets a different message from a failure when none
            // did. With no errors, nothing is shown, even when there were no paths.
            if (errors.Count > 0 && filesToCheck.Count > 0)
            {
                view.ShowMessage("Niektóre pliki nie mogą zostać zaimportowane z powodu błędów.\n" +
                                            "Błędne pliki:\n" + Environment.NewLine +
                                            String.Join(Environment.NewLine, errors.ToArray()), "Błąd");
            }
            else if (errors.Count > 0 && filesToCheck.Count == 0)
            {
                view.ShowMessage("Wystąpił błąd podczas importowania plików kontrolnych" + Environment.NewLine + String.Join(Environment.NewLine, errors.ToArray()), "Błąd");
            }
            // Earlier results are dropped even when every file failed, so the list then ends up
            // empty.
            JpkDocumentDatas.Clear();
            JpkDocumentDatas.AddRange(filesToCheck);
        }

        public void ShowView()
        {
            view.ShowDialog();
        }
    }
}
