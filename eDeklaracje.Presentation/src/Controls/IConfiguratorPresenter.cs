/*
 * Actions of the configuration dialog. Save reports success as a bool, while Cancel and Test
 * return nothing. Separate search methods pick the default certificates for declaration signing,
 * control-file signing, control-file encryption and ePUAP.
 */
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.Controls
{
    public interface IConfiguratorPresenter
    {
        bool Save();
        void Cancel();
        void Test();

        void SearchForCertificate();
        void BrowseForBackupPath();
        bool ShowView();
        void ShowHelp();

        void SearchForCertificateKeyEncryptionJPK();
        void SearchForCertificateJPK();
        void SearchForCertificateEPuap();

        void ShowEncryptionKeyInfoJPK();
        void ShowQualifiedSignarureInfoJPK();
    }
}
