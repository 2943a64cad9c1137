namespace Infra.Formy
{
    partial class FlexGridEditorHelper
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtEditor = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtEditor
            // 
            this.txtEditor.Location = new System.Drawing.Point(3, 3);
            this.txtEditor.Name = "txtEditor";
            this.txtEditor.Size = new System.Drawing.Size(136, 20);
            this.txtEditor.TabIndex = 0;
            this.txtEditor.Text = "Tu bedzie edytor w gridzie";
            // 
            // FlexGridEditorHelper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.txtEditor);
            this.Name = "FlexGridEditorHelper";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.Size = new System.Drawing.Size(150, 26);
            this.Resize += new System.EventHandler(this.FlexGridEditorHelper_Resize);
            this.Enter += new System.EventHandler(this.FlexGridEditorHelper_Enter);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtEditor;
    }
}
