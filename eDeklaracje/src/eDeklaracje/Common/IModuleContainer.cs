using System.Windows.Forms;

namespace eDeklaracje.Common
{
    /// <summary>
    /// Interfejs kontenera na prezenter modułu pozwalający mu zostac umieszczonym w głównym oknie systemu.
    /// </summary>
    public interface IModuleContainer
    {
        /// <summary>
        /// Tool strip of the host window that the module can add its own buttons to.
        /// </summary>
        ToolStrip ToolStrip { get; }

        /// <summary>
        /// Puts the module's control into the host window's content area.
        /// </summary>
        void SetModuleContent(Control content);
    }
}
