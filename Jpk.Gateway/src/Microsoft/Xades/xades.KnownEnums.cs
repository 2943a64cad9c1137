namespace Microsoft.Xades
{
    internal enum KnownQualifier
    {
        /// <summary>
        /// Default value, meaning no qualifier has been chosen.
        /// </summary>
        Uninitalized,

        /// <summary>
        /// Identifier with an OID, using the full URI value.
        /// </summary>
        OIDAsURI,

        /// <summary>
        /// Identifier with an OID, using the full URN value.
        /// </summary>
        OIDAsURN

    }

    /// <summary>
    /// Signature format: plain XML-DSig or XAdES.
    /// </summary>
    internal enum KnownSignatureStandard
    {
        XmlDsig,
        Xades
    }

}
