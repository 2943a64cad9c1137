/*
 * Exercises the controls library's grid, text box, grouping and sort helpers. The InfraFlexGrid
 * filter row is driven by editing its cells as a user would, and the visible rows are read back by
 * counting records with _LiczbaRekordow. The tests cover filtering through a BindingSource and
 * through a plain DataTable, whose own RowFilter must come back when the filter row is hidden, and
 * editing a cell through FlexGridEditorHelper. They also check that the current record is kept
 * when sorting a grid grouped by subtotals, that disposing the text box empties its components,
 * and that DataGridViewGrouper and the composite sort-string helpers behave as expected.
 */
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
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
            // AutoGenerateColumns creates one grid column per table column, so Cols["Nazwa"] and
            // Cols["Kwota"] exist.
            using (var grid = new InfraFlexGrid { AutoGenerateColumns = true })
            {
                grid.DataSource = new BindingSource(table, null);
                grid.ShowFilter();

                // "Kow" becomes a prefix condition (like 'Kow*', see the filter string below),
                // which matches Kowalski and Kowalczyk.
                TypeIntoFilter(grid, "Nazwa", "Kow");
                Assert.Equal(new[] { "Kowalski", "Kowalczyk" }, Names(grid));

                // A condition in a second column is joined with And, leaving only Kowalczyk at
                // 3000.
                TypeIntoFilter(grid, "Kwota", ">2000");
                Assert.Equal(new[] { "Kowalczyk" }, Names(grid));
                // The exact expression the filter row has built from the two cells.
                Assert.Equal("[Nazwa] like 'Kow*' And [Kwota]> '2000'", grid.filterRow.DajWpisanyFiltr());

                grid.HideFilter();
                // Hiding the filter row drops its conditions, so all 4 rows are counted again.
                Assert.Equal(4, grid._LiczbaRekordow);
            }
        }

        [Fact]
        public void FilterRowFiltersAPlainTableAndRestoresItsFilter()
        {
            DataTable table = Table();
            // The table's own filter already leaves 3 of the 4 rows; the filter row narrows within
            // these.
            table.DefaultView.RowFilter = "Kwota > 50";
            using (var grid = new InfraFlexGrid { AutoGenerateColumns = true })
            {
                grid.DataSource = table;
                grid.ShowFilter();

                TypeIntoFilter(grid, "Nazwa", "Kow");
                // Kowalski at 100 and Kowalczyk at 3000 also pass the table's Kwota > 50.
                Assert.Equal(new[] { "Kowalski", "Kowalczyk" }, Names(grid));

                grid.HideFilter();
                // After HideFilter the view's earlier RowFilter is back unchanged, and the 3 rows
                // it passes are counted.
                Assert.Equal("Kwota > 50", table.DefaultView.RowFilter);
                Assert.Equal(3, grid._LiczbaRekordow);
            }
        }

        [Fact]
        public void HiddenFilterRowNoLongerFilters()
        {
            var source = new BindingSource(Table(), null);
            using (var grid = new InfraFlexGrid { AutoGenerateColumns = true })
            {
                grid.DataSource = source;
                grid.ShowFilter();
                TypeIntoFilter(grid, "Nazwa", "Kow");

                // Setting Visible to false directly, without HideFilter, must also clear the
                // BindingSource's filter.
                grid.filterRow.Visible = false;
                Assert.Equal(4, grid._LiczbaRekordow);
                Assert.True(string.IsNullOrEmpty(source.Filter));
            }
        }

        [Fact]
        public void EditorHelperEditsTheCellValue()
        {
            using (var grid = new InfraFlexGrid { AutoGenerateColumns = true })
            {
                grid.DataSource = new BindingSource(Table(), null);
                grid.Cols["Nazwa"].Editor = new FlexGridEditorHelper();

                // Rows.Fixed is the index of the first data row after the fixed rows; StartEditing
                // returns true when an editor has opened.
                Assert.True(grid.StartEditing(grid.Rows.Fixed, grid.Cols["Nazwa"].Index));
                Assert.Equal("Kowalski", grid.Editor.Text);
                grid.FinishEditing(false);
                // Finishing without cancelling writes the editor's unchanged text back, so the
                // cell keeps Kowalski.
                Assert.Equal("Kowalski", grid[grid.Rows.Fixed, "Nazwa"]);
            }
        }

        [Fact]
        public void SortingAGroupedGridKeepsTheCurrentRecord()
        {
            var table = new DataTable();
            table.Columns.Add("Rok", typeof(int));
            table.Columns.Add("Nazwa", typeof(string));
            table.Columns.Add("Uwagi", typeof(string));
            table.Rows.Add(2020, "Kowalski", "y");
            table.Rows.Add(2020, "Zielinski", "y");
            table.Rows.Add(2021, "Nowak", null);
            table.Rows.Add(2021, "Adamski", "x");
            var source = new BindingSource(table, null);
            using (var grid = new InfraFlexGrid { AutoGenerateColumns = true })
            {
                grid.DataSource = source;
                // Count subtotals on level 0, grouped by Rok and shown in Nazwa, add group rows to
                // the grid, so grid row numbers no longer match record positions.
                grid.Subtotal(C1.Win.C1FlexGrid.AggregateEnum.Count, 0, grid.Cols["Rok"].Index, grid.Cols["Nazwa"].Index);
                grid._BiezacyRekordIndeks = 3;
                Assert.Equal(3, grid._BiezacyRekordIndeks);
                Assert.Equal("Nowak", grid[grid.Row, "Nazwa"]);

                // a click on the Nazwa header: Adamski, Kowalski, Nowak, Zielinski; the cursor stays on the 4th row
                typeof(C1.Win.C1FlexGrid.C1FlexGrid).GetMethod("Sort", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { grid.Cols["Nazwa"].Index });
                // The grouping column stays first in the source's sort, so the groups stay
                // together, and Nazwa is sorted within them.
                Assert.Equal("Rok ASC, Nazwa ASC", source.Sort);
                Assert.Equal("Zielinski", grid[grid.Row, "Nazwa"]);
            }
        }

        [Fact]
        public void DisposedTextBoxDisposesItsProviders()
        {
            var box = new InfraTextBox();
            // The text box's private components container is read through reflection to see what
            // it holds before and after Dispose.
            var components = (IContainer)typeof(InfraTextBox).GetField("components", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            Assert.NotEmpty(components.Components);
            box.Dispose();
            Assert.Empty(components.Components);
        }

        private static DataTable Table()
        {
            var table = new DataTable();
            table.Columns.Add("Nazwa", typeof(string));
            table.Columns.Add("Kwota", typeof(decimal));
            table.Rows.Add("Kowalski", 100m);
            table.Rows.Add("Nowak", 2500m);
            table.Rows.Add("Kowalczyk", 3000m);
            table.Rows.Add("Zielinski", 40m);
            return table;
        }

        private static void TypeIntoFilter(InfraFlexGrid grid, string column, string text)
        {
            Assert.True(grid.StartEditing(grid.filterRow.RowNumber, grid.Cols[column].Index));
            grid.Editor.Text = text;
            grid.FinishEditing(false);
        }

        private static string[] Names(InfraFlexGrid grid)
        {
            // Reads Nazwa from as many rows as there are counted records, starting after the fixed
            // rows.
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
                // Placing the grid on a form gives it the binding context it needs to create rows
                // from its data source.
                form.Controls.Add(grid);
                grid.DataSource = people;

                grouper.SetGroupOn("Miasto");
                // Group rows yield their header text, other rows their surname.
                string[] shown = Enumerable.Range(0, grid.Rows.Count)
                    .Select(i => grouper.IsGroupRow(i) ? grouper.GetGroupText(grouper.GetGroupRow(i)) : (string)grid.Rows[i].Cells["Nazwisko"].Value)
                    .ToArray();
                // Groups are ordered by city, and each header shows its row count in brackets.
                Assert.Equal(new[] { "Gdańsk (1)", "Nowak", "Kraków (2)", "Kowalski", "Wiśniewski" }, shown);

                // Row 2 is the Kraków header; collapsing it hides its two people, leaving the two
                // headers and Nowak.
                grouper.ToggleGroup(2);
                Assert.Equal(3, grid.Rows.Count);

                grouper.RemoveGrouping();
                // Removing the grouping restores the original list as the grid's DataSource, with
                // its 3 rows.
                Assert.Same(people, grid.DataSource);
                Assert.Equal(3, grid.Rows.Count);
            }
        }

        [Fact]
        public void SortStringOrdersAndSortsTheColumns()
        {
            // Three columns, none of them sorted at first.
            KolumnaSortowania[] columns = new[] { "Rok", "Nazwa", "Kwota" }
                .Select(n => new KolumnaSortowania { Nazwa = n, WyswietlanaNazwa = n })
                .ToArray();

            // "rok" is matched to Rok regardless of letter case, and a column given without a
            // direction sorts ascending.
            Assert.True(SortZlozonyNarzedzia.ZastosujSortowanieZSortStringBindingSource("Kwota DESC, rok", columns));

            // The unsorted Nazwa comes first, followed by the sorted columns in the order the sort
            // string gives them.
            Assert.Equal(new[] { "Nazwa", "Kwota", "Rok" }, columns.Select(k => k.Nazwa));
            Assert.Equal(new[] { "None", "Descending", "Ascending" }, columns.Select(k => k.KierunekSortowania.ToString()));
            // The string is rebuilt with the columns' own spelling and an explicit ASC.
            Assert.Equal("Kwota DESC, Rok ASC", SortZlozonyNarzedzia.DajSortStringBindingSource(columns));
            // The same sort as display text, using WyswietlanaNazwa and the words malejąco and
            // rosnąco.
            Assert.Equal("Kwota malejąco, Rok rosnąco", SortZlozonyNarzedzia.DajSortStringPrezentacja(columns));
            // A sort string naming a column absent from the list is refused with false.
            Assert.False(SortZlozonyNarzedzia.ZastosujSortowanieZSortStringBindingSource("Miasto", columns));
        }
    }
}
