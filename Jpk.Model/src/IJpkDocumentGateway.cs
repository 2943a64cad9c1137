using System;
using System.Xml;
using eDeklaracje.Entities;
using eDeklaracje.Common;
using System.Security.Cryptography.X509Certificates;
using Jpk.Gateway;
using IProgressReporter = eDeklaracje.Common.IProgressReporter;

namespace Jpk.Model
{
	/// <summary>
	/// Interfejs komunikacji z funkcjami JPK bramki e-Deklaracji.
	/// </summary>
	public interface IJpkDocumentGateway
	{
		/// <summary>
		/// Gets last max file chunk size used.
		/// </summary>
		/// <value>The last size of the max file chunk used.</value>
		int LastMaxFileChunkSizeUsed { get; }

		/// <summary>
		/// Tworzy i wysyła plik JPK do bramki jpk.mf.gov.pl wykorzystując dostarczony certyfikat.
		/// </summary>
        /// <param name="jpkDocumentName">Full name for the document.</param>
		/// <param name="jpkDocument">Xml with document data.</param>
		/// <param name="documentType">Type of jpk document.</param>
		/// <param name="certificateKeyEncryption">The certificate used for key encryption.</param>
		/// <param name="certificate">The certificate used for signing a document.</param>
		/// <param name="pinCode">The pin code for a certificate.</param>
		/// <param name="useTestGateway">Indicates wheter test gateway should be used.</param>
		/// <param name="progressReporter">The progress reporter.</param>
		/// <returns>Zwraca możliwie zbiór informacji zwraconych przez bramkę.</returns>
		JPKSendFileReceipt SignAndSend(string jpkDocumentName, XmlDocument jpkDocument, JpkDocumentType documentType,
            X509Certificate2 certificateKeyEncryption, X509Certificate2 certificate, string pinCode, bool useTestGateway, IProgressReporter progressReporter);

		/// <summary>
		/// Checks the JPK status based on reference number.
		/// </summary>
		/// <param name="referenceNumber">The reference number.</param>
		/// <param name="useTestGateway">Indicates wheter test gateway should be used.</param>
		JPKStatus CheckStatus(string referenceNumber, bool useTestGateway);
	}
}
