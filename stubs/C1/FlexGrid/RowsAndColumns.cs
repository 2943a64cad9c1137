// Stand-in for ComponentOne C1FlexGrid (C1.Win.C1FlexGrid): the grid's columns and rows
// (Column, ColumnCollection, Row, RowCollection). Fixed rows and columns come first; a data row
// stands for one item of the bound list, a subtotal (node) row for a group of data rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    /// <summary>
    /// Holds the grid's columns and rows in lists owned by C1FlexGrid. A column's values come
    /// through Property and a row's through DataItem or, for unbound cells, its Cells dictionary.
    /// Index is the object's position in the owning list, a Width or Height below zero means the
    /// collection's DefaultSize, and changing a shown property calls the grid's Invalidate.
    /// </summary>
    public class Column
    {
        private readonly C1FlexGrid grid;
        private string caption;
        private Type dataType;
        private int width = -1;
        private bool visible = true;

        internal Column(C1FlexGrid grid) { this.grid = grid; }

        /// <summary>The bound list's property shown in this column (found by Name), or null.</summary>
        internal PropertyDescriptor Property { get; set; }

        public string Name { get; set; }
        public int Index { get { return grid.Cols.List.IndexOf(this); } }
        public string Caption { get { return caption ?? Name ?? ""; } set { caption = value; grid.Invalidate(); } }
        public int Width { get { return width; } set { width = value; grid.Invalidate(); } }
        internal int WidthDisplay { get { return width >= 0 ? width : grid.Cols.DefaultSize; } }
        public bool Visible { get { return visible; } set { visible = value; grid.Invalidate(); } }
        public bool AllowEditing { get; set; } = true;
        public IDictionary DataMap { get; set; }
        public CellStyle Style { get; set; }
        public Control Editor { get; set; }
        public SortFlags Sort { get; set; }

        public Type DataType
        {
            get
            {
                Type t = dataType ?? Property?.PropertyType;
                return t == null ? null : Nullable.GetUnderlyingType(t) ?? t;
            }
            set { dataType = value; }
        }
    }

    public class ColumnCollection : IEnumerable
    {
        private readonly C1FlexGrid grid;
        private int fixedCount;

        internal ColumnCollection(C1FlexGrid grid) { this.grid = grid; }

        internal List<Column> List { get; } = new List<Column>();
        public int Count { get { return List.Count; } }
        public int DefaultSize { get; set; } = 75;
        public Column this[int index] { get { return List[index]; } }
        public Column this[string name] { get { return List.Find(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)); } }

        public int Fixed
        {
            get { return fixedCount; }
            set
            {
                while (List.Count < value) List.Add(new Column(grid));
                fixedCount = value;
                grid.Invalidate();
            }
        }

        public bool Contains(string name) { return this[name] != null; }

        public Column Add()
        {
            var c = new Column(grid);
            List.Add(c);
            grid.Invalidate();
            return c;
        }

        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
    }

    /// <summary>What a row holds for one cell besides a bound value.</summary>
    internal class Cell
    {
        public object Value;
        public CheckEnum Check;
        public CellStyle Style;
        public Image Image;
    }

    public class Row
    {
        private readonly C1FlexGrid grid;
        private int height = -1;
        private bool visible = true;
        private CellStyle style;

        internal Row(C1FlexGrid grid, object item, int nodeLevel)
        {
            this.grid = grid;
            DataItem = item;
            NodeLevel = nodeLevel;
        }

        /// <summary>The bound list item (null for fixed and subtotal rows).</summary>
        internal object DataItem { get; }
        internal int NodeLevel { get; }
        internal Dictionary<int, Cell> Cells { get; } = new Dictionary<int, Cell>();

        public int Index { get { return grid.Rows.List.IndexOf(this); } }
        public object this[int col] { get { return grid[Index, col]; } set { grid[Index, col] = value; } }
        public int Height { get { return height; } set { height = value; grid.Invalidate(); } }
        internal int HeightDisplay { get { return height >= 0 ? height : grid.Rows.DefaultSize; } }
        public bool Visible { get { return visible; } set { visible = value; grid.Invalidate(); } }
        public CellStyle Style { get { return style; } set { style = value; grid.Invalidate(); } }
        /// <summary>Always false: the stand-in has no new-row template.</summary>
        public bool IsNew { get { return false; } }

        internal Cell GetCell(int col, bool create)
        {
            Cell c;
            if (!Cells.TryGetValue(col, out c) && create) Cells[col] = c = new Cell();
            return c;
        }
    }

    public class RowCollection : IEnumerable
    {
        private readonly C1FlexGrid grid;
        private int fixedCount;

        internal RowCollection(C1FlexGrid grid, List<Row> rows, int fixedCount)
        {
            this.grid = grid;
            List = rows;
            this.fixedCount = fixedCount;
        }

        internal List<Row> List { get; }
        public int Count { get { return List.Count; } }
        public int DefaultSize { get; set; } = 17;
        public Row this[int index] { get { return List[index]; } }
        public RowCollection Selected { get { return grid.SelectedRows(); } }

        /// <summary>
        /// Raising it makes the first unbound row fixed, or adds an empty fixed row above the
        /// data; lowering it drops fixed rows.
        /// </summary>
        public int Fixed
        {
            get { return fixedCount; }
            set
            {
                for (; fixedCount < value; fixedCount++)
                {
                    if (fixedCount >= List.Count || List[fixedCount].DataItem != null || List[fixedCount].NodeLevel >= 0)
                        List.Insert(fixedCount, new Row(grid, null, -1));
                }
                for (; fixedCount > value; fixedCount--) List.RemoveAt(fixedCount - 1);
                grid.Invalidate();
            }
        }

        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
    }
}
