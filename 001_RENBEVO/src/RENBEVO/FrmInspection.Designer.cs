namespace RENBEVO
{
    partial class FrmInspection
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmInspection));
            this.lbtxtOutput = new System.Windows.Forms.Label();
            this.btnReaddata = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnPassportReaddata = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbphoto = new System.Windows.Forms.PictureBox();
            this.lbCardsatus = new System.Windows.Forms.Label();
            this.lbReadername = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnLoadDefaultPort = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pbCardsatus = new System.Windows.Forms.PictureBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btngetReaderID = new System.Windows.Forms.Button();
            this.txtReaderID = new System.Windows.Forms.TextBox();
            this.ckkAutoRunApp = new System.Windows.Forms.CheckBox();
            this.ckkWebSocketPause = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.btngetPPReaderID = new System.Windows.Forms.Button();
            this.txtPPReaderID = new System.Windows.Forms.TextBox();
            this.Combo_ReaderList = new System.Windows.Forms.ComboBox();
            this.Combo_PPReaderList = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lbPPReadername = new System.Windows.Forms.Label();
            this.pbPassportsatus = new System.Windows.Forms.PictureBox();
            this.lbPassportsatus = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbphoto)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCardsatus)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPassportsatus)).BeginInit();
            this.SuspendLayout();
            // 
            // lbtxtOutput
            // 
            this.lbtxtOutput.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.lbtxtOutput.Location = new System.Drawing.Point(6, 6);
            this.lbtxtOutput.Name = "lbtxtOutput";
            this.lbtxtOutput.Size = new System.Drawing.Size(365, 97);
            this.lbtxtOutput.TabIndex = 0;
            // 
            // btnReaddata
            // 
            this.btnReaddata.Location = new System.Drawing.Point(24, 137);
            this.btnReaddata.Name = "btnReaddata";
            this.btnReaddata.Size = new System.Drawing.Size(180, 25);
            this.btnReaddata.TabIndex = 2;
            this.btnReaddata.Text = "Card Reading Test";
            this.btnReaddata.UseVisualStyleBackColor = true;
            this.btnReaddata.Click += new System.EventHandler(this.btnReddata_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnPassportReaddata);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.btnReaddata);
            this.groupBox1.Controls.Add(this.pbphoto);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.groupBox1.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.groupBox1.Location = new System.Drawing.Point(24, 128);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(531, 172);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Thai ID Card Data";
            // 
            // btnPassportReaddata
            // 
            this.btnPassportReaddata.Location = new System.Drawing.Point(220, 137);
            this.btnPassportReaddata.Name = "btnPassportReaddata";
            this.btnPassportReaddata.Size = new System.Drawing.Size(180, 25);
            this.btnPassportReaddata.TabIndex = 4;
            this.btnPassportReaddata.Text = "Passport Reading Test";
            this.btnPassportReaddata.UseVisualStyleBackColor = true;
            this.btnPassportReaddata.Click += new System.EventHandler(this.btnPassportReaddata_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.lbtxtOutput);
            this.panel1.Location = new System.Drawing.Point(24, 18);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(378, 113);
            this.panel1.TabIndex = 3;
            // 
            // pbphoto
            // 
            this.pbphoto.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pbphoto.Location = new System.Drawing.Point(417, 18);
            this.pbphoto.Name = "pbphoto";
            this.pbphoto.Size = new System.Drawing.Size(98, 117);
            this.pbphoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbphoto.TabIndex = 1;
            this.pbphoto.TabStop = false;
            // 
            // lbCardsatus
            // 
            this.lbCardsatus.AutoSize = true;
            this.lbCardsatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.lbCardsatus.ForeColor = System.Drawing.Color.Orange;
            this.lbCardsatus.Location = new System.Drawing.Point(40, 92);
            this.lbCardsatus.Name = "lbCardsatus";
            this.lbCardsatus.Size = new System.Drawing.Size(114, 13);
            this.lbCardsatus.TabIndex = 4;
            this.lbCardsatus.Text = "Card Status: Unknown";
            // 
            // lbReadername
            // 
            this.lbReadername.AutoSize = true;
            this.lbReadername.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.lbReadername.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.lbReadername.Location = new System.Drawing.Point(19, 70);
            this.lbReadername.Name = "lbReadername";
            this.lbReadername.Size = new System.Drawing.Size(90, 13);
            this.lbReadername.TabIndex = 6;
            this.lbReadername.Text = "Reader not found";
            // 
            // txtPort
            // 
            this.txtPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.txtPort.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.txtPort.Location = new System.Drawing.Point(78, 21);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(52, 20);
            this.txtPort.TabIndex = 7;
            this.txtPort.Text = "14820";
            this.txtPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
            this.txtPort.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtPort_KeyUp);
            this.txtPort.Leave += new System.EventHandler(this.txtPort_Leave);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "WS Port:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnLoadDefaultPort);
            this.groupBox2.Controls.Add(this.btnSave);
            this.groupBox2.Controls.Add(this.txtPort);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.groupBox2.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.groupBox2.Location = new System.Drawing.Point(24, 431);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(531, 55);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "WebSocket Connection";
            // 
            // btnLoadDefaultPort
            // 
            this.btnLoadDefaultPort.Location = new System.Drawing.Point(355, 18);
            this.btnLoadDefaultPort.Name = "btnLoadDefaultPort";
            this.btnLoadDefaultPort.Size = new System.Drawing.Size(94, 25);
            this.btnLoadDefaultPort.TabIndex = 12;
            this.btnLoadDefaultPort.Text = "Default Port";
            this.btnLoadDefaultPort.UseVisualStyleBackColor = true;
            this.btnLoadDefaultPort.Click += new System.EventHandler(this.btnLoadDefaultPort_Click);
            this.btnLoadDefaultPort.MouseLeave += new System.EventHandler(this.btnLoadDefaultPort_MouseLeave);
            this.btnLoadDefaultPort.MouseHover += new System.EventHandler(this.btnLoadDefaultPort_MouseHover);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(455, 18);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(60, 25);
            this.btnSave.TabIndex = 11;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // pbCardsatus
            // 
            this.pbCardsatus.BackColor = System.Drawing.Color.Orange;
            this.pbCardsatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pbCardsatus.Location = new System.Drawing.Point(23, 91);
            this.pbCardsatus.Name = "pbCardsatus";
            this.pbCardsatus.Size = new System.Drawing.Size(15, 15);
            this.pbCardsatus.TabIndex = 5;
            this.pbCardsatus.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btngetReaderID);
            this.groupBox3.Controls.Add(this.txtReaderID);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.groupBox3.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.groupBox3.Location = new System.Drawing.Point(24, 306);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(531, 55);
            this.groupBox3.TabIndex = 12;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Reader ID";
            // 
            // btngetReaderID
            // 
            this.btngetReaderID.Location = new System.Drawing.Point(19, 18);
            this.btngetReaderID.Name = "btngetReaderID";
            this.btngetReaderID.Size = new System.Drawing.Size(114, 25);
            this.btngetReaderID.TabIndex = 11;
            this.btngetReaderID.Text = "Get Reader ID";
            this.btngetReaderID.UseVisualStyleBackColor = true;
            this.btngetReaderID.Click += new System.EventHandler(this.btngetReaderID_Click);
            // 
            // txtReaderID
            // 
            this.txtReaderID.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.txtReaderID.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.txtReaderID.Location = new System.Drawing.Point(144, 21);
            this.txtReaderID.Name = "txtReaderID";
            this.txtReaderID.Size = new System.Drawing.Size(374, 20);
            this.txtReaderID.TabIndex = 7;
            // 
            // ckkAutoRunApp
            // 
            this.ckkAutoRunApp.AutoSize = true;
            this.ckkAutoRunApp.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.ckkAutoRunApp.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.ckkAutoRunApp.Location = new System.Drawing.Point(21, 18);
            this.ckkAutoRunApp.Name = "ckkAutoRunApp";
            this.ckkAutoRunApp.Size = new System.Drawing.Size(259, 17);
            this.ckkAutoRunApp.TabIndex = 13;
            this.ckkAutoRunApp.Text = "Auto start RENBEVO Agent on Windows startup";
            this.ckkAutoRunApp.UseVisualStyleBackColor = true;
            this.ckkAutoRunApp.CheckedChanged += new System.EventHandler(this.ckkAutoRunApp_CheckedChanged);
            // 
            // ckkWebSocketPause
            // 
            this.ckkWebSocketPause.AutoSize = true;
            this.ckkWebSocketPause.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.ckkWebSocketPause.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.ckkWebSocketPause.Location = new System.Drawing.Point(21, 39);
            this.ckkWebSocketPause.Name = "ckkWebSocketPause";
            this.ckkWebSocketPause.Size = new System.Drawing.Size(149, 17);
            this.ckkWebSocketPause.TabIndex = 14;
            this.ckkWebSocketPause.Text = "Pause the WebSocket";
            this.ckkWebSocketPause.UseVisualStyleBackColor = true;
            this.ckkWebSocketPause.CheckedChanged += new System.EventHandler(this.ckkWebSocketPause_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.ckkAutoRunApp);
            this.groupBox4.Controls.Add(this.ckkWebSocketPause);
            this.groupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.groupBox4.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.groupBox4.Location = new System.Drawing.Point(24, 492);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(530, 60);
            this.groupBox4.TabIndex = 15;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Agent Operation";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.btngetPPReaderID);
            this.groupBox5.Controls.Add(this.txtPPReaderID);
            this.groupBox5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.groupBox5.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.groupBox5.Location = new System.Drawing.Point(23, 367);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(531, 55);
            this.groupBox5.TabIndex = 13;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "PPReader ID";
            // 
            // btngetPPReaderID
            // 
            this.btngetPPReaderID.Location = new System.Drawing.Point(19, 18);
            this.btngetPPReaderID.Name = "btngetPPReaderID";
            this.btngetPPReaderID.Size = new System.Drawing.Size(114, 25);
            this.btngetPPReaderID.TabIndex = 11;
            this.btngetPPReaderID.Text = "Get PPReader ID";
            this.btngetPPReaderID.UseVisualStyleBackColor = true;
            this.btngetPPReaderID.Click += new System.EventHandler(this.btngetPPReaderID_Click);
            // 
            // txtPPReaderID
            // 
            this.txtPPReaderID.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.txtPPReaderID.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.txtPPReaderID.Location = new System.Drawing.Point(144, 21);
            this.txtPPReaderID.Name = "txtPPReaderID";
            this.txtPPReaderID.Size = new System.Drawing.Size(374, 20);
            this.txtPPReaderID.TabIndex = 7;
            // 
            // Combo_ReaderList
            // 
            this.Combo_ReaderList.FormattingEnabled = true;
            this.Combo_ReaderList.Location = new System.Drawing.Point(16, 37);
            this.Combo_ReaderList.Name = "Combo_ReaderList";
            this.Combo_ReaderList.Size = new System.Drawing.Size(269, 21);
            this.Combo_ReaderList.TabIndex = 16;
            this.Combo_ReaderList.DropDown += new System.EventHandler(this.Combo_ReaderList_DropDown);
            this.Combo_ReaderList.SelectedValueChanged += new System.EventHandler(this.Combo_ReaderList_SelectedValueChanged);
            // 
            // Combo_PPReaderList
            // 
            this.Combo_PPReaderList.FormattingEnabled = true;
            this.Combo_PPReaderList.Location = new System.Drawing.Point(298, 37);
            this.Combo_PPReaderList.Name = "Combo_PPReaderList";
            this.Combo_PPReaderList.Size = new System.Drawing.Size(269, 21);
            this.Combo_PPReaderList.TabIndex = 17;
            this.Combo_PPReaderList.DropDown += new System.EventHandler(this.Combo_PPReaderList_DropDown);
            this.Combo_PPReaderList.SelectedValueChanged += new System.EventHandler(this.Combo_PPReaderList_SelectedValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.label2.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.label2.Location = new System.Drawing.Point(15, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 17);
            this.label2.TabIndex = 18;
            this.label2.Text = "Card Reader";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.label3.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.label3.Location = new System.Drawing.Point(295, 17);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(130, 17);
            this.label3.TabIndex = 19;
            this.label3.Text = "Passport Reader";
            // 
            // lbPPReadername
            // 
            this.lbPPReadername.AutoSize = true;
            this.lbPPReadername.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.lbPPReadername.ForeColor = System.Drawing.Color.MediumSlateBlue;
            this.lbPPReadername.Location = new System.Drawing.Point(301, 70);
            this.lbPPReadername.Name = "lbPPReadername";
            this.lbPPReadername.Size = new System.Drawing.Size(90, 13);
            this.lbPPReadername.TabIndex = 22;
            this.lbPPReadername.Text = "Reader not found";
            // 
            // pbPassportsatus
            // 
            this.pbPassportsatus.BackColor = System.Drawing.Color.Orange;
            this.pbPassportsatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pbPassportsatus.Location = new System.Drawing.Point(305, 91);
            this.pbPassportsatus.Name = "pbPassportsatus";
            this.pbPassportsatus.Size = new System.Drawing.Size(15, 15);
            this.pbPassportsatus.TabIndex = 21;
            this.pbPassportsatus.TabStop = false;
            // 
            // lbPassportsatus
            // 
            this.lbPassportsatus.AutoSize = true;
            this.lbPassportsatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.lbPassportsatus.ForeColor = System.Drawing.Color.Orange;
            this.lbPassportsatus.Location = new System.Drawing.Point(322, 92);
            this.lbPassportsatus.Name = "lbPassportsatus";
            this.lbPassportsatus.Size = new System.Drawing.Size(114, 13);
            this.lbPassportsatus.TabIndex = 20;
            this.lbPassportsatus.Text = "Card Status: Unknown";
            // 
            // FrmInspection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(579, 561);
            this.Controls.Add(this.lbPPReadername);
            this.Controls.Add(this.pbPassportsatus);
            this.Controls.Add(this.lbPassportsatus);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.Combo_PPReaderList);
            this.Controls.Add(this.Combo_ReaderList);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.lbReadername);
            this.Controls.Add(this.pbCardsatus);
            this.Controls.Add(this.lbCardsatus);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(595, 600);
            this.MinimumSize = new System.Drawing.Size(595, 474);
            this.Name = "FrmInspection";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "TDKWz";
            this.Activated += new System.EventHandler(this.FrmInspection_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmSetting_FormClosing);
            this.Load += new System.EventHandler(this.FrmSetting_Load);
            this.DoubleClick += new System.EventHandler(this.FrmInspection_DoubleClick);
            this.Resize += new System.EventHandler(this.FrmSetting_Resize);
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbphoto)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCardsatus)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPassportsatus)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.Label lbtxtOutput;
        public System.Windows.Forms.PictureBox pbphoto;
        private System.Windows.Forms.Button btnReaddata;
        private System.Windows.Forms.GroupBox groupBox1;
        public System.Windows.Forms.Label lbCardsatus;
        public System.Windows.Forms.PictureBox pbCardsatus;
        public System.Windows.Forms.Label lbReadername;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btngetReaderID;
        private System.Windows.Forms.TextBox txtReaderID;
        private System.Windows.Forms.CheckBox ckkAutoRunApp;
        private System.Windows.Forms.Button btnLoadDefaultPort;
        private System.Windows.Forms.CheckBox ckkWebSocketPause;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button btnPassportReaddata;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button btngetPPReaderID;
        private System.Windows.Forms.TextBox txtPPReaderID;
        private System.Windows.Forms.ComboBox Combo_ReaderList;
        private System.Windows.Forms.ComboBox Combo_PPReaderList;
        public System.Windows.Forms.Label label2;
        public System.Windows.Forms.Label label3;
        public System.Windows.Forms.Label lbPPReadername;
        public System.Windows.Forms.PictureBox pbPassportsatus;
        public System.Windows.Forms.Label lbPassportsatus;
    }
}
