using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

namespace Infra.Formy
{
    public partial class FlexGridEditorHelper : UserControl
    {
        private Control edytor = null;
        private bool blokadaResize = false;
        private bool dostosujSzerokoscDoKolumny = true;

        
        public FlexGridEditorHelper()
        {
            InitializeComponent();
            edytor = txtEditor;
        }

        /// <summary>
        /// Wybór kontrolki z edytorem. Można przekazać dowolną kontrola, ale przeważnie będzie to textbox ustawiony na Dock.Fill
        /// Jeśli się rozszerzy tekst to w edytorze powinien się zacząć przewijać.
        /// </summary>
        public Control Edytor
        {
            get { return edytor; }
            set
            {
                
                //Usunięcie poprzedniej kontrolki
                if (edytor != null)
                {
                    // The old editor is unhooked before removal so its text changes no longer
                    // raise this control's TextChanged.
                    edytor.TextChanged -= Edytor_TextChanged;
                    this.Controls.Remove(edytor);
                }

                //Dodanie nowej kontrolki
                edytor = value;
                if (edytor != null)
                {
                    // Only the location is set here; a Dock setting on the new control decides its
                    // size.
                    edytor.Location = new Point(0, 0);
                    edytor.TextChanged += Edytor_TextChanged;
                    this.Controls.Add(edytor);
                }
            }
        }

        private void Edytor_TextChanged(object sender, EventArgs e)
        {
            // Forwarding the editor's text change as this control's TextChanged lets the grid see
            // the edit, since Text returns the editor's text.
            base.OnTextChanged(e);
        }

        private void FlexGridEditorHelper_Resize(object sender, EventArgs e)
        {
            if (!blokadaResize && edytor != null)
            {
                // Setting Width or Height below raises Resize again; the flag stops that
                // recursion.
                blokadaResize = true;
                //Dopasowanie kontrolki wypełniający formularz do formularza nadrzędnego.
                if(dostosujSzerokoscDoKolumny)
                    edytor.Width = this.Width - this.Padding.Right - this.Padding.Left;
                else
                    this.Width = edytor.Width + this.Padding.Left + this.Padding.Right;

                // Height always follows the editor, so this control cannot be taller or shorter
                // than its editor.
                this.Height = edytor.Height;
                blokadaResize = false;
            }
        }

        //Jeśli ten formularz jest w gridzie to tekst powinien pojawiać się w edytorze, bo wszystko inne jest puste.
        public override string Text
        {
            // Throws if Edytor has been set to null.
            get {return edytor.Text;}
            set {edytor.Text = value;}
        }

        [DefaultValue(true)]
        [Description("Czy automatycznie zmieniać szerokość edytora do szerokości kolumny")]
        public bool DostosujSzerokoscDoKolumny
        {
            get { return dostosujSzerokoscDoKolumny; } 
            set { dostosujSzerokoscDoKolumny = value; }
        }

        private void FlexGridEditorHelper_Enter(object sender, EventArgs e)
        {
            if (edytor != null)
            {
                // Focus entering the control is passed straight to the editor so typing goes into
                // it.
                edytor.Select();
            }
        }
    }
}
