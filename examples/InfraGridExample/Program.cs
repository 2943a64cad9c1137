using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infra.Formy;

namespace InfraGridExample
{
    /// <summary>
    /// Przykład kontrolek Infra: siatka InfraFlexGrid z wierszem filtrów nad małą tabelą
    /// podatników oraz pole InfraTextBox. Kliknij komórkę żółtego wiersza filtrów pod nagłówkiem,
    /// wpisz wartość (np. "Ko" w kolumnie Nazwa albo ">1000" w kolumnie Kwota) i naciśnij Enter.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new OknoPrzykladu());
        }
    }

    internal class OknoPrzykladu : Form
    {
        private readonly InfraFlexGrid siatka = new InfraFlexGrid();
        private readonly InfraTextBox poleUwagi = new InfraTextBox();
        private readonly Label etykietaWartosci = new Label();
        private readonly Label etykietaWierszy = new Label();
        private readonly DataTable tabela = new DataTable("Podatnicy");

        public OknoPrzykladu()
        {
            Text = "InfraFlexGrid - przykład wiersza filtrów";
            ClientSize = new Size(640, 360);

            tabela.Columns.Add("Nazwa", typeof(string));
            tabela.Columns.Add("Miasto", typeof(string));
            tabela.Columns.Add("Kwota", typeof(decimal));
            tabela.Columns.Add("Aktywny", typeof(bool));
            tabela.Rows.Add("Kowalski Jan", "Gdańsk", 1200.50m, true);
            tabela.Rows.Add("Nowak Anna", "Kraków", 340m, true);
            tabela.Rows.Add("Kowalczyk Piotr", "Gdańsk", 5600m, false);
            tabela.Rows.Add("Wiśniewska Ewa", "Poznań", 80m, true);
            tabela.Rows.Add("Zieliński Marek", "Kraków", 2310m, false);
            tabela.Rows.Add("Kozłowska Maria", "Warszawa", 975m, true);

            siatka.Dock = DockStyle.Fill;
            siatka.AutoGenerateColumns = true;
            siatka.DataSource = new BindingSource(tabela, null);
            siatka.Cols["Nazwa"].Width = 170;
            siatka.Cols["Miasto"].Width = 120;
            siatka.ShowFilter();
            siatka.AfterDataRefresh += (s, e) => PokazLiczbeWierszy();

            var panel = new Panel { Dock = DockStyle.Top, Height = 34 };
            panel.Controls.Add(new Label { Text = "Uwagi:", Location = new Point(8, 9), AutoSize = true });
            poleUwagi.Location = new Point(60, 6);
            poleUwagi.Width = 220;
            poleUwagi._PowiekszajPierwszaLitere = true;
            poleUwagi.TextChanged += (s, e) => etykietaWartosci.Text = "Wartość pola: " + (poleUwagi.NullText ?? "(brak)");
            etykietaWartosci.Location = new Point(290, 9);
            etykietaWartosci.AutoSize = true;
            etykietaWartosci.Text = "Wartość pola: (brak)";
            panel.Controls.Add(poleUwagi);
            panel.Controls.Add(etykietaWartosci);

            etykietaWierszy.Dock = DockStyle.Bottom;
            etykietaWierszy.Height = 22;
            etykietaWierszy.TextAlign = ContentAlignment.MiddleLeft;
            PokazLiczbeWierszy();

            Controls.Add(siatka);
            Controls.Add(panel);
            Controls.Add(etykietaWierszy);

            // po pokazaniu okna kursor stoi w komórce filtra kolumny Nazwa, gotowy do wpisywania
            Shown += (s, e) =>
            {
                siatka.Focus();
                siatka.StartEditing(siatka.filterRow.RowNumber, siatka.Cols["Nazwa"].Index);
            };
        }

        private void PokazLiczbeWierszy()
        {
            etykietaWierszy.Text = string.Format("Wiersze widoczne: {0} z {1}   filtr: {2}",
                siatka._LiczbaRekordow, tabela.Rows.Count, siatka.filterRow.DajWpisanyFiltr());
        }
    }
}
