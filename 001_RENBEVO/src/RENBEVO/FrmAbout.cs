/*
 * Main window and startup sequence. The constructor shows a loading form, then reads the .conf
 * file or creates it first if missing. It probes for the ZD library, opens the ID-card library
 * with its license file, loads options, and sets up the passport reader and its callbacks. Last it
 * starts the WebSocket server and a background card-watcher thread. The watcher polls PC/SC
 * readers through SCardManager and turns reader and card changes into status messages for the web
 * page and the Inspection window; on a card insertion it can start an automatic ID-card read. A
 * 500 ms WinForms timer redraws the status label and tray icon from shared GL_SCR flags. Closing
 * sets a flag the watcher loop checks, then stops the server.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using AldaTo;
using OBNENO;
using PRITATIA;
using RDNIDLib;
using RENBEVOUtility;
using WebSocketSharp.Server;

namespace RENBEVO
{
    /// <summary>
    /// The main window: opens the libraries, runs the WebSocket service and the card watcher, and
    /// shows the product, the service state, the Inspection window and the auto-read-passport
    /// switch. A tray icon tells idle, page connected, server failed or paused.
    /// </summary>
    public class FrmAbout : Form
    {
        public webSocketBehavior.IDCardService _serviceIDCard;
        public bool SetAuto_click;
        public Button btnSetAutoReadPassport;

        private readonly Label lbStatus = new Label();
        private readonly NotifyIcon notifyIcon = new NotifyIcon();
        private readonly System.Windows.Forms.Timer statusTimer = new System.Windows.Forms.Timer();
        private WebSocketServer webSocketServer;
        private bool webSocketFailed;
        /// <summary>
        /// The handle last given to the tray icon, so the icon is only rebuilt when the state
        /// changes.
        /// </summary>
        private nint shownIcon;
        /// <summary>
        /// Written on the UI thread in FormClosing and read by the watcher thread, so it is
        /// volatile.
        /// </summary>
        private volatile bool closing;
        private SCardManager cardWatcher;
        /// <summary>
        /// One entry per white-listed reader, in the order they were listed. dwCurrentState holds
        /// the last state the watcher saw.
        /// </summary>
        private SCARD_READERSTATE[] watchedStates = new SCARD_READERSTATE[0];

        public FrmAbout()
        {
            GL_SCR.formLoading = new FrmLoading();
            GL_SCR.formLoading.Show();
            Application.DoEvents();
            InitializeComponent();

            GL_SCR.formMain = this;
            GL_SCR.startupPath = Application.StartupPath;
            string config = GL_SCR.startupPath + "\\" + Utility.appfileName + ".conf";
            // A missing config is created first and then read like an existing one; glpath is
            // taken from it.
            if (!File.Exists(config)) Utility.Createconfig(config);
            Utility.Readconfig(config);
            GL_SCR.glpath = Utility.path;
            // Only a DllNotFoundException marks the ZD library absent; any other exception leaves
            // the constructor.
            try
            {
                RDDll.getSoftwareInfoZD();
                GL_SCR.ZDDll_Exists = true;
            }
            catch (DllNotFoundException)
            {
                GL_SCR.ZDDll_Exists = false;
            }
            RDDll.OpenNIDLib(GL_SCR.startupPath + "\\RDNIDLib.DLW");
            virtualUI.LoadOptionFromini();
            GL_SCR.ELyctis = new ELyctisMain();
            GL_SCR.ELyctis.InitPassport();
            EW_RD.InitializeCallback();
            GL_SCR._Gl_myTimer = new MyThreading.MyTimer();
            // The Inspection window starts hidden; its handle is made now so that the passport
            // library's threads can update it.
            _ = new FrmInspection().Handle;
            // firstStart is true, so no stop is tried before the first start.
            StartWebsocket(true);
            new Thread(WatchCards) { IsBackground = true, Name = "Card watcher" }.Start();

            GL_SCR.formLoading.Close();
        }

        private void InitializeComponent()
        {
            Name = "FrmAbout";
            Text = Application.ProductName;
            ClientSize = new Size(360, 230);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;

            PictureBox pbLogo = new PictureBox { Image = Properties.Resources.PRIROVEXAgen_HawkEye, SizeMode = PictureBoxSizeMode.Zoom, Bounds = new Rectangle(12, 12, 64, 64) };
            Label lbProduct = new Label { Text = Application.ProductName, Font = new Font(Font.FontFamily, 14, FontStyle.Bold), Bounds = new Rectangle(90, 14, 260, 28) };
            Label lbVersion = new Label { Text = "Version " + Utility.GetProductVersion(), Bounds = new Rectangle(90, 46, 260, 20) };
            lbStatus.Bounds = new Rectangle(12, 88, 336, 20);

            Button btnInspection = new Button { Text = "Inspection", Image = Properties.Resources.inspection, ImageAlign = ContentAlignment.MiddleLeft, Bounds = new Rectangle(12, 120, 160, 34) };
            btnInspection.Click += (sender, e) => { GL_SCR.formSetting.Show(); GL_SCR.formSetting.Activate(); };
            btnSetAutoReadPassport = new Button { Text = "Auto read passport", ImageAlign = ContentAlignment.MiddleLeft, Bounds = new Rectangle(188, 120, 160, 34) };
            btnSetAutoReadPassport.Click += (sender, e) =>
            {
                virtualUI.AutoPassportRead_flag = !SetAuto_click;
                PassportReadOption();
            };
            Button btnCheckUpdate = new Button { Text = "Check for updates", Image = Properties.Resources.btnReflesh20x20, ImageAlign = ContentAlignment.MiddleLeft, Bounds = new Rectangle(12, 170, 336, 34) };
            btnCheckUpdate.Click += (sender, e) =>
            {
                GL_SCR.FormchkUpdate = new FrmCheckUpdateVersion();
                GL_SCR.FormchkUpdate.ShowDialog(this);
            };
            Controls.AddRange(new Control[] { pbLogo, lbProduct, lbVersion, lbStatus, btnInspection, btnSetAutoReadPassport, btnCheckUpdate });
            ShowSwitch();

            notifyIcon.Text = Application.ProductName;
            notifyIcon.Visible = true;
            notifyIcon.DoubleClick += (sender, e) => { Show(); WindowState = FormWindowState.Normal; Activate(); };
            // Passport replies go to the web page while this window, not the Inspection window, was
            // the last one activated.
            Activated += (sender, e) => GL_SCR.FormActive = Name;
            statusTimer.Interval = 500;
            statusTimer.Tick += (sender, e) => ShowStatus();
            statusTimer.Start();
            FormClosing += (sender, e) =>
            {
                closing = true;
                statusTimer.Stop();
                notifyIcon.Visible = false;
                StoptWebsocket();
            };
        }

        /// <summary>
        /// Starts the WebSocket service on 127.0.0.1 at the configured port and path; a restart
        /// (firstStart false) stops the running one first.
        /// </summary>
        public void StartWebsocket(bool firstStart)
        {
            // A restart stops the running server first, which also sets WebpageOnline false.
            if (!firstStart) StoptWebsocket();
            try
            {
                webSocketServer = new WebSocketServer(IPAddress.Loopback, GL_SCR.glport);
                webSocketServer.AddWebSocketService<webSocketBehavior.IDCardService>(GL_SCR.glpath);
                webSocketServer.Start();
                // A start that does not throw but is not listening counts as failed, just like an
                // exception, and ShowStatus shows it.
                webSocketFailed = !webSocketServer.IsListening;
            }
            catch (Exception)
            {
                webSocketFailed = true;
            }
        }

        public void StoptWebsocket()
        {
            // Stop is called only when the server is listening; the reference is dropped and
            // WebpageOnline cleared either way.
            if (webSocketServer != null && webSocketServer.IsListening) webSocketServer.Stop();
            webSocketServer = null;
            GL_SCR.WebpageOnline = false;
        }

        /// <summary>
        /// Sets a label from any thread.
        /// </summary>
        public void Label_SetText(Label label, string text)
        {
            // Invoke waits until the UI thread has set the text.
            if (label.InvokeRequired) label.Invoke(new MethodInvoker(() => label.Text = text));
            else label.Text = text;
        }

        public void passport_Present(string reader)
        {
            virtualUI.PPStatus = 2;
            GL_SCR.formSetting.UpdatePassportstatus(reader, true);
        }

        public void passport_Leave(string reader)
        {
            virtualUI.PPStatus = 1;
            GL_SCR.formSetting.UpdatePassportstatus(reader, false);
        }

        public void passport_AutoSelect(string reader)
        {
            virtualUI.comboBoxComPort_Text = reader;
            // PPStatus 2 gives present (true), 1 gives absent (false), and any other value gives
            // null.
            GL_SCR.formSetting.UpdatePassportstatus(reader, virtualUI.PPStatus == 2 ? true : virtualUI.PPStatus == 1 ? (bool?)false : null);
        }

        /// <summary>
        /// Applies virtualUI.AutoPassportRead_flag to the switch and to the passport library.
        /// </summary>
        public void PassportReadOption()
        {
            // The flag is copied, the passport library is told, and then the switch is redrawn on
            // the UI thread, since callers may be on another thread.
            SetAuto_click = virtualUI.AutoPassportRead_flag;
            EW_RD.ely_setAutoReadPassport(SetAuto_click);
            if (btnSetAutoReadPassport.InvokeRequired) btnSetAutoReadPassport.Invoke(new MethodInvoker(ShowSwitch));
            else ShowSwitch();
        }

        private void ShowSwitch()
        {
            btnSetAutoReadPassport.Image = SetAuto_click ? Properties.Resources.swOn : Properties.Resources.swOff;
            btnSetAutoReadPassport.BackColor = SetAuto_click ? Color.FromArgb(192, 255, 192) : SystemColors.Control;
        }

        private void ShowStatus()
        {
            nint icon;
            // The first match wins, in this order: paused, failed, page connected, ready.
            if (GL_SCR.WebSocketPause) { icon = Utility.Pause_32x32; lbStatus.Text = "WebSocket paused"; }
            else if (webSocketFailed) { icon = Utility.Error_32x32; lbStatus.Text = "WebSocket could not start on port " + GL_SCR.glport; }
            else if (GL_SCR.WebpageOnline) { icon = Utility.Online_32x32; lbStatus.Text = "Web page connected"; }
            else { icon = Utility.Normal_32x32; lbStatus.Text = "Ready: ws://127.0.0.1:" + GL_SCR.glport + GL_SCR.glpath; }
            // A tick in the same state returns here, so no new Icon is made every 500 ms.
            if (icon == shownIcon) return;
            shownIcon = icon;
            notifyIcon.Icon = Icon.FromHandle(icon);
        }

        /// <summary>
        /// Watches the white-listed PC/SC readers for a card put in or taken out.
        /// </summary>
        private void WatchCards()
        {
            cardWatcher = new SCardManager();
            // The context is opened on the watcher thread and released there once closing is set.
            cardWatcher.EstablishContext(SCOPE.User);
            while (!closing)
            {
                try
                {
                    WatchOnce();
                }
                catch (Exception ex)
                {
                    if (GL_SCR.debugFlag) Console.WriteLine(ex);
                    // After an exception the loop waits 500 ms, so a failing reader does not make
                    // it spin.
                    Thread.Sleep(500);
                }
            }
            cardWatcher.ReleaseContext();
        }

        private void WatchOnce()
        {
            // Each reader name is lowercased and kept if it contains any white-list entry as
            // stored.
            string[] readers = GL_SCR.GarsaVo.GetScardReaders().Where(name => GL_SCR.WhiteList.Any(item => name.ToLower().Contains(item))).ToArray();
            // The watch list is rebuilt only when the reader names, in order, differ from those
            // watched.
            if (!readers.SequenceEqual(watchedStates.Select(state => state.szReader)))
            {
                SCARD_READERSTATE[] previous = watchedStates;
                // Each reader that has gone away reports WA_AGENT_CARD_CONNECTION_ERROR.
                foreach (SCARD_READERSTATE gone in previous.Where(state => !readers.Contains(state.szReader)))
                    CardEvent(gone.szReader, ReturnCode.WA_AGENT_CARD_CONNECTION_ERROR);
                // Readers still present keep their state. New ones start as UNAWARE with a 36-byte
                // ATR buffer.
                watchedStates = readers.Select(name => previous.Any(state => state.szReader == name) ? previous.First(state => state.szReader == name)
                    : new SCARD_READERSTATE { szReader = name, dwCurrentState = (uint)SCARD_STATE.SCARD_STATE_UNAWARE, rgbAtr = new byte[36] }).ToArray();
                // What a reader holds when it is first seen raises no event.
                if (watchedStates.Length > 0 && cardWatcher.GetStatusChange(0, watchedStates) == 0)
                    for (int i = 0; i < watchedStates.Length; i++) watchedStates[i].dwCurrentState = watchedStates[i].dwEventState & ~(uint)SCARD_STATE.SCARD_STATE_CHANGED;
            }
            // With no readers it sleeps 500 ms, and the next pass lists the readers again.
            if (watchedStates.Length == 0)
            {
                Thread.Sleep(500);
                return;
            }
            // Waits up to 500 ms. Any nonzero result, a timeout included, returns so the loop
            // checks the reader list and closing again.
            if (cardWatcher.GetStatusChange(500, watchedStates) != 0) return;
            for (int i = 0; i < watchedStates.Length; i++)
            {
                // Only readers flagged CHANGED are handled. Their new state is stored without the
                // CHANGED bit, so the next wait reports only later changes.
                if ((watchedStates[i].dwEventState & (uint)SCARD_STATE.SCARD_STATE_CHANGED) == 0) continue;
                watchedStates[i].dwCurrentState = watchedStates[i].dwEventState & ~(uint)SCARD_STATE.SCARD_STATE_CHANGED;
                // PRESENT set means a card was put in; otherwise the card was taken out and
                // WC_CARD_NOT_FOUND is reported.
                if ((watchedStates[i].dwEventState & (uint)SCARD_STATE.SCARD_STATE_PRESENT) != 0) CardInserted(watchedStates[i].szReader);
                else CardEvent(watchedStates[i].szReader, ReturnCode.WC_CARD_NOT_FOUND);
            }
        }

        private void CardInserted(string reader)
        {
            // The mapped name becomes both the global and the selected reader name. When the page
            // is online it hears of the auto-selected reader before the status 1 event.
            string name = RDDll.MapReadName(reader);
            RDDll.selectReader(reader);
            GL_SCR.Global_Readername = name;
            GL_SCR.ReaderName_selected = name;
            if (GL_SCR.WebpageOnline && GL_SCR.gl_serviceIDCard != null)
                GL_SCR.gl_serviceIDCard.onAutoSelectReader(name, 1);
            CardEvent(reader, 1);
            // An automatic read starts only when Autoread is on and the page is online.
            // autoReading_flag is set before Read, and Read gets the result of connectCard.
            if (GL_SCR.Autoread && GL_SCR.WebpageOnline && GL_SCR.gl_serviceIDCard != null)
            {
                GL_SCR.autoReading_flag = true;
                GL_SCR.gl_serviceIDCard.Read("AutoReadIDCardE", GL_SCR.AutoReadOption, RDDll.connectCard());
            }
        }

        private void CardEvent(string reader, int status)
        {
            string name = RDDll.MapReadName(reader);
            if (GL_SCR.WebpageOnline && GL_SCR.gl_serviceIDCard != null)
                GL_SCR.gl_serviceIDCard.OnCardstatus(name, status);
            // BeginInvoke posts the update so the watcher does not wait for the UI thread. Status
            // 1 shows true, WC_CARD_NOT_FOUND shows false, and any other status, such as a removed
            // reader's connection error, shows null.
            GL_SCR.formSetting.BeginInvoke(new MethodInvoker(() => GL_SCR.formSetting.UpdateCardstatus(name, status == 1 ? true : status == ReturnCode.WC_CARD_NOT_FOUND ? (bool?)false : null)));
        }
    }
}
