namespace Jpk.Presentation.Module.JpkDocumentPreview.JPK_MAG_1
{
    partial class JpkMagPreview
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.jpkHeaderPreview1 = new Jpk.Presentation.Module.JpkDocumentPreview.JpkHeaderPreview();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPZ = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.splitPZ = new System.Windows.Forms.SplitContainer();
            this.jpkGridPZ = new Jpk.Presentation.Module.JpkDocumentPreview.JpkGrid();
            this.jpkGridPZSzczegoly = new Jpk.Presentation.Module.JpkDocumentPreview.JpkGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbDetailsPZ = new System.Windows.Forms.ComboBox();
            this.txtSumaPZ = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtLiczbaPZ = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.btnSaveToExcelPZ = new System.Windows.Forms.Button();
            this.tabWZ = new System.Windows.Forms.TabPage();
            this.panel4 = new System.Windows.Forms.Panel();
            this.splitWZ = new System.Windows.Forms.SplitContainer();
            this.jpkGridWZ = new Jpk.Presentation.Module.JpkDocumentPreview.JpkGrid();
            this.jpkGridWZSzczegoly = new Jpk.Presentation.Module.JpkDocumentPreview.JpkGrid();
            this.panel3 = new System.Windows.Forms.Panel();
            this.cmbDetailsWZ = new System.Windows.Forms.ComboBox();
            this.txtSumaWZ = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtLiczbaWZ = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnSaveToExcelWZ = new System.Windows.Forms.Button();
            this.tabRW = new System.Windows.Forms.TabPage();
            this.panel6 = new System.Windows.Forms.Panel();
            this.splitRW = new System.Windows.Forms.SplitContainer();
            this.jpkGridRW = new Jpk.Presentation.Module.JpkDocumentPreview.JpkGrid();
            this.jpkGridRWSzczegoly = new Jpk.Presentation.Module.JpkDocumentPreview.JpkGrid();
            this.panel5 = new System.Windows.Forms.Panel();
            this.cmbDetailsRW = new System.Windows.Forms.ComboBox();
            this.txtSumaRW = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtLiczbaRW = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnSaveToExcelRW = new System.Windows.Forms.Button();
            this.tabMM = new System.Windows.Forms.TabPage();
            this.splitMM = new System.Windows.Forms.SplitContainer();
            this.jpkGridMM = new Jpk.Presentation.Module.JpkDocumentPreview.JpkGrid();
            this.jpkGridMMSzczegoly = new Jpk.Presentation.Module.JpkDocumentPreview.JpkGrid();
            this.panel8 = new System.Windows.Forms.Panel();
            this.cmbDetailsMM = new System.Windows.Forms.ComboBox();
            this.txtSumaMM = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtLiczbaMM = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.btnSaveToExcelMM = new System.Windows.Forms.Button();
            this.panel7 = new System.Windows.Forms.Panel();
            this.txtMagazyn = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPZ.SuspendLayout();
            this.panel2.SuspendLayout();
            this.splitPZ.Panel1.SuspendLayout();
            this.splitPZ.Panel2.SuspendLayout();
            this.splitPZ.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabWZ.SuspendLayout();
            this.panel4.SuspendLayout();
            this.splitWZ.Panel1.SuspendLayout();
            this.splitWZ.Panel2.SuspendLayout();
            this.splitWZ.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tabRW.SuspendLayout();
            this.panel6.SuspendLayout();
            this.splitRW.Panel1.SuspendLayout();
            this.splitRW.Panel2.SuspendLayout();
            this.splitRW.SuspendLayout();
            this.panel5.SuspendLayout();
            this.tabMM.SuspendLayout();
            this.splitMM.Panel1.SuspendLayout();
            this.splitMM.Panel2.SuspendLayout();
            this.splitMM.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel7.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.jpkHeaderPreview1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tabControl1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel7, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1000, 700);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // jpkHeaderPreview1
            // 
            this.jpkHeaderPreview1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.jpkHeaderPreview1.Location = new System.Drawing.Point(3, 3);
            this.jpkHeaderPreview1.Name = "jpkHeaderPreview1";
            this.jpkHeaderPreview1.Size = new System.Drawing.Size(994, 226);
            this.jpkHeaderPreview1.TabIndex = 1;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPZ);
            this.tabControl1.Controls.Add(this.tabWZ);
            this.tabControl1.Controls.Add(this.tabRW);
            this.tabControl1.Controls.Add(this.tabMM);
            this.tabControl1.Location = new System.Drawing.Point(3, 259);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(994, 438);
            this.tabControl1.TabIndex = 2;
            // 
            // tabPZ
            // 
            this.tabPZ.Controls.Add(this.panel2);
            this.tabPZ.Controls.Add(this.panel1);
            this.tabPZ.Location = new System.Drawing.Point(4, 22);
            this.tabPZ.Name = "tabPZ";
            this.tabPZ.Size = new System.Drawing.Size(986, 412);
            this.tabPZ.TabIndex = 0;
            this.tabPZ.Text = "PZ";
            this.tabPZ.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.splitPZ);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 32);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(986, 380);
            this.panel2.TabIndex = 2;
            // 
            // splitPZ
            // 
            this.splitPZ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitPZ.Location = new System.Drawing.Point(0, 0);
            this.splitPZ.Name = "splitPZ";
            this.splitPZ.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitPZ.Panel1
            // 
            this.splitPZ.Panel1.Controls.Add(this.jpkGridPZ);
            // 
            // splitPZ.Panel2
            // 
            this.splitPZ.Panel2.Controls.Add(this.jpkGridPZSzczegoly);
            this.splitPZ.Size = new System.Drawing.Size(986, 380);
            this.splitPZ.SplitterDistance = 251;
            this.splitPZ.TabIndex = 1;
            // 
            // jpkGridPZ
            // 
            this.jpkGridPZ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jpkGridPZ.ExtendLastCol = false;
            this.jpkGridPZ.Location = new System.Drawing.Point(0, 0);
            this.jpkGridPZ.Name = "jpkGridPZ";
            this.jpkGridPZ.Size = new System.Drawing.Size(986, 251);
            this.jpkGridPZ.TabIndex = 0;
            this.jpkGridPZ.CurrentRowIndexChanged += new System.EventHandler(this.jpkGridPZ_CurrentRowIndexChanged);
            // 
            // jpkGridPZSzczegoly
            // 
            this.jpkGridPZSzczegoly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jpkGridPZSzczegoly.ExtendLastCol = false;
            this.jpkGridPZSzczegoly.Location = new System.Drawing.Point(0, 0);
            this.jpkGridPZSzczegoly.Name = "jpkGridPZSzczegoly";
            this.jpkGridPZSzczegoly.Size = new System.Drawing.Size(986, 125);
            this.jpkGridPZSzczegoly.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmbDetailsPZ);
            this.panel1.Controls.Add(this.txtSumaPZ);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.txtLiczbaPZ);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.btnSaveToExcelPZ);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(986, 32);
            this.panel1.TabIndex = 1;
            // 
            // cmbDetailsPZ
            // 
            this.cmbDetailsPZ.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDetailsPZ.FormattingEnabled = true;
            this.cmbDetailsPZ.Items.AddRange(new object[] {
            "Pokaż szczegóły dla wybranej pozycji",
            "Pokaż wszystkie szczegóły"});
            this.cmbDetailsPZ.Location = new System.Drawing.Point(489, 6);
            this.cmbDetailsPZ.Name = "cmbDetailsPZ";
            this.cmbDetailsPZ.Size = new System.Drawing.Size(233, 21);
            this.cmbDetailsPZ.TabIndex = 16;
            this.cmbDetailsPZ.SelectedIndexChanged += new System.EventHandler(this.cmbDetailsPZ_SelectedIndexChanged);
            // 
            // txtSumaPZ
            // 
            this.txtSumaPZ.Location = new System.Drawing.Point(277, 7);
            this.txtSumaPZ.Name = "txtSumaPZ";
            this.txtSumaPZ.ReadOnly = true;
            this.txtSumaPZ.Size = new System.Drawing.Size(180, 20);
            this.txtSumaPZ.TabIndex = 15;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(197, 10);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(54, 13);
            this.label7.TabIndex = 14;
            this.label7.Text = "Suma PZ:";
            // 
            // txtLiczbaPZ
            // 
            this.txtLiczbaPZ.Location = new System.Drawing.Point(79, 7);
            this.txtLiczbaPZ.Name = "txtLiczbaPZ";
            this.txtLiczbaPZ.ReadOnly = true;
            this.txtLiczbaPZ.Size = new System.Drawing.Size(100, 20);
            this.txtLiczbaPZ.TabIndex = 13;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 10);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(58, 13);
            this.label8.TabIndex = 12;
            this.label8.Text = "Liczba PZ:";
            // 
            // btnSaveToExcelPZ
            // 
            this.btnSaveToExcelPZ.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveToExcelPZ.Image = global::Jpk.Presentation.Module.Properties.Resources.excel;
            this.btnSaveToExcelPZ.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveToExcelPZ.Location = new System.Drawing.Point(868, 3);
            this.btnSaveToExcelPZ.Name = "btnSaveToExcelPZ";
            this.btnSaveToExcelPZ.Size = new System.Drawing.Size(114, 26);
            this.btnSaveToExcelPZ.TabIndex = 7;
            this.btnSaveToExcelPZ.Text = "Zapisz do Excela";
            this.btnSaveToExcelPZ.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSaveToExcelPZ.UseVisualStyleBackColor = true;
            this.btnSaveToExcelPZ.Click += new System.EventHandler(this.btnSaveToExcelPZ_Click);
            // 
            // tabWZ
            // 
            this.tabWZ.Controls.Add(this.panel4);
            this.tabWZ.Controls.Add(this.panel3);
            this.tabWZ.Location = new System.Drawing.Point(4, 22);
            this.tabWZ.Name = "tabWZ";
            this.tabWZ.Size = new System.Drawing.Size(986, 412);
            this.tabWZ.TabIndex = 1;
            this.tabWZ.Text = "WZ";
            this.tabWZ.UseVisualStyleBackColor = true;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.splitWZ);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 32);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(986, 380);
            this.panel4.TabIndex = 3;
            // 
            // splitWZ
            // 
            this.splitWZ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitWZ.Location = new System.Drawing.Point(0, 0);
            this.splitWZ.Name = "splitWZ";
            this.splitWZ.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitWZ.Panel1
            // 
            this.splitWZ.Panel1.Controls.Add(this.jpkGridWZ);
            // 
            // splitWZ.Panel2
            // 
            this.splitWZ.Panel2.Controls.Add(this.jpkGridWZSzczegoly);
            this.splitWZ.Size = new System.Drawing.Size(986, 380);
            this.splitWZ.SplitterDistance = 251;
            this.splitWZ.TabIndex = 2;
            // 
            // jpkGridWZ
            // 
            this.jpkGridWZ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jpkGridWZ.ExtendLastCol = false;
            this.jpkGridWZ.Location = new System.Drawing.Point(0, 0);
            this.jpkGridWZ.Name = "jpkGridWZ";
            this.jpkGridWZ.Size = new System.Drawing.Size(986, 251);
            this.jpkGridWZ.TabIndex = 0;
            this.jpkGridWZ.CurrentRowIndexChanged += new System.EventHandler(this.jpkGridWZ_CurrentRowIndexChanged);
            // 
            // jpkGridWZSzczegoly
            // 
            this.jpkGridWZSzczegoly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jpkGridWZSzczegoly.ExtendLastCol = false;
            this.jpkGridWZSzczegoly.Location = new System.Drawing.Point(0, 0);
            this.jpkGridWZSzczegoly.Name = "jpkGridWZSzczegoly";
            this.jpkGridWZSzczegoly.Size = new System.Drawing.Size(986, 125);
            this.jpkGridWZSzczegoly.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.cmbDetailsWZ);
            this.panel3.Controls.Add(this.txtSumaWZ);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Controls.Add(this.txtLiczbaWZ);
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.btnSaveToExcelWZ);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(986, 32);
            this.panel3.TabIndex = 2;
            // 
            // cmbDetailsWZ
            // 
            this.cmbDetailsWZ.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDetailsWZ.FormattingEnabled = true;
            this.cmbDetailsWZ.Items.AddRange(new object[] {
            "Pokaż szczegóły dla wybranej pozycji",
            "Pokaż wszystkie szczegóły"});
            this.cmbDetailsWZ.Location = new System.Drawing.Point(489, 6);
            this.cmbDetailsWZ.Name = "cmbDetailsWZ";
            this.cmbDetailsWZ.Size = new System.Drawing.Size(233, 21);
            this.cmbDetailsWZ.TabIndex = 17;
            this.cmbDetailsWZ.SelectedIndexChanged += new System.EventHandler(this.cmbDetailsWZ_SelectedIndexChanged);
            // 
            // txtSumaWZ
            // 
            this.txtSumaWZ.Location = new System.Drawing.Point(277, 7);
            this.txtSumaWZ.Name = "txtSumaWZ";
            this.txtSumaWZ.ReadOnly = true;
            this.txtSumaWZ.Size = new System.Drawing.Size(180, 20);
            this.txtSumaWZ.TabIndex = 11;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(197, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(58, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "Suma WZ:";
            // 
            // txtLiczbaWZ
            // 
            this.txtLiczbaWZ.Location = new System.Drawing.Point(79, 7);
            this.txtLiczbaWZ.Name = "txtLiczbaWZ";
            this.txtLiczbaWZ.ReadOnly = true;
            this.txtLiczbaWZ.Size = new System.Drawing.Size(100, 20);
            this.txtLiczbaWZ.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Liczba WZ:";
            // 
            // btnSaveToExcelWZ
            // 
            this.btnSaveToExcelWZ.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveToExcelWZ.Image = global::Jpk.Presentation.Module.Properties.Resources.excel;
            this.btnSaveToExcelWZ.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveToExcelWZ.Location = new System.Drawing.Point(868, 3);
            this.btnSaveToExcelWZ.Name = "btnSaveToExcelWZ";
            this.btnSaveToExcelWZ.Size = new System.Drawing.Size(114, 26);
            this.btnSaveToExcelWZ.TabIndex = 7;
            this.btnSaveToExcelWZ.Text = "Zapisz do Excela";
            this.btnSaveToExcelWZ.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSaveToExcelWZ.UseVisualStyleBackColor = true;
            this.btnSaveToExcelWZ.Click += new System.EventHandler(this.btnSaveToExcelWZ_Click);
            // 
            // tabRW
            // 
            this.tabRW.Controls.Add(this.panel6);
            this.tabRW.Controls.Add(this.panel5);
            this.tabRW.Location = new System.Drawing.Point(4, 22);
            this.tabRW.Name = "tabRW";
            this.tabRW.Size = new System.Drawing.Size(986, 412);
            this.tabRW.TabIndex = 2;
            this.tabRW.Text = "RW";
            this.tabRW.UseVisualStyleBackColor = true;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.splitRW);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel6.Location = new System.Drawing.Point(0, 32);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(986, 380);
            this.panel6.TabIndex = 4;
            // 
            // splitRW
            // 
            this.splitRW.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitRW.Location = new System.Drawing.Point(0, 0);
            this.splitRW.Name = "splitRW";
            this.splitRW.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitRW.Panel1
            // 
            this.splitRW.Panel1.Controls.Add(this.jpkGridRW);
            // 
            // splitRW.Panel2
            // 
            this.splitRW.Panel2.Controls.Add(this.jpkGridRWSzczegoly);
            this.splitRW.Size = new System.Drawing.Size(986, 380);
            this.splitRW.SplitterDistance = 251;
            this.splitRW.TabIndex = 2;
            // 
            // jpkGridRW
            // 
            this.jpkGridRW.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jpkGridRW.ExtendLastCol = false;
            this.jpkGridRW.Location = new System.Drawing.Point(0, 0);
            this.jpkGridRW.Name = "jpkGridRW";
            this.jpkGridRW.Size = new System.Drawing.Size(986, 251);
            this.jpkGridRW.TabIndex = 0;
            this.jpkGridRW.CurrentRowIndexChanged += new System.EventHandler(this.jpkGridRW_CurrentRowIndexChanged);
            // 
            // jpkGridRWSzczegoly
            // 
            this.jpkGridRWSzczegoly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jpkGridRWSzczegoly.ExtendLastCol = false;
            this.jpkGridRWSzczegoly.Location = new System.Drawing.Point(0, 0);
            this.jpkGridRWSzczegoly.Name = "jpkGridRWSzczegoly";
            this.jpkGridRWSzczegoly.Size = new System.Drawing.Size(986, 125);
            this.jpkGridRWSzczegoly.TabIndex = 1;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.cmbDetailsRW);
            this.panel5.Controls.Add(this.txtSumaRW);
            this.panel5.Controls.Add(this.label3);
            this.panel5.Controls.Add(this.txtLiczbaRW);
            this.panel5.Controls.Add(this.label4);
            this.panel5.Controls.Add(this.btnSaveToExcelRW);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(986, 32);
            this.panel5.TabIndex = 3;
            // 
            // cmbDetailsRW
            // 
            this.cmbDetailsRW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDetailsRW.FormattingEnabled = true;
            this.cmbDetailsRW.Items.AddRange(new object[] {
            "Pokaż szczegóły dla wybranej pozycji",
            "Pokaż wszystkie szczegóły"});
            this.cmbDetailsRW.Location = new System.Drawing.Point(489, 6);
            this.cmbDetailsRW.Name = "cmbDetailsRW";
            this.cmbDetailsRW.Size = new System.Drawing.Size(233, 21);
            this.cmbDetailsRW.TabIndex = 17;
            this.cmbDetailsRW.SelectedIndexChanged += new System.EventHandler(this.cmbDetailsRW_SelectedIndexChanged);
            // 
            // txtSumaRW
            // 
            this.txtSumaRW.Location = new System.Drawing.Point(277, 7);
            this.txtSumaRW.Name = "txtSumaRW";
            this.txtSumaRW.ReadOnly = true;
            this.txtSumaRW.Size = new System.Drawing.Size(180, 20);
            this.txtSumaRW.TabIndex = 11;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(197, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Suma RW:";
            // 
            // txtLiczbaRW
            // 
            this.txtLiczbaRW.Location = new System.Drawing.Point(79, 7);
            this.txtLiczbaRW.Name = "txtLiczbaRW";
            this.txtLiczbaRW.ReadOnly = true;
            this.txtLiczbaRW.Size = new System.Drawing.Size(100, 20);
            this.txtLiczbaRW.TabIndex = 9;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 10);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(63, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "Liczba RW:";
            // 
            // btnSaveToExcelRW
            // 
            this.btnSaveToExcelRW.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveToExcelRW.Image = global::Jpk.Presentation.Module.Properties.Resources.excel;
            this.btnSaveToExcelRW.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveToExcelRW.Location = new System.Drawing.Point(868, 3);
            this.btnSaveToExcelRW.Name = "btnSaveToExcelRW";
            this.btnSaveToExcelRW.Size = new System.Drawing.Size(114, 26);
            this.btnSaveToExcelRW.TabIndex = 7;
            this.btnSaveToExcelRW.Text = "Zapisz do Excela";
            this.btnSaveToExcelRW.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSaveToExcelRW.UseVisualStyleBackColor = true;
            this.btnSaveToExcelRW.Click += new System.EventHandler(this.btnSaveToExcelRW_Click);
            // 
            // tabMM
            // 
            this.tabMM.Controls.Add(this.splitMM);
            this.tabMM.Controls.Add(this.panel8);
            this.tabMM.Location = new System.Drawing.Point(4, 22);
            this.tabMM.Name = "tabMM";
            this.tabMM.Size = new System.Drawing.Size(986, 412);
            this.tabMM.TabIndex = 3;
            this.tabMM.Text = "MM";
            this.tabMM.UseVisualStyleBackColor = true;
            // 
            // splitMM
            // 
            this.splitMM.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMM.Location = new System.Drawing.Point(0, 32);
            this.splitMM.Name = "splitMM";
            this.splitMM.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitMM.Panel1
            // 
            this.splitMM.Panel1.Controls.Add(this.jpkGridMM);
            // 
            // splitMM.Panel2
            // 
            this.splitMM.Panel2.Controls.Add(this.jpkGridMMSzczegoly);
            this.splitMM.Size = new System.Drawing.Size(986, 380);
            this.splitMM.SplitterDistance = 251;
            this.splitMM.TabIndex = 5;
            // 
            // jpkGridMM
            // 
            this.jpkGridMM.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jpkGridMM.ExtendLastCol = false;
            this.jpkGridMM.Location = new System.Drawing.Point(0, 0);
            this.jpkGridMM.Name = "jpkGridMM";
            this.jpkGridMM.Size = new System.Drawing.Size(986, 251);
            this.jpkGridMM.TabIndex = 0;
            this.jpkGridMM.CurrentRowIndexChanged += new System.EventHandler(this.jpkGridMM_CurrentRowIndexChanged);
            // 
            // jpkGridMMSzczegoly
            // 
            this.jpkGridMMSzczegoly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jpkGridMMSzczegoly.ExtendLastCol = false;
            this.jpkGridMMSzczegoly.Location = new System.Drawing.Point(0, 0);
            this.jpkGridMMSzczegoly.Name = "jpkGridMMSzczegoly";
            this.jpkGridMMSzczegoly.Size = new System.Drawing.Size(986, 125);
            this.jpkGridMMSzczegoly.TabIndex = 1;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.cmbDetailsMM);
            this.panel8.Controls.Add(this.txtSumaMM);
            this.panel8.Controls.Add(this.label5);
            this.panel8.Controls.Add(this.txtLiczbaMM);
            this.panel8.Controls.Add(this.label9);
            this.panel8.Controls.Add(this.btnSaveToExcelMM);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel8.Location = new System.Drawing.Point(0, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(986, 32);
            this.panel8.TabIndex = 4;
            // 
            // cmbDetailsMM
            // 
            this.cmbDetailsMM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDetailsMM.FormattingEnabled = true;
            this.cmbDetailsMM.Items.AddRange(new object[] {
            "Pokaż szczegóły dla wybranej pozycji",
            "Pokaż wszystkie szczegóły"});
            this.cmbDetailsMM.Location = new System.Drawing.Point(489, 6);
            this.cmbDetailsMM.Name = "cmbDetailsMM";
            this.cmbDetailsMM.Size = new System.Drawing.Size(233, 21);
            this.cmbDetailsMM.TabIndex = 17;
            this.cmbDetailsMM.SelectedIndexChanged += new System.EventHandler(this.cmbDetailsMM_SelectedIndexChanged);
            // 
            // txtSumaMM
            // 
            this.txtSumaMM.Location = new System.Drawing.Point(277, 7);
            this.txtSumaMM.Name = "txtSumaMM";
            this.txtSumaMM.ReadOnly = true;
            this.txtSumaMM.Size = new System.Drawing.Size(180, 20);
            this.txtSumaMM.TabIndex = 11;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(197, 10);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(58, 13);
            this.label5.TabIndex = 10;
            this.label5.Text = "Suma MM:";
            // 
            // txtLiczbaMM
            // 
            this.txtLiczbaMM.Location = new System.Drawing.Point(79, 7);
            this.txtLiczbaMM.Name = "txtLiczbaMM";
            this.txtLiczbaMM.ReadOnly = true;
            this.txtLiczbaMM.Size = new System.Drawing.Size(100, 20);
            this.txtLiczbaMM.TabIndex = 9;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 10);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(62, 13);
            this.label9.TabIndex = 8;
            this.label9.Text = "Liczba MM:";
            // 
            // btnSaveToExcelMM
            // 
            this.btnSaveToExcelMM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveToExcelMM.Image = global::Jpk.Presentation.Module.Properties.Resources.excel;
            this.btnSaveToExcelMM.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveToExcelMM.Location = new System.Drawing.Point(868, 3);
            this.btnSaveToExcelMM.Name = "btnSaveToExcelMM";
            this.btnSaveToExcelMM.Size = new System.Drawing.Size(114, 26);
            this.btnSaveToExcelMM.TabIndex = 7;
            this.btnSaveToExcelMM.Text = "Zapisz do Excela";
            this.btnSaveToExcelMM.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSaveToExcelMM.UseVisualStyleBackColor = true;
            this.btnSaveToExcelMM.Click += new System.EventHandler(this.btnSaveToExcelMM_Click);
            // 
            // panel7
            // 
            this.panel7.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel7.Controls.Add(this.txtMagazyn);
            this.panel7.Controls.Add(this.label6);
            this.panel7.Location = new System.Drawing.Point(0, 232);
            this.panel7.Margin = new System.Windows.Forms.Padding(0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(1000, 24);
            this.panel7.TabIndex = 3;
            // 
            // txtMagazyn
            // 
            this.txtMagazyn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMagazyn.Location = new System.Drawing.Point(123, 2);
            this.txtMagazyn.Name = "txtMagazyn";
            this.txtMagazyn.ReadOnly = true;
            this.txtMagazyn.Size = new System.Drawing.Size(865, 20);
            this.txtMagazyn.TabIndex = 1;
            this.txtMagazyn.TabStop = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(10, 4);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "Magazyn:";
            // 
            // JpkMagPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "JpkMagPreview";
            this.Size = new System.Drawing.Size(1000, 700);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPZ.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.splitPZ.Panel1.ResumeLayout(false);
            this.splitPZ.Panel2.ResumeLayout(false);
            this.splitPZ.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabWZ.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.splitWZ.Panel1.ResumeLayout(false);
            this.splitWZ.Panel2.ResumeLayout(false);
            this.splitWZ.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.tabRW.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.splitRW.Panel1.ResumeLayout(false);
            this.splitRW.Panel2.ResumeLayout(false);
            this.splitRW.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.tabMM.ResumeLayout(false);
            this.splitMM.Panel1.ResumeLayout(false);
            this.splitMM.Panel2.ResumeLayout(false);
            this.splitMM.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private JpkHeaderPreview jpkHeaderPreview1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPZ;
        private System.Windows.Forms.TabPage tabWZ;
        private System.Windows.Forms.TabPage tabRW;
        private JpkGrid jpkGridPZ;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnSaveToExcelPZ;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button btnSaveToExcelWZ;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtLiczbaWZ;
        private System.Windows.Forms.TextBox txtSumaWZ;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.TextBox txtSumaRW;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtLiczbaRW;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnSaveToExcelRW;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.TextBox txtMagazyn;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TabPage tabMM;
        private System.Windows.Forms.TextBox txtSumaPZ;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtLiczbaPZ;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.TextBox txtSumaMM;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtLiczbaMM;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button btnSaveToExcelMM;
        private System.Windows.Forms.SplitContainer splitPZ;
        private JpkGrid jpkGridPZSzczegoly;
        private System.Windows.Forms.SplitContainer splitWZ;
        private JpkGrid jpkGridWZ;
        private JpkGrid jpkGridWZSzczegoly;
        private System.Windows.Forms.SplitContainer splitRW;
        private JpkGrid jpkGridRW;
        private JpkGrid jpkGridRWSzczegoly;
        private System.Windows.Forms.SplitContainer splitMM;
        private JpkGrid jpkGridMM;
        private JpkGrid jpkGridMMSzczegoly;
        private System.Windows.Forms.ComboBox cmbDetailsPZ;
        private System.Windows.Forms.ComboBox cmbDetailsWZ;
        private System.Windows.Forms.ComboBox cmbDetailsRW;
        private System.Windows.Forms.ComboBox cmbDetailsMM;

    }
}
