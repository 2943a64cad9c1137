namespace ePodatnikKopiowanieWartosciDomyslnych
{
    partial class FrmMain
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnWskazEPodatnik = new System.Windows.Forms.Button();
            this.lblStatusProgramu = new System.Windows.Forms.Label();
            this.txtConnectionString = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dlgEPodatnik = new System.Windows.Forms.OpenFileDialog();
            this.pnlPodmioty = new System.Windows.Forms.Panel();
            this.btnPobierzPola = new System.Windows.Forms.Button();
            this.cmbCelTyp = new System.Windows.Forms.ComboBox();
            this.bdsDeklaracjeCel = new System.Windows.Forms.BindingSource(this.components);
            this.dSWartosci = new ePodatnikKopiowanieWartosciDomyslnych.DSWartosci();
            this.cmbZrodloTyp = new System.Windows.Forms.ComboBox();
            this.bdsDeklaracjeZrodlo = new System.Windows.Forms.BindingSource(this.components);
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbPodmiot = new System.Windows.Forms.ComboBox();
            this.bdsPodmioty = new System.Windows.Forms.BindingSource(this.components);
            this.label3 = new System.Windows.Forms.Label();
            this.pnlDane = new System.Windows.Forms.Panel();
            this.pnlDeklaracje = new System.Windows.Forms.Panel();
            this.dgGrid = new System.Windows.Forms.DataGridView();
            this.poleZrodloNumerDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.poleZrodloOpisDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.poleCelNumerDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.bdsPolaCel = new System.Windows.Forms.BindingSource(this.components);
            this.poleCelOpisDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bdsWartosci = new System.Windows.Forms.BindingSource(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnKopiujWartosci = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.pnlPodmioty.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bdsDeklaracjeCel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dSWartosci)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsDeklaracjeZrodlo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsPodmioty)).BeginInit();
            this.pnlDane.SuspendLayout();
            this.pnlDeklaracje.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsPolaCel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsWartosci)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnWskazEPodatnik);
            this.panel1.Controls.Add(this.lblStatusProgramu);
            this.panel1.Controls.Add(this.txtConnectionString);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(929, 125);
            this.panel1.TabIndex = 0;
            // 
            // btnWskazEPodatnik
            // 
            this.btnWskazEPodatnik.Location = new System.Drawing.Point(641, 53);
            this.btnWskazEPodatnik.Name = "btnWskazEPodatnik";
            this.btnWskazEPodatnik.Size = new System.Drawing.Size(161, 23);
            this.btnWskazEPodatnik.TabIndex = 5;
            this.btnWskazEPodatnik.Text = "Wskaż program ePodatnik";
            this.btnWskazEPodatnik.UseVisualStyleBackColor = true;
            this.btnWskazEPodatnik.Click += new System.EventHandler(this.btnWskazEPodatnik_Click);
            // 
            // lblStatusProgramu
            // 
            this.lblStatusProgramu.AutoSize = true;
            this.lblStatusProgramu.Location = new System.Drawing.Point(12, 58);
            this.lblStatusProgramu.Name = "lblStatusProgramu";
            this.lblStatusProgramu.Size = new System.Drawing.Size(179, 13);
            this.lblStatusProgramu.TabIndex = 4;
            this.lblStatusProgramu.Text = "Status wykrycia programu ePodatnik";
            // 
            // txtConnectionString
            // 
            this.txtConnectionString.Location = new System.Drawing.Point(168, 88);
            this.txtConnectionString.Name = "txtConnectionString";
            this.txtConnectionString.ReadOnly = true;
            this.txtConnectionString.Size = new System.Drawing.Size(634, 20);
            this.txtConnectionString.TabIndex = 2;
            this.txtConnectionString.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 91);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(136, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Połączenie z bazą danych:";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new System.Drawing.Point(12, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(914, 44);
            this.label1.TabIndex = 0;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // dlgEPodatnik
            // 
            this.dlgEPodatnik.FileName = "ePodatnik.exe";
            this.dlgEPodatnik.Filter = "ePodatnik.exe|ePodatnik.exe";
            this.dlgEPodatnik.Title = "Wskaż program ePodatnik";
            // 
            // pnlPodmioty
            // 
            this.pnlPodmioty.Controls.Add(this.btnPobierzPola);
            this.pnlPodmioty.Controls.Add(this.cmbCelTyp);
            this.pnlPodmioty.Controls.Add(this.cmbZrodloTyp);
            this.pnlPodmioty.Controls.Add(this.label7);
            this.pnlPodmioty.Controls.Add(this.label6);
            this.pnlPodmioty.Controls.Add(this.cmbPodmiot);
            this.pnlPodmioty.Controls.Add(this.label3);
            this.pnlPodmioty.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlPodmioty.Location = new System.Drawing.Point(0, 0);
            this.pnlPodmioty.Name = "pnlPodmioty";
            this.pnlPodmioty.Size = new System.Drawing.Size(929, 99);
            this.pnlPodmioty.TabIndex = 1;
            // 
            // btnPobierzPola
            // 
            this.btnPobierzPola.Location = new System.Drawing.Point(168, 66);
            this.btnPobierzPola.Name = "btnPobierzPola";
            this.btnPobierzPola.Size = new System.Drawing.Size(246, 23);
            this.btnPobierzPola.TabIndex = 7;
            this.btnPobierzPola.Text = "Pobierz pola do kopii";
            this.btnPobierzPola.UseVisualStyleBackColor = true;
            this.btnPobierzPola.Click += new System.EventHandler(this.btnPobierzPola_Click);
            // 
            // cmbCelTyp
            // 
            this.cmbCelTyp.DataSource = this.bdsDeklaracjeCel;
            this.cmbCelTyp.DisplayMember = "Opis";
            this.cmbCelTyp.FormattingEnabled = true;
            this.cmbCelTyp.Location = new System.Drawing.Point(556, 39);
            this.cmbCelTyp.Name = "cmbCelTyp";
            this.cmbCelTyp.Size = new System.Drawing.Size(246, 21);
            this.cmbCelTyp.TabIndex = 6;
            this.cmbCelTyp.ValueMember = "Typ";
            // 
            // bdsDeklaracjeCel
            // 
            this.bdsDeklaracjeCel.DataMember = "Deklaracje";
            this.bdsDeklaracjeCel.DataSource = this.dSWartosci;
            // 
            // dSWartosci
            // 
            this.dSWartosci.DataSetName = "DSWartosci";
            this.dSWartosci.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // cmbZrodloTyp
            // 
            this.cmbZrodloTyp.DataSource = this.bdsDeklaracjeZrodlo;
            this.cmbZrodloTyp.DisplayMember = "Opis";
            this.cmbZrodloTyp.FormattingEnabled = true;
            this.cmbZrodloTyp.Location = new System.Drawing.Point(168, 39);
            this.cmbZrodloTyp.Name = "cmbZrodloTyp";
            this.cmbZrodloTyp.Size = new System.Drawing.Size(243, 21);
            this.cmbZrodloTyp.TabIndex = 5;
            this.cmbZrodloTyp.ValueMember = "Typ";
            // 
            // bdsDeklaracjeZrodlo
            // 
            this.bdsDeklaracjeZrodlo.DataMember = "Deklaracje";
            this.bdsDeklaracjeZrodlo.DataSource = this.dSWartosci;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(432, 42);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(110, 13);
            this.label7.TabIndex = 4;
            this.label7.Text = "Docelowa deklaracja:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 42);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(108, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "Źródłowa deklaracja:";
            // 
            // cmbPodmiot
            // 
            this.cmbPodmiot.DataSource = this.bdsPodmioty;
            this.cmbPodmiot.DisplayMember = "Name";
            this.cmbPodmiot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPodmiot.FormattingEnabled = true;
            this.cmbPodmiot.Location = new System.Drawing.Point(168, 12);
            this.cmbPodmiot.Name = "cmbPodmiot";
            this.cmbPodmiot.Size = new System.Drawing.Size(634, 21);
            this.cmbPodmiot.TabIndex = 1;
            this.cmbPodmiot.ValueMember = "Id";
            // 
            // bdsPodmioty
            // 
            this.bdsPodmioty.DataSource = typeof(eDeklaracje.Entities.TaxPayer);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Podmiot:";
            // 
            // pnlDane
            // 
            this.pnlDane.Controls.Add(this.pnlDeklaracje);
            this.pnlDane.Controls.Add(this.pnlPodmioty);
            this.pnlDane.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDane.Location = new System.Drawing.Point(0, 125);
            this.pnlDane.Name = "pnlDane";
            this.pnlDane.Size = new System.Drawing.Size(929, 433);
            this.pnlDane.TabIndex = 2;
            this.pnlDane.Visible = false;
            // 
            // pnlDeklaracje
            // 
            this.pnlDeklaracje.Controls.Add(this.dgGrid);
            this.pnlDeklaracje.Controls.Add(this.panel2);
            this.pnlDeklaracje.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDeklaracje.Location = new System.Drawing.Point(0, 99);
            this.pnlDeklaracje.Name = "pnlDeklaracje";
            this.pnlDeklaracje.Size = new System.Drawing.Size(929, 334);
            this.pnlDeklaracje.TabIndex = 2;
            this.pnlDeklaracje.Visible = false;
            // 
            // dgGrid
            // 
            this.dgGrid.AllowUserToAddRows = false;
            this.dgGrid.AutoGenerateColumns = false;
            this.dgGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.poleZrodloNumerDataGridViewTextBoxColumn,
            this.poleZrodloOpisDataGridViewTextBoxColumn,
            this.poleCelNumerDataGridViewTextBoxColumn,
            this.poleCelOpisDataGridViewTextBoxColumn});
            this.dgGrid.DataSource = this.bdsWartosci;
            this.dgGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgGrid.Location = new System.Drawing.Point(0, 0);
            this.dgGrid.Name = "dgGrid";
            this.dgGrid.Size = new System.Drawing.Size(929, 293);
            this.dgGrid.TabIndex = 2;
            this.dgGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgGrid_CellEndEdit);
            // 
            // poleZrodloNumerDataGridViewTextBoxColumn
            // 
            this.poleZrodloNumerDataGridViewTextBoxColumn.DataPropertyName = "PoleZrodloNumer";
            this.poleZrodloNumerDataGridViewTextBoxColumn.HeaderText = "Źródło - numer pola";
            this.poleZrodloNumerDataGridViewTextBoxColumn.Name = "poleZrodloNumerDataGridViewTextBoxColumn";
            // 
            // poleZrodloOpisDataGridViewTextBoxColumn
            // 
            this.poleZrodloOpisDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.poleZrodloOpisDataGridViewTextBoxColumn.DataPropertyName = "PoleZrodloOpis";
            this.poleZrodloOpisDataGridViewTextBoxColumn.HeaderText = "Źródło - nazwa pola";
            this.poleZrodloOpisDataGridViewTextBoxColumn.Name = "poleZrodloOpisDataGridViewTextBoxColumn";
            this.poleZrodloOpisDataGridViewTextBoxColumn.ReadOnly = true;
            this.poleZrodloOpisDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // poleCelNumerDataGridViewTextBoxColumn
            // 
            this.poleCelNumerDataGridViewTextBoxColumn.DataPropertyName = "PoleCelNumer";
            this.poleCelNumerDataGridViewTextBoxColumn.DataSource = this.bdsPolaCel;
            this.poleCelNumerDataGridViewTextBoxColumn.DisplayMember = "PoleNumer";
            this.poleCelNumerDataGridViewTextBoxColumn.HeaderText = "Cel - numer pola";
            this.poleCelNumerDataGridViewTextBoxColumn.Name = "poleCelNumerDataGridViewTextBoxColumn";
            this.poleCelNumerDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.poleCelNumerDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.poleCelNumerDataGridViewTextBoxColumn.ValueMember = "PoleNumer";
            // 
            // bdsPolaCel
            // 
            this.bdsPolaCel.DataMember = "PolaCel";
            this.bdsPolaCel.DataSource = this.dSWartosci;
            // 
            // poleCelOpisDataGridViewTextBoxColumn
            // 
            this.poleCelOpisDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.poleCelOpisDataGridViewTextBoxColumn.DataPropertyName = "PoleCelOpis";
            this.poleCelOpisDataGridViewTextBoxColumn.HeaderText = "Cel - opis pola";
            this.poleCelOpisDataGridViewTextBoxColumn.Name = "poleCelOpisDataGridViewTextBoxColumn";
            this.poleCelOpisDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // bdsWartosci
            // 
            this.bdsWartosci.DataMember = "Wartosci";
            this.bdsWartosci.DataSource = this.dSWartosci;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnKopiujWartosci);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 293);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(929, 41);
            this.panel2.TabIndex = 1;
            // 
            // btnKopiujWartosci
            // 
            this.btnKopiujWartosci.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnKopiujWartosci.Location = new System.Drawing.Point(722, 6);
            this.btnKopiujWartosci.Name = "btnKopiujWartosci";
            this.btnKopiujWartosci.Size = new System.Drawing.Size(195, 23);
            this.btnKopiujWartosci.TabIndex = 4;
            this.btnKopiujWartosci.Text = "&Kopiuj wartości";
            this.btnKopiujWartosci.UseVisualStyleBackColor = true;
            this.btnKopiujWartosci.Click += new System.EventHandler(this.btnKopiujWartosci_Click);
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(929, 558);
            this.Controls.Add(this.pnlDane);
            this.Controls.Add(this.panel1);
            this.Name = "FrmMain";
            this.Text = "Kopiowanie wartości domyślnych pomiędzy deklaracjami - ePodatnik";
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlPodmioty.ResumeLayout(false);
            this.pnlPodmioty.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bdsDeklaracjeCel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dSWartosci)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsDeklaracjeZrodlo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsPodmioty)).EndInit();
            this.pnlDane.ResumeLayout(false);
            this.pnlDeklaracje.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsPolaCel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsWartosci)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtConnectionString;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblStatusProgramu;
        private System.Windows.Forms.Button btnWskazEPodatnik;
        private System.Windows.Forms.OpenFileDialog dlgEPodatnik;
        private System.Windows.Forms.Panel pnlPodmioty;
        private System.Windows.Forms.ComboBox cmbPodmiot;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel pnlDane;
        private System.Windows.Forms.BindingSource bdsPodmioty;
        private System.Windows.Forms.Panel pnlDeklaracje;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnKopiujWartosci;
        private System.Windows.Forms.DataGridView dgGrid;
        private System.Windows.Forms.BindingSource bdsWartosci;
        private DSWartosci dSWartosci;
        private System.Windows.Forms.BindingSource bdsPolaCel;
        private System.Windows.Forms.DataGridViewTextBoxColumn poleZrodloNumerDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn poleZrodloOpisDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn poleCelNumerDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn poleCelOpisDataGridViewTextBoxColumn;
        private System.Windows.Forms.ComboBox cmbCelTyp;
        private System.Windows.Forms.ComboBox cmbZrodloTyp;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.BindingSource bdsDeklaracjeZrodlo;
        private System.Windows.Forms.BindingSource bdsDeklaracjeCel;
        private System.Windows.Forms.Button btnPobierzPola;
    }
}
