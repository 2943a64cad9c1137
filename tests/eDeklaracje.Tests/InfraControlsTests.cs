using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infra.Formy;
using Teldavex.Controls;
using Xunit;

namespace eDeklaracje.Tests
{
    /// <summary>
    /// The Infra controls library (Infra.Formy, Teldavex) on the ComponentOne stand-ins.
    /// </summary>
    public class InfraControlsTests
    {
        [Fact]
        public void FilterRowNarrowsTheBoundRows()
        {
            var table = new DataTable();
            table.Columns.Add("Nazwa", typeof(string));
            table.Columns.Add("Kwota", typeof(decimal));
            table.Rows.Add("Kowalski", 100m);
            table.Rows.Add("Nowak", 2500m);
            table.Rows.Add("Kowalczyk", 3000m);
            table.Rows.Add("Zieliński", 40m);
            using (var grid = new InfraFlexGrid { AutoGenerateColumns = true })
            {
                grid.DataSource = new BindingSource(table, null);
                grid.ShowFilter();

                TypeIntoFilter(grid, "Nazwa", "Kow");
                Assert.Equal(new[] { "Kowalski", "Kowalczyk" }, Names(grid));

                TypeIntoFilter(grid, "Kwota", ">2000");
                Assert.Equal(new[] { "Kowalczyk" }, Names(grid));
                Assert.Equal("[Nazwa] like 'Kow*' And [Kwota]> '2000'", grid.filterRow.DajWpisanyFiltr());

                grid.HideFilter();
                Assert.Equal(4, grid._LiczbaRekordow);
            }
        }

        private static void TypeIntoFilter(InfraFlexGrid grid, string column, string text)
        {
            Assert.True(grid.StartEditing(grid.filterRow.RowNumber, grid.Cols[column].Index));
            grid.Editor.Text = text;
            grid.FinishEditing(false);
        }

        private static string[] Names(InfraFlexGrid grid)
        {
            return Enumerable.Range(grid.Rows.Fixed, grid._LiczbaRekordow).Select(r => (string)grid[r, "Nazwa"]).ToArray();
        }

        public class Osoba
        {
            public string Nazwisko { get; set; }
            public string Miasto { get; set; }
        }

        [Fact]
        public void GrouperGroupsDataGridViewRowsByAProperty()
        {
            var people = new BindingList<Osoba>
            {
                new Osoba { Nazwisko = "Kowalski", Miasto = "Kraków" },
                new Osoba { Nazwisko = "Nowak", Miasto = "Gdańsk" },
                new Osoba { Nazwisko = "Wiśniewski", Miasto = "Kraków" },
            };
            using (var form = new Form())
            using (var grid = new DataGridView { AllowUserToAddRows = false })
            using (var grouper = new DataGridViewGrouper(grid))
            {
                form.Controls.Add(grid);
                grid.DataSource = people;

                grouper.SetGroupOn("Miasto");
                string[] shown = Enumerable.Range(0, grid.Rows.Count)
                    .Select(i => grouper.IsGroupRow(i) ? grouper.GetGroupText(grouper.GetGroupRow(i)) : (string)grid.Rows[i].Cells["Nazwisko"].Value)
                    .ToArray();
                Assert.Equal(new[] { "Gdańsk (1)", "Nowak", "Kraków (2)", "Kowalski", "Wiśniewski" }, shown);

                grouper.ToggleGroup(2);
                Assert.Equal(3, grid.Rows.Count);

                grouper.RemoveGrouping();
                Assert.Same(people, grid.DataSource);
                Assert.Equal(3, grid.Rows.Count);
            }
        }

        [Fact]
        public void SortStringOrdersAndSortsTheColumns()
        {
            KolumnaSortowania[] columns = new[] { "Rok", "Nazwa", "Kwota" }
                .Select(n => new KolumnaSortowania { Nazwa = n, WyswietlanaNazwa = n })
                .ToArray();

            Assert.True(SortZlozonyNarzedzia.ZastosujSortowanieZSortStringBindingSource("Kwota DESC, rok", columns));

            Assert.Equal(new[] { "Nazwa", "Kwota", "Rok" }, columns.Select(k => k.Nazwa));
            Assert.Equal(new[] { "None", "Descending", "Ascending" }, columns.Select(k => k.KierunekSortowania.ToString()));
            Assert.Equal("Kwota DESC, Rok ASC", SortZlozonyNarzedzia.DajSortStringBindingSource(columns));
            Assert.Equal("Kwota malejąco, Rok rosnąco", SortZlozonyNarzedzia.DajSortStringPrezentacja(columns));
            Assert.False(SortZlozonyNarzedzia.ZastosujSortowanieZSortStringBindingSource("Miasto", columns));
        }
    }
}
