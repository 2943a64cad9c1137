namespace eDeklaracje.Entities
{
    /// <summary>
    /// A taxpayer whose documents the program keeps.
    /// </summary>
    public class TaxPayer
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// A person authorised to sign a taxpayer's documents; one of them is the selected signer.
    /// </summary>
    public class SigningAuthorizedPerson
    {
        public int Id { get; set; }
        public int TaxPayerId { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string PESEL { get; set; }
        public string Telephone { get; set; }
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// An ePUAP mailbox documents are sent to.
    /// </summary>
    public class EPuapMailbox
    {
        public int Id { get; set; }
        public string MailboxAddress { get; set; }
        public string MailboxName { get; set; }
        public string MailboxOwner { get; set; }
    }
}
