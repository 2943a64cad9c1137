/*
 * Holds four public string constants, each identifying a module by a fixed name.
 */
namespace eDeklaracje.Common
{
    public class Constants
    {
        public const string ModuleDeclarations = "Declarations";
        public const string ModuleJPK = "JPK";
        public const string ModuleKRS = "KRS";
        public const string ModuleEPuap = "EPuap";
    }
}
