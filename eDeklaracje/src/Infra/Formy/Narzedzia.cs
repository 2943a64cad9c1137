namespace Infra.Formy
{
    /// <summary>
    /// Klasa ze wzystkimi narzędziami i funkcjami specjalnymi.
    /// </summary>
    public static class Narzedzia
    {
        /// <summary>
        /// Message number for WM_SETREDRAW: wParam false stops the window from repainting, and true
        /// allows repainting again.
        /// </summary>
        private const int WM_SETREDRAW = 11;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int SendMessage(System.IntPtr hWnd, int wMsg, bool wParam, int lParam);

        /// <summary>
        /// Metoda zamyka możliwość rysowania obiektu i wszystkich jego podobiektów. Należy włączyc rysowanie pamietając by wywołać
        /// metodę ResumeDrawing
        /// </summary>
        public static void SuspendDrawing(System.Windows.Forms.Control parent)
        {
            // Debug builds stop here when a top-level form is passed. Suspend an intermediate
            // panel instead. Reading Handle below creates the window handle if it does not exist
            // yet.
            System.Diagnostics.Debug.Assert(!(parent is System.Windows.Forms.Form) || parent.FindForm() != parent, $"Nigdy nie używaj tej metody do zablokowania całej formy. Dodaj panel pośredni i ten panel schowaj");
            // Every call must be paired with ResumeDrawing. Until then the control and its
            // children are not repainted.
            SendMessage(parent.Handle, WM_SETREDRAW, false, 0);
        }

        /// <summary>
        /// Umożliwia rysowanie obiektu
        /// </summary>
        public static void ResumeDrawing(System.Windows.Forms.Control parent)
        {
            System.Diagnostics.Debug.Assert(!(parent is System.Windows.Forms.Form) || parent.FindForm() != parent, $"Nigdy nie używaj tej metody do zablokowania całej formy. Dodaj panel pośredni i ten panel schowaj");
            SendMessage(parent.Handle, WM_SETREDRAW, true, 0);
            // Re-enabling redraw does not repaint what changed while it was off, so an explicit
            // Refresh is needed.
            parent.Refresh();
        }

        /// <summary>
        /// W WinForms z jakis powodow tool strip bywaja nieposortowane. Ta metoda porzadkuje je uwzgledniajac TabIndex.
        /// </summary>
        public static void PoprawUlozenieToolStrip(System.Windows.Forms.ToolStripPanel toolPanel)
        {
            // WinForms z jakis powodow czasem rozrzucaja ToolStrip na siebie A czasem zostawiaja w kolejnosci takiej jak dodane.
            // To polecenie je porzadkuje i uwzglednia TabIndex przy porzadkowaniu
            System.Collections.Generic.List<System.Windows.Forms.ToolStrip> toolStrips = new System.Collections.Generic.List<System.Windows.Forms.ToolStrip>();

            // The panel must contain only ToolStrip controls. Any other child makes this cast
            // throw InvalidCastException.
            foreach (System.Windows.Forms.ToolStrip item in toolPanel.Controls)
            {
                toolStrips.Add(item);
            }

            // List.Sort is not stable, so strips with equal TabIndex may end up in either order.
            toolStrips.Sort((s1, s2) => s1.TabIndex.CompareTo(s2.TabIndex));

            // First pass: stack the strips vertically in sorted order, each starting at the bottom
            // of the previous one.
            int Y = 0;
            foreach (System.Windows.Forms.ToolStrip ts in toolStrips)
            {
                ts.Location = new System.Drawing.Point(0, Y);
                Y = ts.Location.Y + ts.Height;
            }

            int X = 0;

            foreach (System.Windows.Forms.ToolStrip ts in toolStrips)
            {
                // Second pass: line the strips up on row 0, left to right. For example, widths 120
                // and 80 give X = 0 and then X = 120.
                ts.Location = new System.Drawing.Point(X, 0);
                // Ustawiam druga pozycje na raz by ewentualnie nie byc poza obszarem Control i by
                // ToolStrip sam sie sobie dopasowal do wszystkiego
                if (X == 0)
                {
                    // If the panel moved the first strip off X = 0, X is raised one pixel at a
                    // time until the strip keeps the requested position. It gives up once X
                    // reaches 100.
                    if (ts.Location.X != 0)
                    {
                        while (ts.Location.X != X && X < 100)
                        {
                            X=X+1;
                            ts.Location = new System.Drawing.Point(X, 0);
                        }
                    }
                }
                // The next X comes from where the strip actually ended up, not from the requested
                // position.
                X = ts.Location.X + ts.Width;
            }
        }

        /// <summary>
        /// Dla przesłanej kolekcji nadaje preferowaną szerokość. Używane do gridów grupujących 
        /// </summary>
        public static void UstawPreferowanaSzerokoscToolStripItems(System.Windows.Forms.ToolStripItemCollection items, int szerokosc)
        {
            foreach (System.Windows.Forms.ToolStripItem item in items)
            {
                System.Drawing.Size rozmiar = item.Size;
                // Only items narrower than szerokosc are widened. Wider items and all heights stay
                // unchanged.
                if (rozmiar.Width < szerokosc)
                {
                    item.AutoSize = false; // Bez tego się nic nie stanie
                    item.Size = new System.Drawing.Size(szerokosc, rozmiar.Height);
                }
            }
        }

        /// <summary>
        /// Umożliwia sprawdzanie czy metoda działa w trybie designera czy działa.
        /// </summary>
        public static bool DesignMode
        {
            // Computed once per process and cached. Only a process named "devenv" counts as design
            // mode, so any other designer host reads as runtime.
            get { return designModePrzezProcesLazy.Value; }
        }

        /// <summary>
        /// Używane do ewentualnego, ręcznego (nie WinForms) skalowania okna. Metoda ma ogólny parametr dla wspolczynnika zmiany
        /// ale by zachowac czytelność funkcja zakłada ze Width = Height w takim przypadku nalezy uzyc (Width+Height)/2
        /// </summary>
        public static System.Drawing.Font DajCzcionkeWgWsp(System.Drawing.SizeF factor, System.Drawing.Font czcionka)
        {
            // Both factors are averaged. Factor (1.25, 1.5) gives 1.375, so a 10 pt font becomes
            // 13.75 pt. The result is rounded to 2 decimals, with midpoints rounded away from
            // zero.
            float fsFactor = (factor.Width + factor.Height) / 2;
            float nowyRozmiarCzcionki = (float)System.Math.Round(czcionka.Size * fsFactor, 2, System.MidpointRounding.AwayFromZero);
            // A new Font is created and belongs to the caller. The source font is not touched.
            return new System.Drawing.Font(czcionka.FontFamily, nowyRozmiarCzcionki, czcionka.Style);
        }

        /// <summary>
        /// Używane do ewentualnego, ręcznego (nie WinForms) skalowania okna
        /// </summary>
        public static void ZmienCzcionkeWgWsp(System.Drawing.SizeF factor, System.Windows.Forms.Control c)
        {
            c.Font = DajCzcionkeWgWsp(factor, c.Font);
        }

        private static readonly System.Lazy<bool> designModePrzezProcesLazy = new System.Lazy<bool>(() => System.Diagnostics.Process.GetCurrentProcess().ProcessName == "devenv");
    }
}
