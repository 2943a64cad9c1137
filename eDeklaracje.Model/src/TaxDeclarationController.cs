using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using eDeklaracje.TaxDeclarationFormContracts;
using Microsoft.Xades;

namespace eDeklaracje.Model
{
    /// <summary>
    /// The taxpayers' declarations: listed by folder, moved between folders, signed, sent to the
    /// ministry's gateway (DeclarationGateway) and confirmed. Each action throws (with a message for
    /// the user) when the declaration is in a folder the action does not allow.
    /// </summary>
    public interface ITaxDeclarationController
    {
        List<TaxDeclarationSummary> GetTaxDeclarationSummariesFromFolder(Folder folder, TaxPayer taxPayer);
        Dictionary<Folder, int> GetTaxDeclarationCountInFolders(TaxPayer taxPayer);
        TaxDeclaration GetTaxDeclarationById(int id);
        /// <summary>
        /// Stores the form as a new declaration of the taxpayer in Imported.
        /// </summary>
        TaxDeclaration CreateTaxDeclaration(ITaxDeclarationForm form, string customName, TaxPayer taxPayer);
        void MoveToBin(int id);
        void RestoreFromBin(int id);
        /// <summary>
        /// Only allowed for declarations in the bin.
        /// </summary>
        void Delete(int id);
        void MoveToArchive(int id);
        void MoveToDrafts(int id);
        void MoveFromDrafts(int id);
        /// <summary>
        /// A signed declaration goes back to Imported without its signature.
        /// </summary>
        void RevokeSignature(int id);
        /// <summary>
        /// A declaration the ministry rejected goes back to Imported, to be signed and sent again.
        /// </summary>
        void MoveToImported(int id);
        /// <summary>
        /// Adds an unsigned copy to Imported; the declaration itself stays as it is.
        /// </summary>
        void CopyToImported(int id);
        /// <summary>
        /// Signs an imported declaration with the certificate's private key (enveloping XAdES-BES
        /// over its XML); it moves to Signed with the signer and the date.
        /// </summary>
        void Sign(int id, X509Certificate2 certificate);
        /// <summary>
        /// Sends a signed declaration to the gateway; it moves to Sent with its reference number
        /// (or to Error when the gateway rejects it at once).
        /// </summary>
        void Send(int id);
        /// <summary>
        /// Asks the gateway about a sent declaration: an accepted one moves to Confirmed with its
        /// receipt (UPO), a rejected one to Error, one not yet decided stays in Sent.
        /// </summary>
        TaxDeclaration GetDeliveryNote(int id);
    }

    public class TaxDeclarationController : ITaxDeclarationController
    {
        /// <summary>
        /// The folders a declaration is stored in, the bin left out.
        /// </summary>
        private static readonly Folder[] NotInBin = { Folder.Archive, Folder.Confirmed, Folder.Error, Folder.Imported, Folder.Sent, Folder.Signed, Folder.Temporary };

        private readonly ITaxDeclarationRepository repository;
        private readonly ITaxDeclarationConstructor constructor;
        private readonly DeclarationGateway gateway = new DeclarationGateway();

        public TaxDeclarationController(ITaxDeclarationRepository repository, ITaxDeclarationConstructor constructor)
        {
            if (repository == null)
                throw new ArgumentNullException("repository");
            if (constructor == null)
                throw new ArgumentNullException("constructor");
            this.repository = repository;
            this.constructor = constructor;
        }

        public List<TaxDeclarationSummary> GetTaxDeclarationSummariesFromFolder(Folder folder, TaxPayer taxPayer)
        {
            return repository.GetTaxDeclarationsFromFolder(folder, taxPayer);
        }

        public Dictionary<Folder, int> GetTaxDeclarationCountInFolders(TaxPayer taxPayer)
        {
            return repository.GetTaxDeclarationCountInFolders(taxPayer);
        }

        public TaxDeclaration GetTaxDeclarationById(int id)
        {
            return repository.GetTaxDeclarationById(id);
        }

