/*
 * Adds a filter row to a C1FlexGrid: the constructor appends one fixed row to the grid, styles it
 * and hooks grid events. The key, mouse, row/column-change and after-edit handlers move the cursor
 * into that row and call UpdateFilter. UpdateFilter gets an expression from DajWpisanyFiltr, which
 * turns each non-empty cell into a condition through BuildFilterExpression. It ANDs that
 * expression with originalFilter, optionally ORs it with dodatkowyFiltrOR, and writes the result
 * to the DataView's RowFilter or the BindingSource's Filter. The shared _updating flag stops grid
 * events raised by the class's own cell and selection changes from re-entering the filtering.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using System.ComponentModel;
using System.Drawing;

namespace Infra.Formy
{
    public class FilterRow
    {
        /// <summary>
        /// The grid that owns the filter row; the constructor attaches every handler to it.
        /// </summary>
        C1FlexGrid _flex;
        /// <summary>
        /// Index of the filter row, taken from the grid's fixed row count at construction; -1
        /// before that, and handlers check it.
        /// </summary>
        private int _row = -1;
        /// <summary>
        /// Column of the filter row last entered, or -1 while the cursor is outside the row; lets
        /// _flex_RowColChange ignore events where neither row nor column actually changed.
        /// </summary>
        private int _col = -1;
        private CellStyle _style;
        private CellStyle _styleBoolean;
        /// <summary>
        /// Base filter that always applies: typed conditions are ANDed onto it, and it alone is
        /// restored when the row is hidden or cleared; null or empty means none.
        /// </summary>
        public string originalFilter = "";

        /// <summary>
        /// Column where the filter icon is drawn; column 0 of the filter row also receives the
        /// marker UpdateFilter writes on a bad filter.
        /// </summary>
        private int _kolumnaIkony = 0;
        /// <summary>
        /// Set while the class changes cells or selection itself, so that event handlers triggered
        /// by those changes do not act again.
        /// </summary>
        private bool _updating = false;
        private bool pokazIkone= true;
        //Dodatkowy filtr wpisywany do tabeli, filtrowanie następuje za pomocą sumy logicznej zamiast iloczynu
        public string dodatkowyFiltrOR = "";

        //------------------------------------------------
        // ctor

        public FilterRow(C1FlexGrid flex)
        {
            // save reference to grid
            _flex = flex;
            // make room for filter row
            _row = _flex.Rows.Fixed;
            // Raising the fixed count turns the old first scrollable row into the filter row, so
            // it stays pinned while scrolling and data rows start one row lower.
            _flex.Rows.Fixed++;

            // add filter style
            _style = _flex.Styles.Add("Filter", _flex.Styles.Frozen);
            _style.BackColor = SystemColors.Info;
            _style.ForeColor = SystemColors.InfoText;
            _style.Border.Direction = BorderDirEnum.Vertical;
            _style.Margins = new Margins(1, 2, 1, 1);
            _flex.Rows[_row].Style = _style;

            // edit value on delete key
            _flex.KeyDown += _flex_KeyDown;
            // Clicks on the filter row are intercepted before the grid processes them, so they
            // only select or edit filter cells.
            _flex.BeforeMouseDown += _flex_BeforeMouseDown;
            _flex.RowColChange += _flex_RowColChange;
            // AfterEdit is where typed text is applied: each committed edit in the filter row
            // refilters.
            _flex.AfterEdit += _flex_AfterEdit;

            //Kolumny typu logicznego
            _styleBoolean = _flex.Styles.Add("BooleanFilterCell");
            _styleBoolean.ImageAlign = ImageAlignEnum.CenterCenter;
            // Boolean columns get tri-state check boxes instead of text cells, so they need their
            // own style and starting state.
            OdswiezStylKolumnBool();

            _flex.VisibleChanged += _flex_VisibleChanged;
            // Filtering is reapplied when the grid is shown or hidden, and the icon is redrawn
            // when the data is reset.
            _flex.AfterDataRefresh += _flex_AfterDataRefresh;

            // filter first column
            _updating = true;
            // _updating is raised around this Select so that, if the first scrollable column is
            // boolean, _flex_RowColChange does not advance its check state.
            _flex.Select(_row, _flex.Cols.Fixed);
            _updating = false;

            PokazUkryjIkone();

        }

        /// <summary>
        /// Puts the filter cell of every bool column into the unchecked tri-state with the centered
        /// style; running it again also drops any boolean condition already chosen.
        /// </summary>
        internal void OdswiezStylKolumnBool()
        {
            foreach (Column col in _flex.Cols)
            {
                //ustawienie stylu w filtrze
                if (col.DataType == typeof(bool))
                {
                    // Unchecked is the "no condition" state: DajWpisanyFiltr turns only checked
                    // and grayed cells into conditions.
                    _flex.SetCellCheck(_row, col.Index, CheckEnum.TSUnchecked);
                    _flex.SetCellStyle(_row, col.Index, _styleBoolean);
                }
            }
        }

        private void _flex_AfterDataRefresh(object sender, ListChangedEventArgs e)
        {
            // Only a full Reset notification redraws the icon; per-row list changes leave the
            // filter row untouched.
            if (e.ListChangedType == ListChangedType.Reset)
            {
                PokazUkryjIkone();
            }
        }

        //------------------------------------------------
        // public interface

        /// <summary>
        /// Gets a reference to the filter row style.
        /// </summary>
        public CellStyle StylWiersza
        {
            get { return _style; }
        }

        /// <summary>
        /// Gets a reference to the boolean column filter style.
        /// </summary>
        public CellStyle StylKolumnBool
        {
            get { return _styleBoolean; }
        }


        /// <summary>
        /// Gets or sets a value that determines whether the filter row is visible.
        /// </summary>
        public bool Visible
        {
            // When Rows.Fixed no longer covers _row, the getter reports false and the setter
            // returns without doing anything.
            get { return (_flex.Rows.Fixed > _row) ? _flex.Rows[_row].Visible : false; }
            set
            {
                if (_flex.Rows.Fixed <= _row) return;
                _updating = true;
                _flex.Rows[_row].Visible = value;
                if (value)
                {
                    if (_flex.Cols.Count > 0)
                    {
                        int coll = _flex.Col;
                        // Column 0 holds the icon, so showing the row moves the cursor to column 1
                        // instead, or to 0 if that is the only column; e.g. Col 0 in a five-column
                        // grid selects (_row, 1).
                        if (coll < 1)
                        {
                            coll = (_flex.Cols.Count > 1) ? 1 : 0;
                        }
                        _flex.Select(_row, coll);
                    }

                }
                CellStyle style = null;

                style = null;

                style = _flex.Styles.Add("BooleanFilterCell");
                style.ImageAlign = ImageAlignEnum.CenterCenter;
                // Each change of visibility resets every boolean filter cell to unchecked, so
                // boolean conditions do not survive hiding and showing.
                foreach (Column col in _flex.Cols)
                {
                    //ustawienie stylu w filtrze
                    if (col.DataType == typeof(bool))
                    {
                        // set checkbox
                        _flex.SetCellCheck(_row, col.Index, CheckEnum.TSUnchecked);
                        _flex.SetCellStyle(_row, col.Index, style);
                    }
                }
                
                // Shown, the typed conditions apply; hidden, UpdateFilter puts the original filter
                // back.
                UpdateFilter();
                _updating = false;
            }
        }

        [Description("Czy pokazać ikone filtra w wierszu filtra"), DefaultValue(true)]
        public bool PokazIkone
        {
            get { return pokazIkone; }
            set { pokazIkone = value;
                // The setter redraws the icon straight away instead of waiting for the next
                // refresh.
                PokazUkryjIkone();
            }
        }
        /// <summary>
        /// Gets the grid row number containing the filter.
        /// </summary>
        public int RowNumber
        {
            get { return _row; }
        }

        /// <summary>
        /// Clears all conditions in the filter row.
        /// </summary>
        public void Clear()
        {
            // _updating guards against reentry: setting cells below raises grid events that would call
            // back into filtering.
            if (_updating) return;
            _updating = true;
            // Bool columns are reset through their check state and all other cells through their
            // value, including column 0.
            for (int i = 0; i < _flex.Cols.Count; i++)
            {
                if (_flex.Cols[i].DataType == typeof(bool))
                {
                    _updating = true;
                    _flex.SetCellCheck(_row, i, CheckEnum.TSUnchecked);
                    _updating = false;
                    continue;
                }
                _flex[_row, i] = null;
            }
            _flex[_row, 0] = null;
            DataView dv = GetFlexDataView();
            if (dv != null)
            {
                // Clear writes originalFilter directly instead of calling UpdateFilter, so
                // dodatkowyFiltrOR is not applied afterwards.
                if (originalFilter == "" || originalFilter == null) { dv.RowFilter = ""; }
                else { dv.RowFilter = originalFilter; }
            }
            else
            {
                // A BindingSource is used only when no DataView was found.
                BindingSource source = _flex.DataSource as BindingSource;
                if (source != null)
                {
                    if (originalFilter == "" || originalFilter == null) { source.Filter = ""; }
                    else { source.Filter = originalFilter; }
                }
            }

            _updating = false;
        }

        //------------------------------------------------
        // implementation

        void _flex_KeyDown(object sender, KeyEventArgs e)
        {
            // if the key was already handled, exit right here
            if (e.Handled) return;

            try
            {
                // Tab in the filter row moves right along it; past the last column Select
                // throws and focus drops to the first data row instead.
                if (e.KeyCode == Keys.Tab && _flex.Row == _row)
                {
                    try
                    {
                        // The filter is updated before the cursor moves, so leaving the cell with
                        // Tab applies what was typed.
                        UpdateFilter();
                        _flex.Select(_row, _flex.Col + 1);
                    }
                    catch
                    {
                        UpdateFilter();
                        _flex.Select(_row + 1, _flex.Col);
                    }
                    e.Handled = true;
                    return;
                }

                // && binds tighter than ||, so F3 jumps to the filter row from any row, while Up
                // does so only from the first data row directly below it.
                if (e.KeyCode == Keys.F3 || e.KeyCode == Keys.Up && _flex.Row == _row + 1)
                {
                    _flex.Select(_row, _flex.Col);
                    e.Handled = true;
                    return;
                }

                if (e.KeyCode == Keys.Delete && _flex.Row == _row)
                {
                    // Delete empties every scrollable column of the filter row, leaving column 0
                    // with its icon alone, and refilters once.
                    for (int i = _flex.Cols.Fixed; i < _flex.Cols.Count; i++)
                        _flex[_row, i] = null;
                    UpdateFilter();
                    e.Handled = true;
                    return;
                }
            }
            catch { }
        }
        void _flex_BeforeMouseDown(object sender, BeforeMouseDownEventArgs e)
        {

            // ignora jei tik kairys
            if ((e.Button & MouseButtons.Left) == 0) return;

            // When the filter row is row 0 or not set, clicks are left entirely to the grid.
            if (_row <= 0) return;

            // if the mouse is over the filter row, prepare to edit
            if (_flex.MouseRow == _row)
            {
                HitTestInfo ht = _flex.HitTest(e.X, e.Y);
                int col = ht.Column;
                // A click on a fixed column (row header area) selects the whole filter row and
                // commits any open edit.
                if (col < _flex.Cols.Fixed)
                {
                    _flex.Select(_row, _flex.Cols.Fixed, _row, _flex.Cols.Count - 1); // select entire row, shift+home would be better but didn't work
                    _flex.FinishEditing(true);
                }
                else
                {
                    _flex.Select(_row, col);
                }

                // cancel click on flex cell
                e.Cancel = true;

                // re-select cell after a click on the check box
                if (ht.Type == HitTestTypeEnum.Checkbox)
                {
                    // RowColChange only fires when the cell changes, so the cursor first moves to
                    // column 0 and then back; this makes the boolean cycle run even when the
                    // clicked checkbox cell was already current.
                    _flex.Select(_row, 0);
                    _flex.Select(_row, col);
                }
            }
        }
        void _flex_RowColChange(object sender, EventArgs e)
        {
            try
            {
                // _col is cleared on every change and set again only while the cursor is in the
                // filter row, so returning to the same column after leaving it still counts as a
                // change.
                if (_row > -1 && (_flex.Row != _row || _flex.Col != _col))
                {
                    _col = -1;
                    if (_flex.Row == _row)
                    {
                        _col = _flex.Col;
                        // Text columns open their editor straight away, so typing goes directly
                        // into the filter cell.
                        if (_flex.Cols[_col].DataType != typeof(bool))
                            _flex.StartEditing();


                        if (_flex.Cols[_col].DataType == typeof(bool))
                        {
                            // Guards against the Select calls made by the class itself, e.g. in
                            // the constructor or Visible, advancing the check state.
                            if (_updating) return;
                            _updating = true;
                            _flex.StartEditing();


                            // Each entry cycles unchecked, checked (true), grayed (false), back to
                            // unchecked; _updating stops the nested UpdateFilter from cycling it again.
                            switch (_flex.GetCellCheck(_flex.Row, _flex.Col))
                            {
                                case CheckEnum.TSUnchecked:
                                    _flex.SetCellCheck(_flex.Row, _flex.Col, CheckEnum.TSChecked);
                                    break;
                                case CheckEnum.TSChecked:
                                    _flex.SetCellCheck(_flex.Row, _flex.Col, CheckEnum.TSGrayed);
                                    break;
                                case CheckEnum.TSGrayed:
                                    _flex.SetCellCheck(_flex.Row, _flex.Col, CheckEnum.TSUnchecked);
                                    break;
                            }
                            UpdateFilter();
                            _updating = false;
                        }
                    }
                }
            }
            catch { }
        }

        void _flex_AfterEdit(object sender, RowColEventArgs e)
        {
            // Edits in data rows are ignored; only the filter row refilters.
            if (e.Row == _row) UpdateFilter();
        }
        void _flex_VisibleChanged(object sender, EventArgs e)
        {
            // With no base filter and the row hidden, there is nothing to reapply.
            if (originalFilter != "" || Visible)
            {
                UpdateFilter();
            }
        }

        //------------------------------------------------
        // Filtering interface


        public DataView GetFlexDataView()
        {
            // Returns the DefaultView of a bound DataTable, or of the DataSet table named by
            // DataMember; a BindingSource or another source gives null so callers fall back to
            // BindingSource.Filter, and an unknown DataMember is caught and also gives null.
            try
            {
                var ds = _flex.DataSource;
                if (ds != null)
                {
                    // Plain and typed (derived) tables and sets give their DataView here.
                    if (ds is DataTable)
                    {
                        return ((DataTable)ds).DefaultView;
                    }
                    else if (ds is DataSet)
                    {
                        return ((DataSet)ds).Tables[_flex.DataMember].DefaultView;
                    }
                }
                return null;
            }
            catch { return null; }
        }

        /// <summary>
        /// Performs the grid filtering according to the filter conditions.
        /// </summary>
        public void UpdateFilter()
        {
            // Records whether the cursor was in the filter row, so it can be put back there after
            // the new filter is set.
            bool focus = (_flex.Row == _row);

            try
            {
                //Ukryty wiersz filtra - przywrócenie filtra pierwotnego
                if (!Visible)
                {
                    // While hidden, a BindingSource source or a DataView is reset to originalFilter.
                    BindingSource zrodlo = _flex.DataSource as BindingSource;
                    // Each filter is assigned only when it differs, so an unchanged one is not
                    // rewritten.
                    if (zrodlo != null && zrodlo.Filter != originalFilter)
                    {
                        zrodlo.Filter = originalFilter;
                    }
                    DataView widok = GetFlexDataView();
                    if (widok != null && widok.RowFilter != originalFilter)
                        widok.RowFilter = originalFilter;
                    return;
                }
                if (_row < 0) return;

                //DataView -> jesli uzywane ADO.NET
                DataView dv;
                DataTable dt;
                dv = null;
                dt = null;
                try
                {
                    dv = GetFlexDataView();
                    dt = _flex.DataSource as DataTable;
                }
                catch { }
                
                string s = DajWpisanyFiltr();

                try
                {
                    // Column 0 doubles as an error marker: cleared here, set to "" when the
                    // expression fails or the source is neither a DataView nor a BindingSource.
                    _flex[_row, 0] = null;
                    if (s != "")
                    {

                        string filtrKoncowy;
                        if (originalFilter != "" && originalFilter != null)
                        {
                            // E.g. originalFilter "A=1" and typed "[Nazwa] like 'K*'" give "(A=1)
                            // and ([Nazwa] like 'K*')".
                            filtrKoncowy = "(" + originalFilter + ") and (" + s + ")";
                        }
                        else
                        {
                            filtrKoncowy = s;
                        }
                        //Jeśli jest używany dodatkowy filtr z sumą logiczną
                        if (!string.IsNullOrEmpty(dodatkowyFiltrOR))
                        {
                            // Continuing the example with dodatkowyFiltrOR "B=2": "((A=1) and
                            // ([Nazwa] like 'K*')) OR (B=2)", so rows matching B=2 pass even when
                            // they fail the base filter.
                            filtrKoncowy = "(" + filtrKoncowy + ") OR (" + dodatkowyFiltrOR + ")";
                        }
                        if (dv != null){ dv.RowFilter = filtrKoncowy; }
                        else
                        {
                            BindingSource source = _flex.DataSource as BindingSource;
                            if (source != null)
                                source.Filter = filtrKoncowy;
                            else
                                _flex[_row, 0] = "";
                        }
                    }
                    else
                    {
                        // With nothing typed only originalFilter applies; dodatkowyFiltrOR is used
                        // only alongside typed conditions.
                        if (dv != null)
                        {
                            dv.RowFilter = originalFilter; 
                        }
                        else
                        {
                            BindingSource source = _flex.DataSource as BindingSource;
                            if (source != null)
                                source.Filter = originalFilter;
                            else
                                _flex[_row, 0] = "";
                        }
                    }
                }
                catch
                {
                    // An invalid expression from the DataView or BindingSource lands here: the
                    // marker is set and the previous filter stays in place.
                    _flex[_row, 0] = "";
                    Debug.WriteLine( "Bad filter expression.");
                }

                if (focus)
                {
                    // Setting the row again returns the cursor to the filter row if it was there
                    // when filtering started.
                    _flex.Row = _row;
                }
            }
            catch
            {
                // e.g. a failed DataMap lookup while building the filter: flagged as a bad filter
                _flex[_row, 0] = "";
            }
        }
        /// <summary>
        /// Gets a string with the current filter definition.
        /// </summary>
        /// <returns></returns>
        public string DajWpisanyFiltr()
        {
            StringBuilder sb = new StringBuilder();
            // Only scrollable columns are read, so column 0 with the icon and marker never becomes
            // a condition.
            for (int col = _flex.Cols.Fixed; col < _flex.Cols.Count; col++)
            {
                // TrimEnd drops trailing spaces only; leading spaces are left for
                // BuildFilterExpression, which checks the first character for an operator.
                string expr = _flex.GetDataDisplay(_row, col).TrimEnd();
                if (_flex.Cols[col].DataType == typeof(bool))
                {
                    // For bool columns the check state overrides the text: checked gives "true",
                    // grayed gives "false", unchecked keeps the display text.
                    switch (_flex.GetCellCheck(_row, col))
                    {
                        case CheckEnum.TSChecked:
                            {
                                expr = "true";
                                break;
                            }
                        case CheckEnum.TSGrayed:
                            {
                                expr = "false";
                                break;
                            }
                    }
                }
                if (expr.Length == 0)
                {
                    continue;
                }



                // check for mapped value (list filtering)
                IDictionary map = _flex.Cols[col].DataMap;
                // With a DataMap the typed text is compared case-insensitively with each display
                // value, and the first match is replaced by its key; e.g. map {1:"Tak"} turns
                // "tak" into "1". Text matching no value stays as typed.
                if (map != null)
                {
                    foreach (object key in map.Keys)
                    {
                        if (string.Compare(map[key].ToString(), expr, true) == 0)
                        {
                            expr = key.ToString();
                            break;
                        }
                    }
                }

                // build filter expression
                expr = BuildFilterExpression(col, expr);
                if (expr.Length == 0) continue;

                // add expression to filter
                if (sb.Length > 0) sb.Append(" And ");
                // Conditions are joined with " And ", and the column name is bracketed so names
                // with spaces work; e.g. "[Nazwa] like 'Kow*' And [Kwota]>= '100'".
                sb.AppendFormat("[{0}]{1}", _flex.Cols[col].Name, expr);
            }

            // done
            return sb.ToString();
        }

        /// <summary>
        /// Turns one cell's text into the operator-and-value part of a condition, or returns "" so
        /// the column is skipped.
        /// </summary>
        private string BuildFilterExpression(int col, string expr)
        {
            try
            {
                string ops = "<>=";

                // Text without a leading operator: bool columns get " = true"/" = false" unquoted,
                // string columns a prefix match, others an equality with a quoted literal; single
                // quotes are doubled, e.g. "O'Neil" gives " like 'O''Neil*'".
                if (ops.IndexOf(expr[0]) < 0)
                {
                    if (_flex.Cols[col].DataType == typeof(bool))
                    {
                        return string.Format(" = {0}", expr);
                    }
                    return _flex.Cols[col].DataType == typeof(string)
                        ? string.Format(" like '{0}*'", expr.Replace("'", "''"))
                        : string.Format(" = '{0}'", expr.Replace("'", "''"));
                }

                // Leading operator characters are kept and the rest becomes a quoted literal; e.g.
                // ">= 100" stops at the space: ">=" + " " + "'100'" gives ">= '100'".
                for (int i = 0; i < expr.Length; i++)
                {
                    if (ops.IndexOf(expr[i]) < 0)
                    {
                        string result = expr.Substring(0, i) + " ";
                        result += string.Format("'{0}'", expr.Substring(i).Trim().Replace("'", "''"));
                        return result;
                    }
                }

                // Reached when the text is made only of operator characters, e.g. "<>"; the empty
                // result makes DajWpisanyFiltr skip the column.
                System.Diagnostics.Debug.WriteLine("Can't build filter expression.");
            }
            catch { }
            return "";
        }

        private void PokazUkryjIkone()
        {
            if (pokazIkone)
            {
                // The icon goes into the filter row at column _kolumnaIkony; passing null removes
                // it.
                _flex.SetCellImage(_row, _kolumnaIkony, eDeklaracje.Common.Properties.Resources.Filtr);
            }
            else
            {
                _flex.SetCellImage(_row, _kolumnaIkony, null);
            }
        }

    }
}
