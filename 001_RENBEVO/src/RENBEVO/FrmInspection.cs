/*
 * Inspection window for a local agent with two reader channels. It tests a smart-card reader
 * through RDNIDLib.RDDll (connect, read text and photo, disconnect) and a COM-port passport reader
 * through PRITATIA.EW_RD (read MRZ, then pass it to GL_SCR.ELyctis). It also edits the WebSocket
 * port and the Windows autostart entry, saving both to a .conf file beside the executable. State
 * is shared with the rest of the program through static fields on GL_SCR and OBNENO.virtualUI.
 * FrmInspection_Activated writes GL_SCR.FormActive, and that value gates the reader-selection and
 * passport-display handlers. A 500 ms timer turns the manual read buttons off while either
 * auto-read flag is set.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;

namespace RENBEVO
{
    public partial class FrmInspection : Form
    {
        /// <summary>
        /// Re-entry guard for btnReddata_Click, so a second click cannot start another
        /// connect/read/disconnect cycle while one is running.
        /// </summary>
        private bool ReadBusy;
        /// <summary>
        /// True while the pointer is over the Default Port button. txtPort_Leave reads it to skip
        /// its port-range warning when focus leaves the box because that button is being clicked.
        /// </summary>
        private bool DefaultPort_MouseHover;
        private string ReaderNameOld;
        /// <summary>
        /// Remembers which enabled state timer1_Tick last applied to the card buttons, so Enabled
        /// is written only when GL_SCR.Autoread changes rather than on every tick.
        /// </summary>
        private bool AutoReadChange;
        /// <summary>
        /// Same edge-tracking as AutoReadChange, but for the passport buttons and
        /// OBNENO.virtualUI.AutoPassportRead_flag.
        /// </summary>
        private bool AutoPPReadChange;
        /// <summary>
        /// Display name of the card reader last chosen in Combo_ReaderList. It is set only while
        /// this form is the active one.
        /// </summary>
        public string Readerselected = string.Empty;
        /// <summary>
        /// COM port name chosen in Combo_PPReaderList. An empty value makes
        /// btnPassportReaddata_Click report that no passport reader was found.
        /// </summary>
        public string PPReaderselected = string.Empty;
        public FrmInspection()
        {      
            this.InitializeComponent();
            // Places the form 408 px above the bottom of the primary working area, when there is
            // room. Example: a working height of 1040 and a form height of 600 give 1008 < 1040,
            // so Top = 1040 - 600 - 408 = 32. Otherwise the else expression reduces to Top = 4.
            if (this.Height + 408 < Screen.PrimaryScreen.WorkingArea.Height)
                this.Top = Screen.PrimaryScreen.WorkingArea.Height - this.Height - 408;
            else
                this.Top = (Screen.PrimaryScreen.WorkingArea.Height - (this.Height + 408)) - (Screen.PrimaryScreen.WorkingArea.Height - ((this.Height + 408) + 4));
            // Right edge of the form sits 4 px inside the right edge of the working area.
            this.Left = Screen.PrimaryScreen.WorkingArea.Width - this.Width - 4;
            // Registers this instance in GL_SCR.formSetting so other code can reach it.
            // FrmSetting_FormClosing hides the form instead of closing it, which keeps that
            // reference usable.
            GL_SCR.formSetting = this;
			this.Text = Application.ProductName + " - Inspection";
			// Both lists are filled here. Setting SelectedIndex inside them raises the
			// SelectedValueChanged handlers.
			listReader();
            listPPReader();
        }
        
        /// <summary>
        /// Shows passport MRZ text and the face photo in the shared output label and picture box.
        /// Output appears only when this form is the active one and
        /// OBNENO.virtualUI.PPRead_int_Flag is set, which btnPassportReaddata_Click does.
        /// </summary>
        public void DisplayPPDataInspection(string Mrz, string Emrz, byte[] bytesPhoto_Face)
        {
            if (GL_SCR.FormActive == "FrmInspection")
            {
                if (OBNENO.virtualUI.PPRead_int_Flag)
                {
                    GL_SCR.formMain.Label_SetText(lbtxtOutput, "");
                    pbphoto.Image = null;
                    // The Emrz text is preferred. Mrz is shown only when Emrz is null or empty.
                    if ((Emrz != "") && (Emrz != null))
                    {
                        GL_SCR.formMain.Label_SetText(lbtxtOutput, Emrz);
                    }
                    else
                    {
                        GL_SCR.formMain.Label_SetText(lbtxtOutput, Mrz);
                    }
                    if (bytesPhoto_Face != null)
                    {
                        // The MemoryStream is not disposed. GDI+ requires the source stream to
                        // stay open for as long as an Image made by Image.FromStream is used.
                        Image SnapshotIdImage = Image.FromStream(new MemoryStream(bytesPhoto_Face));
                        pbphoto.Image = SnapshotIdImage;
                    }
                }
			}
        }
        
        /// <summary>
        /// Mirrors a card reader's state into the card widgets. status true means a card is present
        /// (green), false means absent (red), and null means unknown (orange). The value is also
        /// stored in GL_SCR.glstatus.
        /// </summary>
        public void UpdateCardstatus(string Readername, bool? status) 
		{
            if (Combo_ReaderList.Items.Count > 0)
            {
                // FindString returns the first item that starts with Readername, ignoring case, or
                // -1 when none does.
                int itemIndex = Combo_ReaderList.FindString(Readername);
                if (itemIndex != -1)
                {
                    // Changing SelectedIndex raises Combo_ReaderList_SelectedValueChanged, which
                    // may call selectReader for this name.
                    Combo_ReaderList.SelectedIndex = itemIndex;
                }
                else
                {
                    // An unknown name replaces the whole list with that single entry. An empty
                    // combo is left untouched.
                    Combo_ReaderList.Items.Clear();
                    Combo_ReaderList.ResetText();
                    Combo_ReaderList.Items.Add(Readername);
                    Combo_ReaderList.SelectedIndex = 0;
                }
            }

		    if (status == true)
		    {
			    lbCardsatus.ForeColor = Color.LimeGreen;
			    pbCardsatus.BackColor = Color.LimeGreen;
			    lbCardsatus.Text = "Card Status: Present";
                // The reader name label is refreshed only in the present case.
                lbReadername.Text = Readername;
            }
		    else if (status == false)
		    {
			    lbCardsatus.ForeColor = Color.Red;
			    pbCardsatus.BackColor = Color.Red;
			    lbCardsatus.Text = "Card Status: Absent";
            }
		    else if (!status.HasValue)
		    {
			    lbCardsatus.ForeColor = Color.Orange;
			    pbCardsatus.BackColor = Color.Orange;
			    lbCardsatus.Text = "Card Status: Unknown";
            }
            GL_SCR.glstatus = status;
        }
        
        /// <summary>
        /// Passport counterpart of UpdateCardstatus. The combo update is posted from a new thread
        /// through Invoke, so it can run after the status labels below have already changed. Labels
        /// go through GL_SCR.formMain.Label_SetText.
        /// </summary>
        public void UpdatePassportstatus(string Readername, bool? status)
        {
            string comboBoxText = "";
            // Invoke blocks the caller until the UI thread has run the delegate.
            Invoke(new MethodInvoker(() =>
            {
                comboBoxText = Combo_PPReaderList.Text;
            }));
            new System.Threading.Thread(() =>
            {
                Invoke(new MethodInvoker(() =>
                {
                    if (Combo_PPReaderList.Items.Count > 0)
                    {
                        int itemIndex = Combo_PPReaderList.FindString(Readername);
                        if (itemIndex != -1)
                        {
                            Combo_PPReaderList.SelectedIndex = itemIndex;
                        }
                        else
                        {
                            Combo_PPReaderList.Items.Clear();
                            Combo_PPReaderList.ResetText();
                            Combo_PPReaderList.Items.Add(Readername);
                            Combo_PPReaderList.SelectedIndex = 0;
                        }
                    }
                }));
            }).Start();
            if (status == true)
            {
                lbPassportsatus.ForeColor = Color.LimeGreen;
                pbPassportsatus.BackColor = Color.LimeGreen;
                GL_SCR.formMain.Label_SetText(lbPassportsatus, "Card Status: Present");
                // Unlike the card version, the reader name label is also updated for the absent
                // case. It is left unchanged only when status is unknown.
                GL_SCR.formMain.Label_SetText(lbPPReadername, Readername);
            }
            else if (status == false)
            {
                lbPassportsatus.ForeColor = Color.Red;
                pbPassportsatus.BackColor = Color.Red;
                GL_SCR.formMain.Label_SetText(lbPassportsatus, "Card Status: Absent");
                GL_SCR.formMain.Label_SetText(lbPPReadername, Readername);
            }
            else if (!status.HasValue)
            {
                lbPassportsatus.ForeColor = Color.Orange;
                pbPassportsatus.BackColor = Color.Orange;
                GL_SCR.formMain.Label_SetText(lbPassportsatus, "Card Status: Unknown");
            }
        }
        
        private void FrmSetting_Load(object sender, EventArgs e)
		{
            // A minimized form is restored before the settings are loaded into it.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }
			txtPort.Text = GL_SCR.glport.ToString();
			// Setting Checked to true raises ckkAutoRunApp_CheckedChanged, which writes the
			// registry and the config file. When the value is 0 the box is already unchecked and
			// no event fires. Any value other than 0 or 1 leaves the box as it is.
			if (GL_SCR.glAutoRunApp == 1)
				ckkAutoRunApp.Checked = true;
			else if (GL_SCR.glAutoRunApp == 0)
				ckkAutoRunApp.Checked = false;
		}
        
        /// <summary>
        /// Rebuilds Combo_ReaderList from the reader list. It first disconnects any card and
        /// deselects the reader, so every call drops the current selection.
        /// Combo_ReaderList_DropDown runs this each time the list is opened.
        /// </summary>
        private void listReader()
        {
            if (RDNIDLib.RDDll.connect_card)
            {
                RDNIDLib.RDDll.disconnectCard();
            }
            if (RDNIDLib.RDDll.Reader_Selected)
            {
                RDNIDLib.RDDll.deselectReader();
            }
            GL_SCR.ScardReaderList = null;
            // Row 1 of the returned array holds the display names shown in the combo. Row 0 holds,
            // at the same index, the name passed to selectReader.
            GL_SCR.ScardReaderList = RDNIDLib.RDDll.getReaderListMAPRD();
            string[] list = null;
            if (GL_SCR.ScardReaderList == null)
            {
                // A null list becomes a single "Reader not found" entry. The selection handler
                // finds no index for that text and returns without selecting anything.
                list = new string[1];
                list[0] = "Reader not found";
            }
            else
            {
                list = GL_SCR.ScardReaderList[1];
            }
            Combo_ReaderList.Items.Clear();
            Combo_ReaderList.ResetText();
            foreach (string c in list)
            {
                Combo_ReaderList.Items.Add(c);
            }
            // Selecting the first entry raises Combo_ReaderList_SelectedValueChanged, which
            // reselects that reader when this form is active.
            Combo_ReaderList.SelectedIndex = 0;
        }
        
        private void Thread_listReader()
        {
            if (RDNIDLib.RDDll.connect_card)
            {
                RDNIDLib.RDDll.disconnectCard();
            }
            if (RDNIDLib.RDDll.Reader_Selected)
            {
                RDNIDLib.RDDll.deselectReader();
            }
            GL_SCR.ScardReaderList = null;
            GL_SCR.ScardReaderList = RDNIDLib.RDDll.getReaderListMAPRD();
            string[] list = null;
            if (GL_SCR.ScardReaderList == null)
            {
                list = new string[1];
                list[0] = "Reader not found";
            }
            else
            {
                list = GL_SCR.ScardReaderList[1];
            }
            string comboBox1Text = "";
            Invoke(new MethodInvoker(() =>
            {
                comboBox1Text = Combo_ReaderList.Text;
            }));
            new System.Threading.Thread(() =>
            {
                Invoke(new MethodInvoker(() =>
                {
                    Combo_ReaderList.Items.Clear();
                    Combo_ReaderList.ResetText();
                    foreach (string c in list)
                    {
                        Combo_ReaderList.Items.Add(c);
                    }
                }));
            }).Start();
        }
        
        private void Combo_ReaderList_DropDown(object sender, EventArgs e)
        {
            listReader();
        }
        
        /// <summary>
        /// Maps the chosen display name to the reader's row-0 name and selects that reader.
        /// Example: row 1 {"A","B"} and row 0 {"a0","b0"}: choosing "B" gives index 1, so
        /// selectReader("b0") is called. It does nothing unless GL_SCR.FormActive holds this form's
        /// name.
        /// </summary>
        private void Combo_ReaderList_SelectedValueChanged(object sender, EventArgs e)
        {
            if (GL_SCR.FormActive == "FrmInspection")
            {
                Readerselected = Combo_ReaderList.SelectedItem.ToString();
                if (GL_SCR.ScardReaderList == null)
                {
                    // The reader list is fetched again when it was cleared elsewhere. If it is
                    // still null, nothing is selected.
                    GL_SCR.ScardReaderList = RDNIDLib.RDDll.getReaderListMAPRD();
                }
                if (GL_SCR.ScardReaderList == null)
                {
                    return;
                }
                int Readernameindex = System.Array.IndexOf(GL_SCR.ScardReaderList[1], Readerselected);
                if (Readernameindex == -1)
                {
                    return;
                }
                string ReaderPdname = (GL_SCR.ScardReaderList[0])[Readernameindex];
                RDNIDLib.RDDll.selectReader(ReaderPdname);
                // A negative ErrorCode is shown in a message box, but the name label is still
                // updated afterwards.
                if (RDNIDLib.RDDll.ErrorCode < 0)
                {
                    MessageBox.Show("Error: " + RDNIDLib.RDDll.ErrorCode, Application.ProductName + " - Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                lbReadername.Text = Readerselected;
            }
        }
        
        /// <summary>
        /// Manual card read, done on the UI thread. It connects to the card, reads the text,
        /// optionally reads extra text when GL_SCR.Z_Mode is set, then reads the photo. Each step
        /// runs only if ErrorCode is still 0, and the card is disconnected at the end whatever
        /// happened.
        /// </summary>
        private void btnReddata_Click(object sender, EventArgs e)
        {
            if (GL_SCR.Global_Readername != null)
            {
                if (!ReadBusy)
                {
                    ReadBusy = true;
                    lbtxtOutput.Text = "";
                    pbphoto.Image = null;
                    // The pause and Refresh let the cleared label and picture box repaint before
                    // the blocking reader calls begin.
                    Thread.Sleep(200);
                    Refresh();
                    RDNIDLib.RDDll.connectCard();
                    if (RDNIDLib.RDDll.ErrorCode == 0)
                    {
                        lbtxtOutput.Text = RDNIDLib.RDDll.GetNIDData().Replace(" ", "");
                        if (RDNIDLib.RDDll.ErrorCode == 0)
                        {
                            if (GL_SCR.Z_Mode)
                            {
                                lbtxtOutput.Text += "\r\n \r\n" + RDNIDLib.RDDll.GetSTextZD();
                            }
                            byte[] bytesPhoto = RDNIDLib.RDDll.GetNIDPicture();
                            if (RDNIDLib.RDDll.ErrorCode == 0)
                            {
                                Image SnapshotIdImage = Image.FromStream(new MemoryStream(bytesPhoto));
                                // The photo is scaled to the picture box minus 2 px for its
                                // Fixed3D border: the 98x117 box gets a 96x115 bitmap.
                                Bitmap bmp = new Bitmap(SnapshotIdImage, pbphoto.Width - 2, pbphoto.Height - 2);
                                pbphoto.Image = bmp;
                            }
                        }
                    }
                    // A single check after the chain reports whichever step failed first, because
                    // later steps are skipped once ErrorCode is nonzero.
                    if (RDNIDLib.RDDll.ErrorCode != 0)
                    {
                        lbtxtOutput.Text = "Error: " + RDNIDLib.RDDll.ErrorCode.ToString();
                        MessageBox.Show("Error: " + RDNIDLib.RDDll.ErrorCode.ToString()
                            , Application.ProductName + " - Error"
                            , MessageBoxButtons.OK
                            , MessageBoxIcon.Hand);
                    }
                    RDNIDLib.RDDll.disconnectCard();
                    ReadBusy = false;
                }
            }
            else
            {
                MessageBox.Show("Error: Reader not found"
                    , Application.ProductName + " - Error"
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Hand);
            }
        }
        
        /// <summary>
        /// Writes the card reader's ID into txtReaderID. Only a negative ErrorCode is reported, and
        /// a reader name must be present in GL_SCR.Global_Readername.
        /// </summary>
        private void btngetReaderID_Click(object sender, EventArgs e)
        {
            if (GL_SCR.Global_Readername != null)
            {
                txtReaderID.Text = RDNIDLib.RDDll.GetRidDD();
                if (RDNIDLib.RDDll.ErrorCode < 0)
                {
                    MessageBox.Show("Error: " + RDNIDLib.RDDll.ErrorCode
                        , Application.ProductName + " - Error"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Hand);
                }
            }
            else
            {
                MessageBox.Show("Error: Reader not found"
                    , Application.ProductName + " - Error"
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Hand);
            }
        }
        
        /// <summary>
        /// Fills Combo_PPReaderList synchronously from the COM port list. The raw result, which may
        /// be null, is stored in OBNENO.virtualUI.g_comportlist before the "Reader not found"
        /// placeholder is put in its place.
        /// </summary>
        private void listPPReader()
        {
            string[] listComPort = PRITATIA.EW_RD.getComPortList();
            OBNENO.virtualUI.g_comportlist = listComPort;

            if (listComPort == null)
            {
                listComPort = new string[1];
                listComPort[0] = "Reader not found";
            }
            Combo_PPReaderList.Items.Clear();
            Combo_PPReaderList.ResetText();
            foreach (string c in listComPort)
            {
                Combo_PPReaderList.Items.Add(c);
            }
            Combo_PPReaderList.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Worker-thread version of listPPReader used by the dropdown. The list is fetched off the
        /// UI thread, and BeginInvoke adds the items and re-enables the form. No SelectedIndex is
        /// set here, so the previous selection is not restored.
        /// </summary>
        private void Thread_listPPReader()
        {
            string[] listComPort = PRITATIA.EW_RD.getComPortList();
            OBNENO.virtualUI.g_comportlist = listComPort;

            if (listComPort == null)
            {
                listComPort = new string[1];
                listComPort[0] = "Reader not found";
            }
            Combo_PPReaderList.BeginInvoke(new MethodInvoker(() =>
            {
                for (int i = 0; i < listComPort.Length; i++)
                {
                    Combo_PPReaderList.Items.Add(listComPort[i]);
                }
                this.Enabled = true;
            }));
        }
        
        /// <summary>
        /// Disables the whole form and empties the combo before starting the port scan.
        /// Thread_listPPReader turns the form back on once the new items have been added.
        /// </summary>
        private void Combo_PPReaderList_DropDown(object sender, EventArgs e)
        {
            this.Enabled = false;  // Disable parent form
            Combo_PPReaderList.Items.Clear();
            Combo_PPReaderList.ResetText();
            Thread aThread = new Thread(new ThreadStart(this.Thread_listPPReader));
            aThread.Start();
        }
        
        /// <summary>
        /// Stores the chosen port, including the "Reader not found" placeholder text, as
        /// PPReaderselected and shows it in the reader name label.
        /// </summary>
        private void Combo_PPReaderList_SelectedValueChanged(object sender, EventArgs e)
        {
            PPReaderselected = Combo_PPReaderList.SelectedItem.ToString();
            lbPPReadername.Text = Combo_PPReaderList.SelectedItem.ToString();
        }
        
        /// <summary>
        /// Manual passport read. Setting PPRead_int_Flag lets DisplayPPDataInspection render the
        /// result. Auto-read is switched off first, then the MRZ is read from the selected port.
        /// </summary>
        private void btnPassportReaddata_Click(object sender, EventArgs e)
        {
            OBNENO.virtualUI.PPRead_int_Flag = true;
            lbtxtOutput.Text = "";
            pbphoto.Image = null;
            if (PPReaderselected != "")
            {
                PRITATIA.EW_RD.ely_setAutoReadPassport(false);
                string mrz_data = PRITATIA.EW_RD.ReadMRZ(PPReaderselected);
                // An MRZ that is empty once CRLF pairs are removed counts as a failed read.
                // PPStatus 0 or 1 maps to reader-not-found, 2 maps to the MRZ read error, and any
                // other value reports error 0.
                if (mrz_data.Replace("\r\n", "") == "")
                {
                    int err = 0;
                    if ((OBNENO.virtualUI.PPStatus == 0)
                        || (OBNENO.virtualUI.PPStatus == 1))
                    {
                        err = ReturnCode.WP_PASSPORT_READER_NOT_FOUND;
                    }
                    else if (OBNENO.virtualUI.PPStatus == 2)
                    {
                        err = ReturnCode.WA_AGENT_READ_MRZ_ERROR;
                    }
                    MessageBox.Show("Error: " + err
                       , Application.ProductName + " - Error"
                       , MessageBoxButtons.OK
                       , MessageBoxIcon.Hand);
                }
                else
                    GL_SCR.ELyctis.ReadMrz(mrz_data);
            }
            else
            {
                MessageBox.Show("Error: " + ReturnCode.WP_PASSPORT_READER_NOT_FOUND
                       , Application.ProductName + " - Error"
                       , MessageBoxButtons.OK
                       , MessageBoxIcon.Hand);
            }
        }
        
        /// <summary>
        /// Shows the passport reader ID for the current PPReaderselected. Only a negative
        /// _getRidRetCode is reported.
        /// </summary>
        private void btngetPPReaderID_Click(object sender, EventArgs e)
        {
            txtPPReaderID.Text = PRITATIA.EW_RD.getRidPW(PPReaderselected);
            if (PRITATIA.EW_RD._getRidRetCode < 0)
            {
                MessageBox.Show("Error: " + PRITATIA.EW_RD._getRidRetCode
                    , Application.ProductName + " - Error"
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Hand);
            }
        }
        
        /// <summary>
        /// Applies and saves the settings. int.Parse throws on empty text, on a '.', or on a value
        /// out of int range; the catch shows that message and nothing is saved. The config line
        /// order is port, autorun, then AutoUpdateLicense_Flag. The WebSocket is restarted through
        /// GL_SCR.formMain.StartWebsocket afterwards.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                GL_SCR.glport = int.Parse(txtPort.Text);
                GL_SCR.glpath = RENBEVOUtility.Utility.path;
                GL_SCR.glAutoRunApp = (int)ckkAutoRunApp.CheckState;
                RENBEVOUtility.Utility.Saveconfig(Application.StartupPath + "\\" + RENBEVOUtility.Utility.appfileName + ".conf",
                   GL_SCR.glport.ToString(),
                   GL_SCR.glAutoRunApp.ToString(),
                   GL_SCR.AutoUpdateLicense_Flag.ToString());
                GL_SCR.formMain.StartWebsocket(false);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, RENBEVOUtility.Utility.GetProductname() + " - Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        
		/// <summary>
		/// A user close only hides the form, so the instance in GL_SCR.formSetting survives. Closes
		/// for any other reason, such as application exit, go ahead.
		/// </summary>
		private void FrmSetting_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				this.Hide();
			}
		}
        
        /// <summary>
        /// Minimizing is turned into hide. The state is set back to Normal first, so the next Show
        /// brings the form back unminimized.
        /// </summary>
        private void FrmSetting_Resize(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
                this.Hide();
            }
        }
        
        /// <summary>
        /// Keeps the registry value named after ProductName in step with the checkbox. When
        /// checked, the quoted executable path is written only if it is missing or different. When
        /// unchecked, the value is deleted only if it exists. The config file is rewritten every
        /// time, with the current GL_SCR.glport rather than the text in the port box.
        /// </summary>
        private void ckkAutoRunApp_CheckedChanged(object sender, EventArgs e)
        {
            Object objGetSetAllow = RENBEVOUtility.Utility.registry.GetValue(this.ProductName);
            string valAppAuto = (string)objGetSetAllow;
            string strIDWAPPPath = "\"" + Application.ExecutablePath + "\"";
            if (ckkAutoRunApp.Checked == true)
            {
                GL_SCR.glAutoRunApp = 1;
                if (objGetSetAllow == null)
                {
                    RENBEVOUtility.Utility.registry.SetValue(this.ProductName, strIDWAPPPath);
                }
                else
                {
                    if (valAppAuto != strIDWAPPPath)
                    {
                        RENBEVOUtility.Utility.registry.SetValue(this.ProductName, strIDWAPPPath);
                    }
                }
            }
            else if (ckkAutoRunApp.Checked == false)
            {
                GL_SCR.glAutoRunApp = 0;
                if (objGetSetAllow != null)
                {
                    RENBEVOUtility.Utility.registry.DeleteValue(this.ProductName);
                }
            }
            RENBEVOUtility.Utility.Saveconfig(Application.StartupPath + "\\" + RENBEVOUtility.Utility.appfileName + ".conf",
                GL_SCR.glport.ToString(),
                GL_SCR.glAutoRunApp.ToString(),
                GL_SCR.AutoUpdateLicense_Flag.ToString());
        }
        
        /// <summary>
        /// Only fills in the default port and updates GL_SCR fields. Nothing is written to disk
        /// until Save is clicked.
        /// </summary>
        private void btnLoadDefaultPort_Click(object sender, EventArgs e)
        {
            txtPort.Text = RENBEVOUtility.Utility._port.ToString();
            GL_SCR.glpath = RENBEVOUtility.Utility.path;
            GL_SCR.glAutoRunApp = (int)ckkAutoRunApp.CheckState;
        }
        
        /// <summary>
        /// Allows digits, Backspace, Enter and '.'. Any other key is blocked and a warning is
        /// shown. Example: with "70000" or "0" already in the box, every further digit is blocked
        /// by the range check above.
        /// </summary>
        private void txtPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            char key = e.KeyChar;
            // The range check looks at the text before the new key is added, when that text is a
            // whole number. Backspace is never blocked by it.
            if (((key >= '0') && (key <= '9')) && int.TryParse(txtPort.Text, out _))
            {
                if (int.Parse(txtPort.Text) > 65535)
                {
                    e.Handled = true;
                    return;
                }
                else if (int.Parse(txtPort.Text) < 1)
                {
                    e.Handled = true;
                    return;
                }
            }
            switch (e.KeyChar)
            {
                case (char)Keys.Back:
                case (char)Keys.Enter:
                case '.':
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    e.Handled = false;
                    break;
                default:
                    e.Handled = true;
                    System.Windows.Forms.MessageBox.Show("Please enter number only."
                        , Application.ProductName + " - Warning"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Warning);
                    break;
            }
        }
        
        /// <summary>
        /// Catches out-of-range values typed on the numpad. Too low a value is removed with a
        /// simulated Backspace; for example, typing "0" on an empty box warns and then erases it.
        /// Too high a value is only warned about, and focus is returned to the box.
        /// </summary>
        private void txtPort_KeyUp(object sender, KeyEventArgs e)
        {
            // Only numpad digits trigger this check, and only on a whole number.
            if ((e.KeyValue >= (int)Keys.NumPad0) && (e.KeyValue <= (int)Keys.NumPad9) && int.TryParse(txtPort.Text, out _))//numpad
            {
                if (int.Parse(txtPort.Text) > 65535)
                {
                    System.Windows.Forms.MessageBox.Show("WS Port is 1 to 65535 only."
                        , Application.ProductName + " - Warning"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Warning);
                    this.txtPort.Focus();
                }
                else if (int.Parse(txtPort.Text) < 1)
                {
                    System.Windows.Forms.MessageBox.Show("WS Port is 1 to 65535 only."
                        , Application.ProductName + " - Warning"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Warning);
                    System.Windows.Forms.SendKeys.Send("{BACKSPACE}");
                    this.txtPort.Focus();
                }
            }
        }
        
		/// <summary>
		/// Validates the port when focus leaves the box, unless the pointer is over Default Port,
		/// so clicking that button gives no warning for the old text. Empty or non-numeric text,
		/// such as text with '.', also warns. The hover flag is cleared afterwards so the skip
		/// applies to one leave only.
		/// </summary>
		private void txtPort_Leave(object sender, EventArgs e)
        {
            if (DefaultPort_MouseHover == false)
            {
                if (int.TryParse(txtPort.Text, out _))
                {
                    if (int.Parse(txtPort.Text) > 65535)
                    {
                        System.Windows.Forms.MessageBox.Show("WS Port is 1 to 65535 only."
                            , Application.ProductName + " - Warning"
                            , MessageBoxButtons.OK
                            , MessageBoxIcon.Warning);
                        this.txtPort.Focus();
                    }
                    else if (int.Parse(txtPort.Text) < 1)
                    {
                        System.Windows.Forms.MessageBox.Show("WS Port is 1 to 65535 only."
                            , Application.ProductName + " - Warning"
                            , MessageBoxButtons.OK
                            , MessageBoxIcon.Warning);
                        System.Windows.Forms.SendKeys.Send("{BACKSPACE}");
                        this.txtPort.Focus();
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("WS Port is 1 to 65535 only."
                        , Application.ProductName + " - Warning"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Warning);
                    this.txtPort.Focus();
                }
            }
            DefaultPort_MouseHover = false;
        }
        
        private void btnLoadDefaultPort_MouseHover(object sender, EventArgs e)
        {
            DefaultPort_MouseHover = true;
        }
        
        private void btnLoadDefaultPort_MouseLeave(object sender, EventArgs e)
        {
            DefaultPort_MouseHover = false;
        }
        
        /// <summary>
        /// Pausing stops the WebSocket and then sets GL_SCR.WebSocketPause. Resuming waits 500 ms
        /// on the UI thread before restarting it and clearing the flag.
        /// </summary>
        private void ckkWebSocketPause_CheckedChanged(object sender, EventArgs e)
        {
            if (ckkWebSocketPause.Checked)
            {
                GL_SCR.formMain.StoptWebsocket();
                GL_SCR.WebSocketPause = true;
            }
            else
            {
                Thread.Sleep(500);
                GL_SCR.formMain.StartWebsocket(false);
                GL_SCR.WebSocketPause = false;
            }
        }
        
        /// <summary>
        /// Runs every 500 ms. Each block flips its two buttons only when the matching auto-read
        /// flag differs from the state recorded last time.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (GL_SCR.Autoread)
            {
                if (AutoReadChange == false)
                {
                    btnReaddata.Enabled = false;
                    btngetReaderID.Enabled = false;
                    AutoReadChange = true;
                }
            }
            else
            {
                if (AutoReadChange == true)
                {
                    btnReaddata.Enabled = true;
                    btngetReaderID.Enabled = true;
                    AutoReadChange = false;
                }
            }
            if (OBNENO.virtualUI.AutoPassportRead_flag)
            {
                if (AutoPPReadChange == false)
                {
                    btnPassportReaddata.Enabled = false;
                    btngetPPReaderID.Enabled = false;
                    AutoPPReadChange = true;
                }
            }
            else
            {
                if (AutoPPReadChange == true)
                {
                    btnPassportReaddata.Enabled = true;
                    btngetPPReaderID.Enabled = true;
                    AutoPPReadChange = false;
                }
            }
        }
        
        /// <summary>
        /// Recording this form's name ("FrmInspection") in GL_SCR.FormActive turns on the handlers
        /// that check it. The port box is reloaded from GL_SCR.glport, which discards unsaved
        /// edits.
        /// </summary>
        private void FrmInspection_Activated(object sender, EventArgs e)
        {
            GL_SCR.FormActive = this.Name;
            txtPort.Text = GL_SCR.glport.ToString();
        }
        
        /// <summary>
        /// Double-clicking the form puts it back in the position chosen by the constructor.
        /// </summary>
        private void FrmInspection_DoubleClick(object sender, EventArgs e)
        {
            if (this.Height + 408 < Screen.PrimaryScreen.WorkingArea.Height)
                this.Top = Screen.PrimaryScreen.WorkingArea.Height - this.Height - 408;
            else
                this.Top = (Screen.PrimaryScreen.WorkingArea.Height - (this.Height + 408)) - (Screen.PrimaryScreen.WorkingArea.Height - ((this.Height + 408) + 4));
            this.Left = Screen.PrimaryScreen.WorkingArea.Width - this.Width - 4;
        }
    }
}
