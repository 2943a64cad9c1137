/*
 * Maps ten Folder values to their Polish display labels, held in one shared static dictionary that
 * the static constructor fills before the class is first used.
 */
using System.Collections.Generic;
using eDeklaracje.Entities;

namespace Jpk.Presentation.Module
{
    public static class CurrentFolderName
    {
        static CurrentFolderName()
        {
            dictionary = new Dictionary<Folder, string>();
            dictionary.Add(Folder.Archive, "Archiwum");
            dictionary.Add(Folder.Bin, "Kosz");
            dictionary.Add(Folder.Confirmed, "Potwierdzone");
            dictionary.Add(Folder.Current, "Bieżące pliki kontrolne");
            dictionary.Add(Folder.Error, "Błędne");
            dictionary.Add(Folder.Imported, "Wprowadzone");
            dictionary.Add(Folder.Sent, "Wysłane");
            dictionary.Add(Folder.Signed, "Podpisane");
            dictionary.Add(Folder.TaxDocuments, "Pliki kontrolne");
            dictionary.Add(Folder.Temporary, "Robocze");
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for any Folder not added in the static
        /// constructor, and TryGetValue returns false for it instead.
        /// </summary>
        public static Dictionary<Folder, string> dictionary;
    }
}
