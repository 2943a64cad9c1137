// Stand-in for Adobe's AxAcroPDF ActiveX control (AxInterop.AcroPDFLib, shipped with Adobe Reader,
// not to be had here): a plain control with the members the program calls. It shows the loaded
// PDF's file name and the text of its uncompressed page contents; a PDF viewer is not rebuilt, so
// nothing can be filled in or edited in it, and no Acrobat process holds the form's data.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AxAcroPDFLib
{
    public class AxAcroPDF : Control
    {
        /// <summary>
        /// Glyph names of the letters a PDF's /Differences may give codes to (Polish ones here).
        /// </summary>
        private static readonly Dictionary<string, char> glyphs = new Dictionary<string, char>
        {
            { "Aogonek", 'Ą' }, { "aogonek", 'ą' }, { "Cacute", 'Ć' }, { "cacute", 'ć' }, { "Eogonek", 'Ę' }, { "eogonek", 'ę' },
            { "Lslash", 'Ł' }, { "lslash", 'ł' }, { "Nacute", 'Ń' }, { "nacute", 'ń' }, { "Oacute", 'Ó' }, { "oacute", 'ó' },
            { "Sacute", 'Ś' }, { "sacute", 'ś' }, { "Zacute", 'Ź' }, { "zacute", 'ź' }, { "Zdotaccent", 'Ż' }, { "zdotaccent", 'ż' },
        };

        private readonly TextBox text = new TextBox
        {
            Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false,
            BackColor = Color.White, Font = new Font(FontFamily.GenericMonospace, 9), Text = "(brak dokumentu PDF)"
        };

        public AxAcroPDF()
        {
            Controls.Add(text);
        }

        /// <summary>
        /// The text fills the control (Mono keeps a docked text box at one line's height here).
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            text.SetBounds(0, 0, ClientSize.Width, ClientSize.Height);
        }

        /// <summary>
        /// Shows the file; false when it cannot be read.
        /// </summary>
        public bool LoadFile(string fileName)
        {
            try
            {
                string pdf = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(fileName));
                var lines = new List<string> { "Plik PDF: " + Path.GetFileName(fileName), "(podgląd zastępczy: tekst dokumentu, bez przeglądarki PDF)", "" };
                lines.AddRange(ReadText(pdf));
                text.Text = string.Join(Environment.NewLine, lines);
                return true;
            }
            catch (Exception ex)
            {
                text.Text = "Nie można otworzyć pliku PDF " + fileName + ": " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The literal strings shown by the text operators of every uncompressed content stream, a
        /// line per string; character codes follow the font's /Differences where it has them.
        /// </summary>
        private static IEnumerable<string> ReadText(string pdf)
        {
            var codes = new Dictionary<int, char>();
            Match differences = Regex.Match(pdf, @"/Differences\s*\[([^\]]*)\]");
            int code = 0;
            foreach (Match item in Regex.Matches(differences.Groups[1].Value, @"(\d+)|/(\w+)"))
            {
                char letter;
                if (item.Groups[1].Success)
                    code = int.Parse(item.Groups[1].Value);
                else if (glyphs.TryGetValue(item.Groups[2].Value, out letter))
                    codes[code++] = letter;
                else
                    code++;
            }
            foreach (Match stream in Regex.Matches(pdf, @"<<(?:(?!>>).)*>>\s*stream\r?\n(.*?)endstream", RegexOptions.Singleline))
            {
                if (stream.Value.Contains("/Filter"))
                    continue;
                foreach (Match block in Regex.Matches(stream.Groups[1].Value, @"BT(.*?)ET", RegexOptions.Singleline))
                    foreach (Match literal in Regex.Matches(block.Groups[1].Value, @"\(((?:\\.|[^\\)])*)\)"))
                        yield return new string(Regex.Replace(literal.Groups[1].Value, @"\\(.)", "$1").Select(c => codes.ContainsKey(c) ? codes[c] : c).ToArray());
            }
        }
    }
}
