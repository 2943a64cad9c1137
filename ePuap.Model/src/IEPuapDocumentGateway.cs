/*
 * Contract for sending one XML document, signed with the given certificate, to ePUAP and returning
 * its receipt; the flags select validation-only mode and the test gateway.
 */
using eDeklaracje.Common;
using System.Security.Cryptography.X509Certificates;
using ePuap.Gateway;
using System.Xml;

namespace ePuap.Model
{
    public interface IEPuapDocumentGateway
    {
        EPuapSendDocumentReceipt SendDocument(string senderId, string destinationAddress, string responseAddress, bool testTransmissionOnlyValidate, string documentName, XmlDocument xmlDocument, X509Certificate2 certificate, bool useTestGateway, IProgressReporter reporter);
    }
}