        public TaxDeclaration CreateTaxDeclaration(ITaxDeclarationForm form, string customName, TaxPayer taxPayer)
        {
            TaxDeclaration declaration = constructor.ConstructTaxDeclaration(form, customName);
            declaration.TaxPayerID = taxPayer.Id;
            repository.AddTaxDeclaration(declaration);
            return declaration;
        }

        public void MoveToBin(int id)
        {
            Move(id, Folder.Bin, "Deklaracja jest już w koszu.", NotInBin);
        }

        public void RestoreFromBin(int id)
        {
            TaxDeclaration declaration = Get(id, "Przywrócić można tylko deklarację z kosza.", Folder.Bin);
            declaration.Folder = declaration.PreviousFolder ?? Folder.Imported;
            repository.UpdateTaxDeclaration(declaration);
        }

        public void Delete(int id)
        {
            Get(id, "Usunąć można tylko deklarację z kosza.", Folder.Bin);
            repository.DeleteTaxDeclaration(id);
        }

        /// <summary>
        /// Declarations that are not being signed or sent: imported (e.g. filed on paper),
        /// confirmed or rejected ones.
        /// </summary>
        public void MoveToArchive(int id)
        {
            Move(id, Folder.Archive, "Do archiwum można przenieść tylko deklarację wprowadzoną, potwierdzoną lub błędną.", Folder.Imported, Folder.Confirmed, Folder.Error);
        }

        public void MoveToDrafts(int id)
        {
            Move(id, Folder.Temporary, "Do roboczych można przenieść tylko deklarację wprowadzoną.", Folder.Imported);
        }

        public void MoveFromDrafts(int id)
        {
            Move(id, Folder.Imported, "Do wprowadzonych można przenieść tylko deklarację roboczą.", Folder.Temporary);
        }

        public void RevokeSignature(int id)
        {
            TaxDeclaration declaration = Get(id, "Wycofać można tylko podpis podpisanej deklaracji.", Folder.Signed);
            ClearSignature(declaration);
            repository.UpdateTaxDeclaration(declaration);
        }

        public void MoveToImported(int id)
        {
            TaxDeclaration declaration = Get(id, "Do wprowadzonych można przywrócić tylko błędną deklarację.", Folder.Error);
            ClearSignature(declaration);
            repository.UpdateTaxDeclaration(declaration);
        }

        public void CopyToImported(int id)
        {
            TaxDeclaration declaration = Get(id, "Nie można skopiować deklaracji z kosza.", NotInBin);
            ClearSignature(declaration);
            declaration.CustomName += " - kopia";
            declaration.ImportDate = DateTime.Now;
            repository.AddTaxDeclaration(declaration);
        }

        public void Sign(int id, X509Certificate2 certificate)
        {
            TaxDeclaration declaration = Get(id, "Podpisać można tylko deklarację wprowadzoną.", Folder.Imported);
            if (!certificate.HasPrivateKey)
                throw new ApplicationException("Wybrany certyfikat nie ma klucza prywatnego, nie można nim podpisać deklaracji.");
            declaration.SignTaxDeclaration = Encoding.UTF8.GetBytes(SignXades(declaration.XmlTaxDeclaration, certificate));
            declaration.SignDate = DateTime.Now;
            declaration.SignerFullName = certificate.GetNameInfo(X509NameType.SimpleName, false);
            declaration.CertyficateSerialNumber = certificate.SerialNumber;
            declaration.Folder = Folder.Signed;
            repository.UpdateTaxDeclaration(declaration);
        }

        public void Send(int id)
        {
            TaxDeclaration declaration = Get(id, "Wysłać można tylko podpisaną deklarację.", Folder.Signed);
            DeclarationGatewayAnswer answer = gateway.SendDocument(declaration.SignTaxDeclaration);
            declaration.ReferenceNumber = answer.ReferenceNumber;
            declaration.SendDate = DateTime.Now;
            Update(declaration, answer);
        }

        public TaxDeclaration GetDeliveryNote(int id)
        {
            TaxDeclaration declaration = Get(id, "Potwierdzenie można pobrać tylko dla wysłanej deklaracji.", Folder.Sent);
            Update(declaration, gateway.RequestUpo(declaration.ReferenceNumber));
            return declaration;
        }

