// Stand-in for ComponentOne C1FlexGrid (C1.Win.C1FlexGrid): named cell styles (CellStyle,
// CellStyleCollection, CellBorder), read from and written to C1's "Name{Key:Value;...}" style strings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    /// <summary>
    /// Keeps the grid's named styles: each CellStyle stores only the values set on it and reads the
    /// rest through BasedOn, then through fixed defaults, and every setter calls the owning grid's
    /// Invalidate. CellStyleCollection creates Normal, Fixed, Highlight, Frozen and EmptyArea for a
    /// grid. ParseString and BuildString read and write Name{Key:Value;...} text, and Parse skips
    /// any key or value it cannot read.
    /// </summary>
    public class CellBorder
    {
        public BorderDirEnum Direction { get; set; }
    }

    /// <summary>A named style; whatever is not set is taken from the style it is based on.</summary>
    public class CellStyle
    {
        private readonly CellStyleCollection owner;
        private Font font;
        private Color backColor = Color.Empty, foreColor = Color.Empty;
        private Margins margins;
        private ImageAlignEnum? imageAlign;

        internal CellStyle(CellStyleCollection owner, string name) { this.owner = owner; Name = name; }

        public string Name { get; }
        internal CellStyle BasedOn { get; set; }
        public CellBorder Border { get; } = new CellBorder();

        public Font Font
        {
            get { return font ?? BasedOn?.Font ?? owner.Grid?.Font ?? Control.DefaultFont; }
            set { font = value; owner.Grid?.Invalidate(); }
        }

        public Color BackColor
        {
            get { return !backColor.IsEmpty ? backColor : BasedOn?.BackColor ?? SystemColors.Window; }
            set { backColor = value; owner.Grid?.Invalidate(); }
        }

        public Color ForeColor
        {
            get { return !foreColor.IsEmpty ? foreColor : BasedOn?.ForeColor ?? SystemColors.WindowText; }
            set { foreColor = value; owner.Grid?.Invalidate(); }
        }

        public Margins Margins
        {
            get { return margins ?? BasedOn?.Margins ?? new Margins(1, 1, 1, 1); }
            set { margins = value; owner.Grid?.Invalidate(); }
        }

        public ImageAlignEnum ImageAlign
        {
            get { return imageAlign ?? BasedOn?.ImageAlign ?? ImageAlignEnum.LeftCenter; }
            set { imageAlign = value; owner.Grid?.Invalidate(); }
        }

        internal void Parse(string body)
        {
            foreach (string part in body.Split(';'))
            {
                int i = part.IndexOf(':');
                if (i < 0) continue;
                string key = part.Substring(0, i).Trim(), v = part.Substring(i + 1).Trim();
                string[] p = v.Split(',');
                try
                {
                    switch (key)
                    {
                        case "Font": font = new Font(p[0].Trim(), float.Parse(p[1].Trim().Replace("pt", ""), CultureInfo.InvariantCulture)); break;
                        case "BackColor": backColor = ParseColor(v); break;
                        case "ForeColor": foreColor = ParseColor(v); break;
                        case "Margins": margins = new Margins(int.Parse(p[0]), int.Parse(p[1]), int.Parse(p[2]), int.Parse(p[3])); break;
                        case "ImageAlign": imageAlign = (ImageAlignEnum)Enum.Parse(typeof(ImageAlignEnum), v); break;
                        case "Border": Border.Direction = (BorderDirEnum)Enum.Parse(typeof(BorderDirEnum), p[p.Length - 1].Trim()); break;
                    }
                }
                catch (Exception) { } // a value the stand-in cannot read leaves the setting unset
            }
        }

        internal string BuildString()
        {
            var sb = new StringBuilder();
            if (font != null) sb.AppendFormat(CultureInfo.InvariantCulture, "Font:{0}, {1}pt;", font.Name, font.SizeInPoints);
            if (!backColor.IsEmpty) sb.Append("BackColor:").Append(ColorText(backColor)).Append(';');
            if (!foreColor.IsEmpty) sb.Append("ForeColor:").Append(ColorText(foreColor)).Append(';');
            if (margins != null) sb.AppendFormat("Margins:{0}, {1}, {2}, {3};", margins.Left, margins.Right, margins.Top, margins.Bottom);
            if (imageAlign != null) sb.Append("ImageAlign:").Append(imageAlign).Append(';');
            return sb.ToString();
        }

        private static Color ParseColor(string v) { return v.StartsWith("#") ? ColorTranslator.FromHtml(v) : Color.FromName(v); }
        private static string ColorText(Color c) { return c.IsNamedColor ? c.Name : ColorTranslator.ToHtml(c); }
    }

    /// <summary>The grid's styles by name, in the order they were added.</summary>
    public class CellStyleCollection : IEnumerable
    {
        private readonly Dictionary<string, CellStyle> byName = new Dictionary<string, CellStyle>(StringComparer.OrdinalIgnoreCase);
        private readonly List<CellStyle> order = new List<CellStyle>();

        public CellStyleCollection(string definition) { ParseString(definition); }

        internal CellStyleCollection(C1FlexGrid grid)
        {
            Grid = grid;
            Add("Normal", null);
            Add("Fixed").BackColor = SystemColors.Control;
            CellStyle hi = Add("Highlight");
            hi.BackColor = SystemColors.Highlight;
            hi.ForeColor = SystemColors.HighlightText;
            Add("Frozen");
            Add("EmptyArea").BackColor = SystemColors.Control;
        }

        internal C1FlexGrid Grid { get; }
        public CellStyle this[string name] { get { CellStyle s; return byName.TryGetValue(name, out s) ? s : null; } }
        public CellStyle Normal { get { return this["Normal"]; } }
        public CellStyle Fixed { get { return this["Fixed"]; } }
        public CellStyle Highlight { get { return this["Highlight"]; } }
        public CellStyle Frozen { get { return this["Frozen"]; } }
        public CellStyle EmptyArea { get { return this["EmptyArea"]; } }

        public CellStyle Add(string name) { return Add(name, Normal); }

        /// <summary>Adds a style, or returns the one of that name, based on <paramref name="basedOn"/>.</summary>
        public CellStyle Add(string name, CellStyle basedOn)
        {
            CellStyle s = this[name];
            if (s == null)
            {
                s = new CellStyle(this, name);
                byName[name] = s;
                order.Add(s);
            }
            if (basedOn != s) s.BasedOn = basedOn;
            return s;
        }

        public string BuildString(bool includeEmpty)
        {
            var sb = new StringBuilder();
            foreach (CellStyle s in order)
            {
                string body = s.BuildString();
                if (includeEmpty || body.Length > 0) sb.Append(s.Name).Append('{').Append(body).Append("}\n");
            }
            return sb.ToString();
        }

        public void ParseString(string definition)
        {
            foreach (Match m in Regex.Matches(definition ?? "", @"(\w+)\s*\{([^}]*)\}"))
            {
                string name = m.Groups[1].Value;
                CellStyle s = this[name] ?? Add(name, name == "Normal" ? null : Normal);
                s.Parse(m.Groups[2].Value);
            }
            Grid?.Invalidate();
        }

        public IEnumerator GetEnumerator() { return order.GetEnumerator(); }
    }
}
