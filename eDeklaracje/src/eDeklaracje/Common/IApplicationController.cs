using eDeklaracje.Entities;

namespace eDeklaracje.Common
{
    /// <summary>
    /// Interfejs kontrolera aplikacji widocznego dla innych modułów
    /// </summary>
    public interface IApplicationController
    {
        #region Commands

        /// <summary>
        /// Zwraca prezentera z "rodziny aplikacji". Każdy moduł ma swój własny kontroler
        /// żądający w swoim konstruktorze prezenterów od macierzystego kontrolera. Konstruktory kontrolerów modułów
        /// w swoich konstruktorach żądają VieManagera od macierzystego systemu kontrolerów, dzięki czemu ViewManager jest jeden
        /// znany wszystkim modułom. Podobnie jest z prezenterem logowania. Prezenter nie ma obowiązku obsługiwania określonej
        /// wcześniej okreslonej liczby kolejnych argumentów (zdefiniowany w klasie dziedziczonej)
        /// </summary>
        /// <typeparam name="T">Typ prezentera</typeparam>
        T GetPresenter<T>() where T : class;

        /// <summary>
        /// Ustawia ostatnio użyty moduł, np "TaxDeclaration", z główngo manu aplikacji. Co to umożliwia? Patrz rozmyślania
        /// na temat UsageLog
        /// </summary>
        void SetLastUsedModule(string module);

        /// <summary>
        /// Obecny podmiot z select box'a w wybranej formie deklaracji
        /// </summary>
        TaxPayer CurrentTaxPayer { get; }

        #endregion
    }
}
