using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using eDeklaracje.Common;
using eDeklaracje.TaxDeclarationFormContracts;

namespace eDeklaracje.Model
{
    /// <summary>
    /// The form types the installed form plug-ins provide, each type in one or more versions.
    /// </summary>
    public interface ITaxDeclarationFormTypeCatalog
    {
        /// <summary>
        /// Every form type, once, in its default (newest) version.
        /// </summary>
        IEnumerable<ITaxDeclarationFormType> GetAllFormTypes();
        IEnumerable<ITaxDeclarationFormType> GetModuleDeclaractionsFormTypes();
        IEnumerable<ITaxDeclarationFormType> GetModuleEPuapFormTypes();

        /// <summary>
        /// The form type in its default (newest) version; null when no plug-in provides it.
        /// </summary>
        ITaxDeclarationFormType GetFormType(string type);

        /// <summary>
        /// The form type in the given version; null when no plug-in provides it.
        /// </summary>
        ITaxDeclarationFormType GetFormType(string type, int version);
        int GetFormTypeVersionCount(string type);

        /// <summary>
        /// The versions of the form type, oldest first.
        /// </summary>
        IEnumerable<ITaxDeclarationFormType> GetFormTypeVersions(string type);
    }

    /// <summary>
    /// Finds the form types in the form plug-ins (*.Form.dll) of one folder: every public concrete
    /// class implementing ITaxDeclarationFormType is one form type in one version.
    /// </summary>
    public class TaxDeclarationFormTypeCatalog : ITaxDeclarationFormTypeCatalog
    {
        private readonly List<ITaxDeclarationFormType> formTypes = new List<ITaxDeclarationFormType>();

        public TaxDeclarationFormTypeCatalog(string folder)
        {
            foreach (string file in Directory.GetFiles(folder, "*.Form.dll"))
            {
                formTypes.AddRange(Assembly.LoadFrom(file).GetExportedTypes()
                    .Where(t => t.IsClass && !t.IsAbstract && typeof(ITaxDeclarationFormType).IsAssignableFrom(t))
                    .Select(t => (ITaxDeclarationFormType)Activator.CreateInstance(t)));
            }
        }

        public IEnumerable<ITaxDeclarationFormType> GetAllFormTypes()
        {
            return formTypes.Select(t => t.Type).Distinct().Select(t => GetFormType(t)).ToList();
        }

        public IEnumerable<ITaxDeclarationFormType> GetModuleDeclaractionsFormTypes()
        {
            return GetAllFormTypes().Where(t => t.Module == Constants.ModuleDeclarations).ToList();
        }

        public IEnumerable<ITaxDeclarationFormType> GetModuleEPuapFormTypes()
        {
            return GetAllFormTypes().Where(t => t.Module == Constants.ModuleEPuap).ToList();
        }

        public ITaxDeclarationFormType GetFormType(string type)
        {
            return GetFormTypeVersions(type).LastOrDefault();
        }

        public ITaxDeclarationFormType GetFormType(string type, int version)
        {
            return formTypes.FirstOrDefault(t => t.Type == type && t.Version == version);
        }

        public int GetFormTypeVersionCount(string type)
        {
            return formTypes.Count(t => t.Type == type);
        }

        public IEnumerable<ITaxDeclarationFormType> GetFormTypeVersions(string type)
        {
            return formTypes.Where(t => t.Type == type).OrderBy(t => t.Version).ToList();
        }
    }
}
