/*
 * Shows a C1Report in a maximized print-preview window and takes over the preview toolbar's save
 * button so that it writes the report as a PDF through its own file dialog. The constructor builds
 * the controls first, then uses reflection to reach into the private click-event list of the
 * button named btnFileSave and puts btnZapisz_Click in place of its first registered handler. The
 * report comes in through Raport, C1ReportRaport or the obsolete Document property. It is loaded
 * into the preview when the form is shown, and the save handler renders that same Raport field.
 */
using C1.Win.C1Report;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infra.Formy
{
  /// <summary>
  /// Formatka podlgadu wydruku
  /// </summary>
  public class C1PrintPreviewForm : System.Windows.Forms.Form
  {
    private C1.Win.C1Preview.C1PrintPreviewControl ppv;
    private System.Windows.Forms.SaveFileDialog dlgZapisz;
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Shared by the Shown handler, which loads it into the preview, and by the save handler, which
    /// renders it to PDF.
    /// </summary>
    private C1Report raport = null;

    public C1PrintPreviewForm()
    {
      InitializeComponent();
      this.Text = "Podgląd wydruku";
      // Must follow InitializeComponent, because the lookup below finds the save button by the
      // Name it is given there.
      ZmienZachowaniePrzyciskuZapisz();
    }

    private void ZmienZachowaniePrzyciskuZapisz()
    {
      // Standardowy zapis formatuje liczby wedle systemowych ustawien.
      // C1 obsługuje dobrze cały raport jeśli mu się ustawi culture info, ale ppv nie ma takiej mozliwosci.
      // Najprosciej jest za sposobem z reflectionem odpiac eventa stad to okno - blee - podmiana w biegu czegos co jest prywatne to zawsze hack
      try
      {
        // If any piece is missing here (no row, no strip or button with that name, or a reflected
        // member not found), an exception follows and the empty catch swallows it, so the
        // preview's own save behaviour stays in place.
        var fileStrip = (System.Windows.Forms.ToolStrip)ppv.TopToolStripPanel.Rows[0].Controls.Cast<System.Windows.Forms.Control>().FirstOrDefault(c => c.Name == "fileStrip");

        var btnFileSave = fileStrip.Items.Cast<System.Windows.Forms.ToolStripItem>().FirstOrDefault(i => i.Name == "btnFileSave");

        Type tsiType = typeof(System.Windows.Forms.ToolStripItem);
        System.Reflection.PropertyInfo eventsProp = tsiType.GetProperty("Events", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        Type clType = typeof(System.ComponentModel.EventHandlerList);
        System.Reflection.MethodInfo findMethod = clType.GetMethod("Find", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        System.Reflection.FieldInfo eventClickField = tsiType.GetField("EventClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

        // The key is a static field, so it is read with a null target and then used to look up the
        // click entry in the button's handler list.
        object eventClickKey = eventClickField.GetValue(null);

        System.ComponentModel.EventHandlerList list = (System.ComponentModel.EventHandlerList)eventsProp.GetValue(btnFileSave, null);

        // Find yields null when no click handler is registered, and in that case nothing is
        // replaced.
        object eventHandler = findMethod.Invoke(list, new object[] { eventClickKey });

        if (eventHandler != null)
        {
          Type eventHandlerType = eventHandler.GetType();

          System.Reflection.FieldInfo delegateField = eventHandlerType.GetField("handler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

          Delegate del = (Delegate)delegateField.GetValue(eventHandler);

          // Drops whichever handler was subscribed first; the next line puts btnZapisz_Click ahead
          // of any handlers that remain and writes the result back into the list entry.
          del = Delegate.Remove(del, del.GetInvocationList().First());

          delegateField.SetValue(eventHandler, Delegate.Combine(new EventHandler(this.btnZapisz_Click), del));
        }
      }
      catch
      {
        // Jak sie nie udalo zmienic zachowania zapisu to trudno - przy nastepnej aktulizacji w sumie zeruje sie
        // ustawienia danej wersji frameworka a standardowe ma byc dobre prawdopodobnie (jak sie zainstalowal update to tez moze nie byc zle)
      }
    }

    private void btnZapisz_Click(object sender, System.EventArgs e)
    {
      DialogResult r = dlgZapisz.ShowDialog();
      if (r == DialogResult.OK)
      {
        // Renders the whole Raport as PDF to the chosen path, whichever filter was picked in the
        // dialog.
        this.Raport.RenderToFile(dlgZapisz.FileName, FileFormatEnum.PDF);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.ppv = new C1.Win.C1Preview.C1PrintPreviewControl();
      this.dlgZapisz = new System.Windows.Forms.SaveFileDialog();
      ((System.ComponentModel.ISupportInitialize)(this.ppv.PreviewPane)).BeginInit();
      this.ppv.SuspendLayout();
      this.SuspendLayout();
      // 
      // ppv
      // 
      this.ppv.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ppv.Location = new System.Drawing.Point(0, 0);
      this.ppv.Name = "ppv";
      this.ppv.PreviewPane.ExportOptions.Content = new C1.Win.C1Preview.ExporterOptions[0];
      this.ppv.PreviewPane.IntegrateExternalTools = true;
      this.ppv.PreviewPane.TabIndex = 0;
      this.ppv.Size = new System.Drawing.Size(789, 474);
      this.ppv.TabIndex = 0;
      this.ppv.Text = "Podgląd wydruku";
      // 
      // ppv.ToolBars.File.Open
      // 
      this.ppv.ToolBars.File.Open.Name = "btnFileOpen";
      this.ppv.ToolBars.File.Open.Size = new System.Drawing.Size(16, 22);
      // 
      // ppv.ToolBars.File.PageSetup
      // 
      this.ppv.ToolBars.File.PageSetup.Name = "btnPageSetup";
      this.ppv.ToolBars.File.PageSetup.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.File.Print
      // 
      this.ppv.ToolBars.File.Print.Name = "btnPrint";
      this.ppv.ToolBars.File.Print.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.File.Reflow
      // 
      this.ppv.ToolBars.File.Reflow.Name = "btnReflow";
      this.ppv.ToolBars.File.Reflow.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.File.Save
      // 
      this.ppv.ToolBars.File.Save.Name = "btnFileSave";
      this.ppv.ToolBars.File.Save.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Navigation.GoFirst
      // 
      this.ppv.ToolBars.Navigation.GoFirst.Name = "btnGoFirst";
      this.ppv.ToolBars.Navigation.GoFirst.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Navigation.GoLast
      // 
      this.ppv.ToolBars.Navigation.GoLast.Name = "btnGoLast";
      this.ppv.ToolBars.Navigation.GoLast.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Navigation.GoNext
      // 
      this.ppv.ToolBars.Navigation.GoNext.Name = "btnGoNext";
      this.ppv.ToolBars.Navigation.GoNext.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Navigation.GoPrev
      // 
      this.ppv.ToolBars.Navigation.GoPrev.Name = "btnGoPrev";
      this.ppv.ToolBars.Navigation.GoPrev.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Navigation.HistoryNext
      // 
      this.ppv.ToolBars.Navigation.HistoryNext.Name = "btnHistoryNext";
      this.ppv.ToolBars.Navigation.HistoryNext.Size = new System.Drawing.Size(16, 22);
      // 
      // ppv.ToolBars.Navigation.HistoryPrev
      // 
      this.ppv.ToolBars.Navigation.HistoryPrev.Name = "btnHistoryPrev";
      this.ppv.ToolBars.Navigation.HistoryPrev.Size = new System.Drawing.Size(16, 22);
      // 
      // ppv.ToolBars.Page.Continuous
      // 
      this.ppv.ToolBars.Page.Continuous.Name = "btnPageContinuous";
      this.ppv.ToolBars.Page.Continuous.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Page.Facing
      // 
      this.ppv.ToolBars.Page.Facing.Name = "btnPageFacing";
      this.ppv.ToolBars.Page.Facing.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Page.FacingContinuous
      // 
      this.ppv.ToolBars.Page.FacingContinuous.Name = "btnPageFacingContinuous";
      this.ppv.ToolBars.Page.FacingContinuous.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Page.Single
      // 
      this.ppv.ToolBars.Page.Single.Name = "btnPageSingle";
      this.ppv.ToolBars.Page.Single.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Text.Find
      // 
      this.ppv.ToolBars.Text.Find.Name = "btnFind";
      this.ppv.ToolBars.Text.Find.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Text.Hand
      // 
      this.ppv.ToolBars.Text.Hand.Name = "btnHandTool";
      this.ppv.ToolBars.Text.Hand.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Text.SelectText
      // 
      this.ppv.ToolBars.Text.SelectText.Name = "btnSelectTextTool";
      this.ppv.ToolBars.Text.SelectText.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Zoom.ZoomIn
      // 
      this.ppv.ToolBars.Zoom.ZoomIn.Name = "btnZoomIn";
      this.ppv.ToolBars.Zoom.ZoomIn.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Zoom.ZoomInTool
      // 
      this.ppv.ToolBars.Zoom.ZoomInTool.Name = "itemZoomInTool";
      this.ppv.ToolBars.Zoom.ZoomInTool.Size = new System.Drawing.Size(67, 22);
      // 
      // ppv.ToolBars.Zoom.ZoomOut
      // 
      this.ppv.ToolBars.Zoom.ZoomOut.Name = "btnZoomOut";
      this.ppv.ToolBars.Zoom.ZoomOut.Size = new System.Drawing.Size(23, 22);
      // 
      // ppv.ToolBars.Zoom.ZoomOutTool
      // 
      this.ppv.ToolBars.Zoom.ZoomOutTool.Name = "itemZoomOutTool";
      this.ppv.ToolBars.Zoom.ZoomOutTool.Size = new System.Drawing.Size(67, 22);
      // 
      // ppv.ToolBars.Zoom.ZoomTool
      // 
      this.ppv.ToolBars.Zoom.ZoomTool.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ppv.ToolBars.Zoom.ZoomInTool,
            this.ppv.ToolBars.Zoom.ZoomOutTool});
      this.ppv.ToolBars.Zoom.ZoomTool.Name = "btnZoomTool";
      this.ppv.ToolBars.Zoom.ZoomTool.Size = new System.Drawing.Size(16, 22);
      // 
      // dlgZapisz
      // 
      this.dlgZapisz.DefaultExt = "pdf";
      this.dlgZapisz.Filter = "Pliki pdf|*.pdf|Wszystkie pliki|*.*";
      this.dlgZapisz.Title = "Zapisz wydruk do pliku";
      // 
      // C1PrintPreviewForm
      // 
      this.ClientSize = new System.Drawing.Size(789, 474);
      this.Controls.Add(this.ppv);
      this.Name = "C1PrintPreviewForm";
      this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
      this.Shown += new System.EventHandler(this.C1PrintPreviewForm_Shown);
      ((System.ComponentModel.ISupportInitialize)(this.ppv.PreviewPane)).EndInit();
      this.ppv.ResumeLayout(false);
      this.ppv.PerformLayout();
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Zachowane z przeszłości - moze spowodowac błędy! Zamiast tego powinno się używać Raport/C1ReportRaport
    /// Przechwytum odwolania i przekierowuje do poprawnej wlasciwosci. Wczesniej jeden raport był przesylany jako wlasciwosc .Document.
    /// Niestety raport powoduje odwoływanie się do DefaultValues, co sie sypie
    /// </summary>
    [Obsolete("Proszę używać właściwości Raport lub C1ReportRaport")]
    public object Document
    {
      // Goes straight to the preview; a report set here is also kept as Raport, so btnZapisz_Click
      // can save it.
      get { return ppv.Document; }
      set { ppv.Document = value; this.Raport = value as C1Report; }
    }

    public C1Report Raport
    {
      get { return this.raport; }
      set { this.raport = value; }
    }

    public object C1ReportRaport
    {
      get { return this.Raport; }
      // A null value passes through, but any object that is not a C1Report makes the cast throw
      // InvalidCastException.
      set { this.Raport = (C1Report)value; }
    }

    private void C1PrintPreviewForm_Shown(object sender, EventArgs e)
    {
      // Runs only when Raport was set before the form appeared; otherwise the preview keeps
      // whatever the obsolete Document setter gave it.
      if (this.Raport != null)
        ppv.Document = this.Raport.Document;
    }
  }
}
