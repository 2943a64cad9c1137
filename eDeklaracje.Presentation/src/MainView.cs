/*
 * Builds the main window with a program menu, a tool strip, a content panel and a status strip,
 * and turns each menu click into a call on the attached IMainPresenter. ShowModule swaps modules
 * in: it empties the tool strip and the content panel, and the module presenter fills them again
 * through the IModuleContainer members ToolStrip and SetModuleContent. Through IMainView the
 * presenter renames two menu entries, hides the register, licence and backup items, and reports
 * update progress in the status strip. AttachPresenter must run before any menu click, because
 * every handler reads the presenter field only at click time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// The main window: the program's menu, the active module's tool strip and its content.
    /// </summary>
    public class MainView : Form, IMainView, IModuleContainer
    {
        private readonly MenuStrip menu = new MenuStrip();
        private readonly ToolStrip toolStrip = new ToolStrip();
        private readonly Panel content = new Panel { Dock = DockStyle.Fill };
        private readonly StatusStrip status = new StatusStrip();
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        /// <summary>
        /// Holds only the menu entries whose captions the presenter may rename through ActionNames;
        /// other MainViewActionsEnum values have no entry here.
        /// </summary>
        private readonly Dictionary<MainViewActionsEnum, ToolStripMenuItem> actions = new Dictionary<MainViewActionsEnum, ToolStripMenuItem>();
        private ToolStripMenuItem register, updateLicense, backup;
        private IMainPresenter presenter;

        public MainView()
        {
            Size = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
            status.Items.Add(statusLabel);
            // Docking runs from the last added control back to the first. The status strip takes
            // the bottom, the menu the top and the tool strip the band under the menu, while the
            // fill panel, added first, gets only the space left.
            Controls.Add(content);
            Controls.Add(toolStrip);
            Controls.Add(menu);
            Controls.Add(status);
            MainMenuStrip = menu;

            // The assignments inside the argument lists store the created items in fields and in
            // actions while the menus are built, so later property setters can reach them.
            var program = Menu("Program",
                Item("Konfiguracja...", () => presenter.ShowConfigurationView()),
                actions[MainViewActionsEnum.ManageTaxPayersMenu] = Item("Podmioty...", () => presenter.ShowTaxPayerManager()),
                backup = Item("Kopia bazy danych...", () => presenter.BackupDatabase()),
                new ToolStripSeparator(),
                Item("Zakończ", Close));
            actions[MainViewActionsEnum.ToolsMenu] = Menu("Narzędzia",
                Item("Instalacja certyfikatu...", () => presenter.InstallCertificate()));
            var modules = Menu("Moduły",
                Item("Deklaracje", () => presenter.ShowModuleDeclarations()),
                Item("JPK", () => presenter.ShowModuleJPK()),
                Item("ePUAP", () => presenter.ShowModuleEPuap()),
                Item("KRS", () => presenter.ShowModuleKRS()));
            var help = Menu("Pomoc",
                Item("Pomoc", () => presenter.ShowHelp()),
                Item("Co nowego", () => presenter.ShowWhatsNew()),
                Item("Formularz UPL-1", () => presenter.ShowAuthorizationForm()),
                new ToolStripSeparator(),
                register = Item("Rejestracja programu...", () => presenter.ShowRegisterView()),
                updateLicense = Item("Aktualizacja licencji", () => presenter.UpdateLicense(true)),
                Item("Aktualizacja programu", () => presenter.UpdateProgram()),
                new ToolStripSeparator(),
                Item("O programie...", () => presenter.ShowAboutBox()));
            menu.Items.AddRange(new ToolStripItem[] { program, actions[MainViewActionsEnum.ToolsMenu], modules, help });
        }

        /// <summary>
        /// The handler ignores sender and event arguments. The lambdas passed in read the presenter
        /// field when clicked, so a click before AttachPresenter throws NullReferenceException.
        /// </summary>
        private static ToolStripMenuItem Item(string text, Action action)
        {
            return new ToolStripMenuItem(text, null, (sender, e) => action());
        }

        private static ToolStripMenuItem Menu(string text, params ToolStripItem[] items)
        {
            var menuItem = new ToolStripMenuItem(text);
            menuItem.DropDownItems.AddRange(items);
            return menuItem;
        }

        public string Title { get { return Text; } set { Text = value; } }

        /// <summary>
        /// Only keys present in actions, ManageTaxPayersMenu and ToolsMenu, are renamed; any other
        /// key is skipped, and entries missing from the dictionary keep their caption.
        /// </summary>
        public Dictionary<MainViewActionsEnum, string> ActionNames
        {
            set
            {
                foreach (var name in value)
                {
                    ToolStripMenuItem item;
                    if (actions.TryGetValue(name.Key, out item))
                        item.Text = name.Value;
                }
            }
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }

        /// <summary>
        /// These fields are assigned in the constructor, so the properties work right after
        /// construction.
        /// </summary>
        public bool ShowRegisterButton { get { return register.Visible; } set { register.Visible = value; } }
        public bool ShowUpdateLicenseButton { get { return updateLicense.Visible; } set { updateLicense.Visible = value; } }
        public bool ShowBackupDBButton { get { return backup.Visible; } set { backup.Visible = value; } }

        public IWin32Window Win32Handle { get { return this; } }

        public void ShowProgramUpdateProgress(int progressPercentage)
        {
            // A value of 42 shows as "Pobieranie aktualizacji: 42%"; the number is shown as given,
            // with no range check.
            statusLabel.Text = "Pobieranie aktualizacji: " + progressPercentage + "%";
        }

        public void ShowProgramUpdateCompleted()
        {
            statusLabel.Text = string.Empty;
        }

        public void ShowProgramUpdateError()
        {
            statusLabel.Text = string.Empty;
            ShowMessage(MainViewMessages.UPDATES_NOT_UPDATED, MainViewMessages.UPDATES_NOT_UPDATED_CAPTION, MessageType.Error);
        }

        public void AttachPresenter(IMainPresenter presenter)
        {
            this.presenter = presenter;
        }

        /// <summary>
        /// All four module entries show their module the same way and differ only in which
        /// presenter the caller passes in.
        /// </summary>
        public void ShowModuleDeclarations(IModulePresenter modulePresenter)
        {
            ShowModule(modulePresenter);
        }

        public void ShowModuleJPK(IModulePresenter modulePresenter)
        {
            ShowModule(modulePresenter);
        }

        public void ShowModuleEPuap(IModulePresenter modulePresenter)
        {
            ShowModule(modulePresenter);
        }

        public void ShowModuleKRS(IModulePresenter modulePresenter)
        {
            ShowModule(modulePresenter);
        }

        /// <summary>
        /// The module puts its buttons on the tool strip and its control into the window.
        /// </summary>
        private void ShowModule(IModulePresenter modulePresenter)
        {
            // Clearing first removes the previous module's buttons and control, so only the new
            // module's appear after it installs itself.
            toolStrip.Items.Clear();
            content.Controls.Clear();
            modulePresenter.IntsallInContainer(this);
        }

        public ToolStrip ToolStrip { get { return toolStrip; } }

        public void SetModuleContent(Control moduleContent)
        {
            // Clearing again keeps exactly one control in the panel, even when a module sets its
            // content without going through ShowModule.
            content.Controls.Clear();
            moduleContent.Dock = DockStyle.Fill;
            content.Controls.Add(moduleContent);
        }

        /// <summary>
        /// Form.ShowDialog returns a DialogResult, which IView's void members drop.
        /// </summary>
        void IView.ShowDialog()
        {
            ShowDialog();
        }

        void IView.ShowDialog(IWin32Window parent)
        {
            ShowDialog(parent);
        }
    }
}
