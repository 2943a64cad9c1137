namespace eDeklaracje.Common
{
    /// <summary>
    /// Interfejs opisuje zachowania prezenterów modułów działających w kontenerze dostarczonym przez aplikację.
    /// </summary>
    public interface IModulePresenter
    {
        /// <summary>
        /// Call before IntsallInContainer so the module is ready when it is placed in the window.
        /// </summary>
        void InitializeModule();

        void IntsallInContainer(IModuleContainer container);

        /// <summary>
        /// Refreshes the module after the current tax payer changes.
        /// </summary>
        void UpdateOnTaxPayerChanged();

        int SelectedObjectId { get; set; }
    }
}
