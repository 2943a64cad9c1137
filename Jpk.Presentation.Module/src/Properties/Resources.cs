using System.Drawing;

namespace Jpk.Presentation.Module.Properties
{
    /// <summary>
    /// The module's images, drawn in code.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap excelImage;

        /// <summary>
        /// 16x16 spreadsheet icon for the "Zapisz do Excela" buttons.
        /// </summary>
        internal static Bitmap excel
        {
            get
            {
                if (excelImage == null)
                {
                    excelImage = new Bitmap(16, 16);
                    using (Graphics g = Graphics.FromImage(excelImage))
                    using (var pen = new Pen(Color.White, 2))
                    {
                        g.FillRectangle(new SolidBrush(Color.FromArgb(33, 115, 70)), 1, 1, 14, 14);
                        g.DrawLine(pen, 4, 4, 11, 11);
                        g.DrawLine(pen, 11, 4, 4, 11);
                    }
                }
                return excelImage;
            }
        }
    }
}
