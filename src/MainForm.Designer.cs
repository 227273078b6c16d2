namespace CSPro_Version_Shifter
{
    partial class MainForm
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
            if (disposing && ( components != null ))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBoxFAS_DV = new System.Windows.Forms.ComboBox();
            this.labelFAS_CV = new System.Windows.Forms.Label();
            this.buttonFAS = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonClearFiles = new System.Windows.Forms.Button();
            this.labelParse = new System.Windows.Forms.Label();
            this.labelEncoding = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.listViewFiles = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.buttonCVN = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.listBoxFVNS_DV = new System.Windows.Forms.ListBox();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBoxAssociatedFiles = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right )));
            this.groupBox1.Controls.Add(this.comboBoxFAS_DV);
            this.groupBox1.Controls.Add(this.labelFAS_CV);
            this.groupBox1.Controls.Add(this.buttonFAS);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(960, 58);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "File Associations Shifter";
            // 
            // comboBoxFAS_DV
            // 
            this.comboBoxFAS_DV.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFAS_DV.FormattingEnabled = true;
            this.comboBoxFAS_DV.Location = new System.Drawing.Point(276, 22);
            this.comboBoxFAS_DV.Name = "comboBoxFAS_DV";
            this.comboBoxFAS_DV.Size = new System.Drawing.Size(142, 21);
            this.comboBoxFAS_DV.TabIndex = 4;
            // 
            // labelFAS_CV
            // 
            this.labelFAS_CV.AutoSize = true;
            this.labelFAS_CV.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( ( byte )( 0 ) ));
            this.labelFAS_CV.Location = new System.Drawing.Point(94, 25);
            this.labelFAS_CV.Name = "labelFAS_CV";
            this.labelFAS_CV.Size = new System.Drawing.Size(74, 13);
            this.labelFAS_CV.TabIndex = 3;
            this.labelFAS_CV.Text = "<Unknown>";
            // 
            // buttonFAS
            // 
            this.buttonFAS.Location = new System.Drawing.Point(436, 22);
            this.buttonFAS.Name = "buttonFAS";
            this.buttonFAS.Size = new System.Drawing.Size(133, 23);
            this.buttonFAS.TabIndex = 2;
            this.buttonFAS.Text = "Change Version";
            this.buttonFAS.UseVisualStyleBackColor = true;
            this.buttonFAS.Click += new System.EventHandler(this.buttonFAS_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(187, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Desired version:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(81, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Current version:";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right )));
            this.groupBox2.Controls.Add(this.buttonClearFiles);
            this.groupBox2.Controls.Add(this.labelParse);
            this.groupBox2.Controls.Add(this.labelEncoding);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.listViewFiles);
            this.groupBox2.Controls.Add(this.buttonCVN);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.listBoxFVNS_DV);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.checkBoxAssociatedFiles);
            this.groupBox2.Location = new System.Drawing.Point(12, 84);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(960, 366);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "File Version Number Shifter";
            // 
            // buttonClearFiles
            // 
            this.buttonClearFiles.Location = new System.Drawing.Point(6, 147);
            this.buttonClearFiles.Name = "buttonClearFiles";
            this.buttonClearFiles.Size = new System.Drawing.Size(133, 23);
            this.buttonClearFiles.TabIndex = 10;
            this.buttonClearFiles.Text = "Clear Files";
            this.buttonClearFiles.UseVisualStyleBackColor = true;
            this.buttonClearFiles.Click += new System.EventHandler(this.buttonClearFiles_Click);
            // 
            // labelParse
            // 
            this.labelParse.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )));
            this.labelParse.AutoSize = true;
            this.labelParse.Location = new System.Drawing.Point(152, 340);
            this.labelParse.Name = "labelParse";
            this.labelParse.Size = new System.Drawing.Size(349, 13);
            this.labelParse.TabIndex = 9;
            this.labelParse.Text = "Files that will be parsed for associated files: bch, ent, fmf, ord, pff, xtb, xts";
            // 
            // labelEncoding
            // 
            this.labelEncoding.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )));
            this.labelEncoding.AutoSize = true;
            this.labelEncoding.Location = new System.Drawing.Point(152, 323);
            this.labelEncoding.Name = "labelEncoding";
            this.labelEncoding.Size = new System.Drawing.Size(224, 13);
            this.labelEncoding.TabIndex = 8;
            this.labelEncoding.Text = "Encoding changes: apc, app, log, lst, mgf, not";
            // 
            // label5
            // 
            this.label5.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(152, 306);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(602, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Version and encoding (if necessary) changes: anm, bch, cmp, dcf, ent, exf, fmf, m" +
                "ap, mdf, ord, pff, qsf, ssf, sts, tbw, trs, xtb, xts";
            // 
            // listViewFiles
            // 
            this.listViewFiles.AllowDrop = true;
            this.listViewFiles.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right )));
            this.listViewFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listViewFiles.FullRowSelect = true;
            this.listViewFiles.HideSelection = false;
            this.listViewFiles.Location = new System.Drawing.Point(152, 44);
            this.listViewFiles.Name = "listViewFiles";
            this.listViewFiles.Size = new System.Drawing.Size(800, 255);
            this.listViewFiles.TabIndex = 3;
            this.listViewFiles.UseCompatibleStateImageBehavior = false;
            this.listViewFiles.View = System.Windows.Forms.View.Details;
            this.listViewFiles.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewFiles_ColumnClick);
            this.listViewFiles.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewFiles_DragDrop);
            this.listViewFiles.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewFiles_DragEnter);
            this.listViewFiles.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewFiles_KeyUp);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "File";
            this.columnHeader1.Width = 426;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Version";
            this.columnHeader2.Width = 85;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Encoding";
            this.columnHeader3.Width = 84;
            // 
            // buttonCVN
            // 
            this.buttonCVN.Location = new System.Drawing.Point(6, 119);
            this.buttonCVN.Name = "buttonCVN";
            this.buttonCVN.Size = new System.Drawing.Size(133, 23);
            this.buttonCVN.TabIndex = 1;
            this.buttonCVN.Text = "Change Version Number";
            this.buttonCVN.UseVisualStyleBackColor = true;
            this.buttonCVN.Click += new System.EventHandler(this.buttonCVN_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(149, 25);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(423, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Drag files onto the box (UTF-8 files will be converted to ANSI for versions 4.1 an" +
                "d below)";
            // 
            // listBoxFVNS_DV
            // 
            this.listBoxFVNS_DV.FormattingEnabled = true;
            this.listBoxFVNS_DV.Location = new System.Drawing.Point(6, 44);
            this.listBoxFVNS_DV.Name = "listBoxFVNS_DV";
            this.listBoxFVNS_DV.Size = new System.Drawing.Size(133, 69);
            this.listBoxFVNS_DV.TabIndex = 0;
            this.listBoxFVNS_DV.SelectedIndexChanged += new System.EventHandler(this.listBoxFVNS_DV_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(83, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Desired version:";
            // 
            // checkBoxAssociatedFiles
            // 
            this.checkBoxAssociatedFiles.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right )));
            this.checkBoxAssociatedFiles.AutoSize = true;
            this.checkBoxAssociatedFiles.Checked = true;
            this.checkBoxAssociatedFiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAssociatedFiles.Location = new System.Drawing.Point(785, 25);
            this.checkBoxAssociatedFiles.Name = "checkBoxAssociatedFiles";
            this.checkBoxAssociatedFiles.Size = new System.Drawing.Size(170, 17);
            this.checkBoxAssociatedFiles.TabIndex = 2;
            this.checkBoxAssociatedFiles.Text = "Load associated files (on drag)";
            this.checkBoxAssociatedFiles.UseVisualStyleBackColor = true;
            this.checkBoxAssociatedFiles.CheckedChanged += new System.EventHandler(this.checkBoxAssociatedFiles_CheckedChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 464);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Icon = ( ( System.Drawing.Icon )( resources.GetObject("$this.Icon") ));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CSPro Version Shifter";
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox checkBoxAssociatedFiles;
        private System.Windows.Forms.ListBox listBoxFVNS_DV;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button buttonFAS;
        private System.Windows.Forms.Button buttonCVN;
        private System.Windows.Forms.ListView listViewFiles;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Label labelParse;
        private System.Windows.Forms.Label labelEncoding;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button buttonClearFiles;
        private System.Windows.Forms.Label labelFAS_CV;
        private System.Windows.Forms.ComboBox comboBoxFAS_DV;
    }
}
