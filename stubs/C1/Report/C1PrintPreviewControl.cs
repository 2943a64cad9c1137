// Stand-in for ComponentOne C1PrintPreviewControl (C1.Win.C1Preview): a ToolStripContainer with the
// preview's named tool strips and buttons above an empty preview pane. It shows no pages.
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.C1Preview
{
    /// <summary>
    /// Builds a ToolStripContainer with five named tool strips of captioned buttons across the top
    /// and an empty C1PreviewPane filling the content panel. No button has a handler attached here,
    /// and the pane draws nothing from Document, unlike ComponentOne's control, which shows the
    /// document's pages.
    /// </summary>
    public class C1PrintPreviewControl : ToolStripContainer
    {
        public C1PrintPreviewControl()
        {
            PreviewPane = new C1PreviewPane { Dock = DockStyle.Fill };
            ContentPanel.Controls.Add(PreviewPane);
            TopToolStripPanel.Controls.AddRange(new Control[] { ToolBars.File, ToolBars.Navigation, ToolBars.Page, ToolBars.Text, ToolBars.Zoom });
        }

        public C1PreviewPane PreviewPane { get; }
        public ToolBars ToolBars { get; } = new ToolBars();
        /// <summary>Kept for the caller; nothing is drawn from it.</summary>
        public object Document { get; set; }
    }

    public class C1PreviewPane : Panel, ISupportInitialize
    {
        public ExportOptions ExportOptions { get; } = new ExportOptions();
        public bool IntegrateExternalTools { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class ExportOptions
    {
        public ExporterOptions[] Content { get; set; } = new ExporterOptions[0];
    }

    public class ExporterOptions { }

    public class ToolBars
    {
        public FileToolBar File { get; } = new FileToolBar();
        public NavigationToolBar Navigation { get; } = new NavigationToolBar();
        public PageToolBar Page { get; } = new PageToolBar();
        public TextToolBar Text { get; } = new TextToolBar();
        public ZoomToolBar Zoom { get; } = new ZoomToolBar();

        internal static T Add<T>(ToolStrip strip, T item) where T : ToolStripItem
        {
            strip.Items.Add(item);
            return item;
        }
    }

    public class FileToolBar : ToolStrip
    {
        public FileToolBar()
        {
            Name = "fileStrip";
            Open = ToolBars.Add(this, new ToolStripButton("Otwórz"));
            Save = ToolBars.Add(this, new ToolStripButton("Zapisz"));
            Print = ToolBars.Add(this, new ToolStripButton("Drukuj"));
            PageSetup = ToolBars.Add(this, new ToolStripButton("Ustawienia strony"));
            Reflow = ToolBars.Add(this, new ToolStripButton("Odśwież"));
        }

        public ToolStripButton Open { get; }
        public ToolStripButton PageSetup { get; }
        public ToolStripButton Print { get; }
        public ToolStripButton Reflow { get; }
        public ToolStripButton Save { get; }
    }

    public class NavigationToolBar : ToolStrip
    {
        public NavigationToolBar()
        {
            Name = "navigationStrip";
            GoFirst = ToolBars.Add(this, new ToolStripButton("|<"));
            GoPrev = ToolBars.Add(this, new ToolStripButton("<"));
            GoNext = ToolBars.Add(this, new ToolStripButton(">"));
            GoLast = ToolBars.Add(this, new ToolStripButton(">|"));
            HistoryPrev = ToolBars.Add(this, new ToolStripButton("<<"));
            HistoryNext = ToolBars.Add(this, new ToolStripButton(">>"));
        }

        public ToolStripButton GoFirst { get; }
        public ToolStripButton GoLast { get; }
        public ToolStripButton GoNext { get; }
        public ToolStripButton GoPrev { get; }
        public ToolStripButton HistoryNext { get; }
        public ToolStripButton HistoryPrev { get; }
    }

    public class PageToolBar : ToolStrip
    {
        public PageToolBar()
        {
            Name = "pageStrip";
            Single = ToolBars.Add(this, new ToolStripButton("1"));
            Continuous = ToolBars.Add(this, new ToolStripButton("1+"));
            Facing = ToolBars.Add(this, new ToolStripButton("2"));
            FacingContinuous = ToolBars.Add(this, new ToolStripButton("2+"));
        }

        public ToolStripButton Continuous { get; }
        public ToolStripButton Facing { get; }
        public ToolStripButton FacingContinuous { get; }
        public ToolStripButton Single { get; }
    }

    public class TextToolBar : ToolStrip
    {
        public TextToolBar()
        {
            Name = "textStrip";
            Hand = ToolBars.Add(this, new ToolStripButton("Przesuń"));
            SelectText = ToolBars.Add(this, new ToolStripButton("Zaznacz"));
            Find = ToolBars.Add(this, new ToolStripButton("Szukaj"));
        }

        public ToolStripButton Find { get; }
        public ToolStripButton Hand { get; }
        public ToolStripButton SelectText { get; }
    }

    public class ZoomToolBar : ToolStrip
    {
        public ZoomToolBar()
        {
            Name = "zoomStrip";
            ZoomOut = ToolBars.Add(this, new ToolStripButton("-"));
            ZoomIn = ToolBars.Add(this, new ToolStripButton("+"));
            ZoomTool = ToolBars.Add(this, new ToolStripDropDownButton("Lupa"));
            ZoomInTool = new ToolStripMenuItem("Powiększ");
            ZoomOutTool = new ToolStripMenuItem("Pomniejsz");
        }

        public ToolStripButton ZoomIn { get; }
        public ToolStripButton ZoomOut { get; }
        public ToolStripDropDownButton ZoomTool { get; }
        public ToolStripMenuItem ZoomInTool { get; }
        public ToolStripMenuItem ZoomOutTool { get; }
    }
}
