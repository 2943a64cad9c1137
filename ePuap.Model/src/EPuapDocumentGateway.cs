/*
 * Sends a signed document to ePUAP through one of two gateway instances, production or test,
 * chosen on each call by useTestGateway. Before any send, MethodCallVerifier.VerifyCall is run
 * against this assembly, and any exception it raises is rethrown, which stops the send.
 */
using System;
using eDeklaracje.Common;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using ePuap.Gateway;
using System.Xml;

namespace ePuap.Model
{
    public class EPuapDocumentGateway : IEPuapDocumentGateway
    {
        private readonly EPuapGateway ePuapGatewayProduction;
        private readonly EPuapGateway ePuapGatewayTest;
        private readonly ILicenseManager licenseManager;
        private readonly IExceptionLogger logger;

        public EPuapDocumentGateway(ILicenseManager licenseManager, EPuapGateway ePuapGatewayProduction, EPuapGateway ePuapGatewayTest, IExceptionLogger logger)
        {
            // Both gateways, the license manager and the logger must be non-null. The checks run
            // in this order, so the exception names the first missing argument.
            if (ePuapGatewayProduction == null) throw new ArgumentNullException("ePuapGatewayProduction");
            if (ePuapGatewayTest == null) throw new ArgumentNullException("ePuapGatewayTest");
            if (licenseManager == null) throw new ArgumentNullException("licenseManager");
            if (logger == null) throw new ArgumentNullException("logger");

            this.ePuapGatewayProduction = ePuapGatewayProduction;
            this.ePuapGatewayTest = ePuapGatewayTest;
            this.licenseManager = licenseManager;
            this.logger = logger;
        }

        public EPuapSendDocumentReceipt SendDocument(string senderId, string destinationAddress, string responseAddress, bool testTransmissionOnlyValidate, string documentName, XmlDocument xmlDocument, X509Certificate2 certificate, bool useTestGateway, IProgressReporter reporter)
        {
            try
            {
                MethodCallVerifier.VerifyCall(Assembly.GetExecutingAssembly());
            }
            catch (Exception exc)
            {
                throw exc;
            }

            EPuapGateway gatewayToUse;
            // false selects production; only true routes to the test gateway.
            if (!useTestGateway)
                gatewayToUse = ePuapGatewayProduction;
            else gatewayToUse = ePuapGatewayTest;
                        
            // The receipt from the chosen gateway is returned unchanged, and the caller reads the
            // status and identifiers from it.
            return gatewayToUse.SendDocument(senderId, destinationAddress, responseAddress, testTransmissionOnlyValidate, documentName, xmlDocument, certificate);
        }
    }
}
