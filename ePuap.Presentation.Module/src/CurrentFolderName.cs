namespace ePuap.Presentation.Module
{
    using System.Collections.Generic;

    using eDeklaracje.Entities;

    /// <summary>
    /// Maps each folder to the Polish name shown for it; a folder not added here has no entry, so
    /// indexing the dictionary with it throws KeyNotFoundException.
    /// </summary>
    public static class CurrentFolderName
    {
        public static Dictionary<Folder, string> dictionary;

        static CurrentFolderName()
        {
            // Built once per AppDomain in the static constructor; the field is public and
            // writable, so the mapping lives as long as the process.
            dictionary = new Dictionary<Folder, string>();

            dictionary.Add(Folder.Archive, "Archiwum");
            dictionary.Add(Folder.Bin, "Kosz");
            dictionary.Add(Folder.Confirmed, "Potwierdzone");
            dictionary.Add(Folder.Current, "Bieżące");
            dictionary.Add(Folder.Error, "Błędne");
            dictionary.Add(Folder.Imported, "Wprowadzone");
            dictionary.Add(Folder.Sent, "Wysłane");
            dictionary.Add(Folder.Signed, "Podpisane");
            dictionary.Add(Folder.TaxDocuments, "Dokumenty");
            dictionary.Add(Folder.Temporary, "Robocze");
        }
    }
}
