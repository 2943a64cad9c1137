// Stand-in for ComponentOne C1FlexGrid (C1.Win.C1FlexGrid): the enums, event arguments, delegates
// and hit-test result that the Infra grid code uses.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    /// <summary>
    /// Declares the enums, event arguments, delegates, hit-test result and CellRange that the grid
    /// stubs pass around; apart from their constructors they only carry values.
    /// </summary>
    public enum AllowFreezingEnum { None, Columns, Rows, Both }
    public enum AutoSearchEnum { None, FromTop, FromCursor }
    [Flags] public enum EditFlags { None = 0, AutoSearch = 1 }
    public enum FocusRectEnum { None, Light, Heavy, Solid }
    public enum KeyActionEnum { None, MoveDown, MoveAcross, MoveAcrossOut }
    /// <summary>
    /// This stub has only four selection modes, while C1FlexGrid's SelectionModeEnum also has modes
    /// such as ListBox and RowRange.
    /// </summary>
    public enum SelectionModeEnum { Default, Cell, CellRange, Row }
    public enum ShowThemedHeadersEnum { None = 0 }
    public enum HitTestTypeEnum { None, Cell, Checkbox }
    public enum SortFlags { None = 0, Ascending = 1, Descending = 2 }
    [Flags] public enum FileFlags { None = 0, IncludeFixedCells = 1, VisibleOnly = 2 }
    public enum AggregateEnum { None, Clear, Sum, Count, Average, Max, Min }
    public enum CheckEnum { None, Checked, Unchecked, TSChecked, TSUnchecked, TSGrayed }
    public enum BorderDirEnum { Both, Horizontal, Vertical }
    public enum ImageAlignEnum { LeftCenter, CenterCenter, RightCenter }

    /// <summary>A block of cells from (r1, c1) to (r2, c2).</summary>
    public struct CellRange
    {
        public int r1, c1, r2, c2;
        public CellRange(int r1, int c1, int r2, int c2) { this.r1 = r1; this.c1 = c1; this.r2 = r2; this.c2 = c2; }
    }

    public class RowColEventArgs : EventArgs
    {
        public RowColEventArgs(int row, int col) { Row = row; Col = col; }
        public int Row { get; }
        public int Col { get; }
        public bool Cancel { get; set; }
    }

    public class RangeEventArgs : EventArgs
    {
        public RangeEventArgs(CellRange oldRange, CellRange newRange) { OldRange = oldRange; NewRange = newRange; }
        public CellRange OldRange { get; }
        public CellRange NewRange { get; }
    }

    public class SortColEventArgs : EventArgs
    {
        public SortColEventArgs(int col, SortFlags order) { Col = col; Order = order; }
        public int Col { get; }
        public SortFlags Order { get; }
    }

    public class KeyEditEventArgs : KeyEventArgs
    {
        public KeyEditEventArgs(int row, int col, Keys keyData) : base(keyData) { Row = row; Col = col; }
        public int Row { get; }
        public int Col { get; }
    }

    public class BeforeMouseDownEventArgs : EventArgs
    {
        public BeforeMouseDownEventArgs(MouseButtons button, int x, int y) { Button = button; X = x; Y = y; }
        public MouseButtons Button { get; }
        public int X { get; }
        public int Y { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>Passed to OnOwnerDrawCell before a cell is painted; Text may be changed.</summary>
    public class OwnerDrawCellEventArgs : EventArgs
    {
        public OwnerDrawCellEventArgs(Graphics graphics, int row, int col, Rectangle bounds, string text)
        { Graphics = graphics; Row = row; Col = col; Bounds = bounds; Text = text; }
        public Graphics Graphics { get; }
        public int Row { get; }
        public int Col { get; }
        public Rectangle Bounds { get; }
        public string Text { get; set; }
    }

    public class HitTestInfo
    {
        public HitTestInfo(int row, int column, HitTestTypeEnum type) { Row = row; Column = column; Type = type; }
        public int Row { get; }
        public int Column { get; }
        public HitTestTypeEnum Type { get; }
    }

    public delegate void RowColEventHandler(object sender, RowColEventArgs e);
    public delegate void RangeEventHandler(object sender, RangeEventArgs e);
    public delegate void SortColEventHandler(object sender, SortColEventArgs e);
    public delegate void KeyEditEventHandler(object sender, KeyEditEventArgs e);
    public delegate void BeforeMouseDownEventHandler(object sender, BeforeMouseDownEventArgs e);
}

namespace C1.Win.C1FlexGrid.Util.BaseControls
{
    public enum BorderStyleEnum { None, Flat, Fixed3D, Light3D }
}