        /// <summary>
        /// Stores the gateway's status and moves the declaration by it: 200 to Confirmed with the
        /// UPO, 400 and above to Error, any other to Sent.
        /// </summary>
        private void Update(TaxDeclaration declaration, DeclarationGatewayAnswer answer)
        {
            declaration.StatusNumber = answer.Status;
            declaration.StatusDescription = answer.StatusDescription;
            declaration.Folder = answer.Status == 200 ? Folder.Confirmed : answer.Status >= 400 ? Folder.Error : Folder.Sent;
            if (answer.Status == 200)
            {
                declaration.DeliveryNote = answer.Upo;
                declaration.ConfirmDate = DateTime.Now;
            }
            repository.UpdateTaxDeclaration(declaration);
        }

        /// <summary>
        /// A ds:Signature holding the declaration's root element in a ds:Object, the certificate and
        /// the XAdES signed properties (signing time, the certificate's SHA-1 digest and serial
        /// number), signing both the object and the properties.
        /// </summary>
        public static string SignXades(XmlDocument xml, X509Certificate2 certificate)
        {
            var document = new XmlDocument();
            document.LoadXml(xml.OuterXml);
            string id = Guid.NewGuid().ToString("N");
            var signedXml = new XadesSignedXml(document) { SigningKey = certificate.PrivateKey, SignatureValueId = "value-" + id };
            signedXml.Signature.Id = "signature-" + id;
            signedXml.AddObject(new DataObject { Id = "object-" + id, Data = document.SelectNodes("/*") });
            signedXml.AddReference(new Reference("#object-" + id) { Type = "http://www.w3.org/2000/09/xmldsig#Object" });
            signedXml.KeyInfo = new KeyInfo();
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(certificate));

            var xades = new XadesObject();
            xades.QualifyingProperties.Target = "#signature-" + id;
            xades.QualifyingProperties.SignedProperties.Id = "properties-" + id;
            xades.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningTime = DateTime.Now;
            var cert = new Cert();
            cert.IssuerSerial.X509IssuerName = certificate.IssuerName.Name;
            cert.IssuerSerial.X509SerialNumber = certificate.SerialNumber;
            cert.CertDigest.DigestMethod.Algorithm = SignedXml.XmlDsigSHA1Url;
            cert.CertDigest.DigestValue = certificate.GetCertHash();
            xades.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate.CertCollection.Add(cert);
            signedXml.AddXadesObject(xades);
            signedXml.ComputeSignature();
            return signedXml.GetXml().OuterXml;
        }

        /// <summary>
        /// The declaration with the given id; throws with the message when it is in none of the
        /// folders.
        /// </summary>
        private TaxDeclaration Get(int id, string message, params Folder[] folders)
        {
            TaxDeclaration declaration = repository.GetTaxDeclarationById(id);
            if (Array.IndexOf(folders, declaration.Folder) < 0)
                throw new ApplicationException(message);
            return declaration;
        }

        /// <summary>
        /// Moves the declaration from one of the folders to the target, remembering where it was
        /// (RestoreFromBin returns it there).
        /// </summary>
        private void Move(int id, Folder target, string message, params Folder[] folders)
        {
            TaxDeclaration declaration = Get(id, message, folders);
            declaration.PreviousFolder = declaration.Folder;
            declaration.Folder = target;
            repository.UpdateTaxDeclaration(declaration);
        }

        /// <summary>
        /// Back in Imported as a declaration never signed or sent.
        /// </summary>
        private static void ClearSignature(TaxDeclaration declaration)
        {
            declaration.Folder = Folder.Imported;
            declaration.PreviousFolder = null;
            declaration.SignTaxDeclaration = null;
            declaration.SignDate = null;
            declaration.SignerFullName = null;
            declaration.CertyficateSerialNumber = null;
            declaration.SendDate = null;
            declaration.ConfirmDate = null;
            declaration.ReferenceNumber = null;
            declaration.StatusNumber = 0;
            declaration.StatusDescription = null;
            declaration.DeliveryNote = null;
        }
    }
}
