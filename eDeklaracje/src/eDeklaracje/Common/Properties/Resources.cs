namespace eDeklaracje.Common.Properties
{
    /// <summary>
    /// Obrazki zasobów używane przez kontrolki Infra. Oryginalnej grafiki nie ma w repozytorium,
    /// więc w jej miejscu są puste (przezroczyste) obrazki zastępcze.
    /// </summary>
    internal static class Resources
    {
        private static System.Drawing.Bitmap filtr;

        /// <summary>
        /// Ikona w wierszu filtrów siatki (FilterRow): pusty obrazek 16 x 16.
        /// </summary>
        internal static System.Drawing.Bitmap Filtr
        {
            get { return filtr ?? (filtr = new System.Drawing.Bitmap(16, 16)); }
        }
    }
}
