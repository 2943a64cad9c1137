namespace Infra.Formy
{
  partial class InfraTextBox
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfraTextBox));
      this.erpShowRequired = new System.Windows.Forms.ErrorProvider(this.components);
      this.erpShowError = new System.Windows.Forms.ErrorProvider(this.components);
      this.tltTip = new System.Windows.Forms.ToolTip(this.components);
      this.erpShowInfo = new System.Windows.Forms.ErrorProvider(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.erpShowRequired)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.erpShowError)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.erpShowInfo)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // erpShowRequired
      // 
      this.erpShowRequired.Icon = ((System.Drawing.Icon)(resources.GetObject("erpShowRequired.Icon")));
      // 
      // erpShowError
      // 
      this.erpShowError.Icon = ((System.Drawing.Icon)(resources.GetObject("erpShowError.Icon")));
      // 
      // erpShowInfo
      // 
      this.erpShowInfo.Icon = ((System.Drawing.Icon)(resources.GetObject("erpShowInfo.Icon")));

      this.ErrorInfo.ErrorMessage = "Wartość nie pasuje do maski";
      this.ErrorInfo.ErrorMessageCaption = "Błąd maski";
      this.ErrorInfo.ShowErrorMessage = false;

      this.TextChanged += new System.EventHandler(this.InfraTextBox_TextChanged);
      this.VisibleChanged += new System.EventHandler(this.InfraTextBox_VisibleChanged);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InfraTextBox_KeyDown);
      this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.InfraTextBox_KeyPress);
      this.Leave += new System.EventHandler(this.RequiredTextBox_Leave);
      this.MouseHover += new System.EventHandler(this.InfraTextBox_MouseHover);
      this.Validating += new System.ComponentModel.CancelEventHandler(this.InfraTextBox_Validating);
      ((System.ComponentModel.ISupportInitialize)(this.erpShowRequired)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.erpShowError)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.erpShowInfo)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.ErrorProvider erpShowRequired;
    private System.Windows.Forms.ErrorProvider erpShowError;
    private System.Windows.Forms.ToolTip tltTip;
    private System.Windows.Forms.ErrorProvider erpShowInfo;
  }
}
