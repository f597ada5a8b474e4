/*
 * Drives the Inspection window, the main window and the update-check form as a user would, by
 * invoking their event handlers through reflection on the UI thread via agent.OnUi. Private
 * controls are read in the same way. Labels change by themselves after device or connection
 * changes, so WaitFor polls before asserting. UpdateServer is a small HttpListener that answers
 * every request with one fixed ini text, and the update tests point the agent's update URL at it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using OBNENO;
using RENBEVO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Inspection window, the main window and the update check, driven as a user drives them.
    /// </summary>
    [Collection("Agent"), Trait("Part", "Agent")]
    public class AgentWindowTests
    {
        readonly AgentFixture agent;
        /// <summary>
        /// The agent's own Inspection form, held in GL_SCR.formSetting, not a new instance.
        /// </summary>
        readonly FrmInspection inspection = GL_SCR.formSetting;

        public AgentWindowTests(AgentFixture agent)
        {
            this.agent = agent;
            agent.Devices.Write(agent.Sample);
        }

        /// <summary>
        /// Reads the private field holding a control on the Inspection form, on the UI thread.
        /// </summary>
        T Control<T>(string name) { return agent.OnUi(() => Reflect.Field<T>(inspection, name)); }

        void Click(string handler)
        {
            // Runs the named handler with a null sender and EventArgs.Empty through OnUi.
            agent.OnUi(() => Reflect.Call(typeof(FrmInspection), inspection, handler, null, EventArgs.Empty));
        }

        /// <summary>Clicks, waits for the message box the click shows, closes it and gives its text.</summary>
        string ClickToMessageBox(string handler)
        {
            // The handler does not return while its message box is open, so it is queued with
            // BeginInvoke instead of waited on.
            inspection.BeginInvoke(new Action(() => Reflect.Call(typeof(FrmInspection), inspection, handler, null, EventArgs.Empty)));
            for (int i = 0; i < 100; i++)
            {
                Thread.Sleep(100);
                // Polls up to 100 times at 100 ms for an open form whose type name contains
                // "MessageBox".
                Form box = agent.OnUi(() => Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name.Contains("MessageBox")));
                if (box == null) continue;
                // Joins every child control's text with the form's msgbox_text field, so callers
                // can assert with Contains.
                string text = agent.OnUi(() => string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text).Concat(new[] { Reflect.Field<string>(box, "msgbox_text") })));
                // Closing the box lets the queued handler finish.
                agent.OnUi(() => box.Close());
                return text;
            }
            throw new TimeoutException("no message box");
        }

        [Fact]
        public void InspectionReadsTheCardAndThePassport()
        {
            agent.OnUi(() =>
            {
                // Marks Inspection as the active form, selects the passport reader and turns on
                // DG2, which supplies the photo.
                GL_SCR.FormActive = "FrmInspection";
                inspection.PPReaderselected = "COM7";
                virtualUI.listViewBACItemDG2 = true;
            });
            Click("btnPassportReaddata_Click");
            Assert.StartsWith("P<UTOERIKSSON<<ANNA<MARIA", Control<Label>("lbtxtOutput").Text);
            Assert.NotNull(Control<PictureBox>("pbphoto").Image);
            Click("btngetPPReaderID_Click");
            Assert.Equal("GPR400-000789", Control<TextBox>("txtPPReaderID").Text);

            // Selects the card reader by its device name and sets the global mapped name that the
            // card handlers use.
            RDNIDLib.RDDll.selectReader("Identiv uTrust 2700 R Smart Card Reader 0");
            GL_SCR.Global_Readername = "TDKW2700Rx 0";
            // The card read fails on the licence, and "Error: -2" appears both in the box and on
            // the output label.
            Assert.Contains("Error: -2", ClickToMessageBox("btnReddata_Click"));
            Assert.Equal("Error: -2", Control<Label>("lbtxtOutput").Text);
            // The reader ID handler also shows a box; once it is closed, the ID is in the text
            // box.
            ClickToMessageBox("btngetReaderID_Click");
            Assert.Equal("27005200000000000000000000012345", Control<TextBox>("txtReaderID").Text);
            GL_SCR.FormActive = "FrmAbout";
        }

        [Fact]
        public void InspectionShowsCardAndPassportStatus()
        {
            // The status label follows the card: taking it out shows Absent, and rewriting the
            // sample shows Present.
            agent.Set("pcsc Identiv uTrust 2700 R Smart Card Reader 0", "card", "0");
            WaitFor(() => Control<Label>("lbCardsatus").Text == "Card Status: Absent");
            agent.Devices.Write(agent.Sample);
            WaitFor(() => Control<Label>("lbCardsatus").Text == "Card Status: Present");
            Assert.Equal("TDKW2700Rx 0", Control<Label>("lbReadername").Text);
            // For the passport, PPStatus is 1 while absent and 2 while present.
            agent.Set("passport COM7", "present", "0");
            WaitFor(() => Control<Label>("lbPassportsatus").Text == "Card Status: Absent");
            Assert.Equal(1, virtualUI.PPStatus);
            agent.Devices.Write(agent.Sample);
            WaitFor(() => Control<Label>("lbPassportsatus").Text == "Card Status: Present");
            Assert.Equal(2, virtualUI.PPStatus);
        }

        [Fact]
        public void InspectionSetsThePortAutoStartAndPause()
        {
            TextBox port = Control<TextBox>("txtPort");
            agent.OnUi(() => port.Text = "70000");
            // Leaving the field with 70000 shows the range message.
            Assert.Contains("WS Port is 1 to 65535 only.", ClickToMessageBox("txtPort_Leave"));
            agent.OnUi(() => port.Text = "14.");
            // A '5' key press is sent while the text is "14."; "14.5" is then set directly and is
            // also rejected on leave.
            agent.OnUi(() => Reflect.Call(typeof(FrmInspection), inspection, "txtPort_KeyPress", null, new KeyPressEventArgs('5')));
            agent.OnUi(() => port.Text = "14.5");
            Assert.Contains("WS Port is 1 to 65535 only.", ClickToMessageBox("txtPort_Leave"));
            Click("btnLoadDefaultPort_Click");
            Assert.Equal("14820", port.Text);
            agent.OnUi(() => port.Text = "14898");
            // Saving applies the port at once: glport changes, the config file is written, and a
            // page can connect on the new port.
            Click("btnSave_Click");
            Assert.Equal(14898, GL_SCR.glport);
            Assert.Contains("Port:14898", File.ReadAllText(Application.StartupPath + "/RENBEVO_Agent.conf"));
            using (new Page(14898)) Assert.True(GL_SCR.WebpageOnline);
            agent.OnUi(() => port.Text = AgentFixture.Port.ToString());
            // The fixture port is saved back before the next part.
            Click("btnSave_Click");

            CheckBox autoStart = Control<CheckBox>("ckkAutoRunApp");
            RegistryKey run = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
            agent.OnUi(() => autoStart.Checked = true);
            // Checking auto-start writes the quoted executable path under the HKCU Run key, with
            // the product name as the value name; clearing it removes that value and writes
            // AutoStart:0.
            Assert.Equal("\"" + Application.ExecutablePath + "\"", run.GetValue(inspection.ProductName));
            agent.OnUi(() => autoStart.Checked = false);
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").GetValue(inspection.ProductName));
            Assert.Contains("AutoStart:0", File.ReadAllText(Application.StartupPath + "/RENBEVO_Agent.conf"));

            CheckBox pause = Control<CheckBox>("ckkWebSocketPause");
            agent.OnUi(() => pause.Checked = true);
            Assert.True(GL_SCR.WebSocketPause);
            // While paused, opening a page throws; unpausing lets pages connect again.
            Assert.ThrowsAny<Exception>(() => new Page());
            agent.OnUi(() => pause.Checked = false);
            using (new Page()) Assert.True(GL_SCR.WebpageOnline);
        }

        [Fact]
        public void MainWindowOpensInspectionAndSwitchesAutoReadPassport()
        {
            Button open = agent.OnUi(() => GL_SCR.formMain.Controls.OfType<Button>().First(b => b.Text == "Inspection"));
            agent.OnUi(() => open.PerformClick());
            Assert.True(agent.OnUi(() => inspection.Visible));
            agent.OnUi(() => inspection.Hide());

            bool before = GL_SCR.formMain.SetAuto_click;
            agent.OnUi(() => GL_SCR.formMain.btnSetAutoReadPassport.PerformClick());
            // Each click toggles SetAuto_click and AutoPassportRead_flag together.
            Assert.Equal(!before, GL_SCR.formMain.SetAuto_click);
            Assert.Equal(!before, virtualUI.AutoPassportRead_flag);
            agent.OnUi(() => { if (!GL_SCR.formMain.SetAuto_click) GL_SCR.formMain.btnSetAutoReadPassport.PerformClick(); });
            // When switched on, the button turns RGB 192,255,192; one more click turns the flag
            // off.
            Assert.Equal(Color.FromArgb(192, 255, 192).ToArgb(), GL_SCR.formMain.btnSetAutoReadPassport.BackColor.ToArgb());
            agent.OnUi(() => GL_SCR.formMain.btnSetAutoReadPassport.PerformClick());
            Assert.False(virtualUI.AutoPassportRead_flag);

            Label status = agent.OnUi(() => Reflect.Field<Label>(GL_SCR.formMain, "lbStatus"));
            // The status label shows the WebSocket URL when ready and "Web page connected" while a
            // page is open.
            WaitFor(() => status.Text == "Ready: ws://127.0.0.1:" + AgentFixture.Port + "/RENBEVOAgent");
            using (new Page()) WaitFor(() => status.Text == "Web page connected");
            Assert.NotNull(agent.OnUi(() => Reflect.Field<NotifyIcon>(GL_SCR.formMain, "notifyIcon").Icon));
        }

        [Fact]
        public void UpdateCheckShowsTheVersionTheUpdateIniNames()
        {
            using (UpdateServer server = new UpdateServer("[Version]\r\nAppVersion=1.2.3.0\r\n"))
            {
                Program.Main(new[] { "/addini" });
                new IniFile(Application.StartupPath + "\\RENBEVO_Agent.ini").IniWriteValue("LinkServer", "URL_UpdateIni", server.Url);
                Form check = agent.OnUi(() => new FrmCheckUpdateVersion());
                Assert.Equal("This version: 1.0.0.0", agent.OnUi(() => check.Controls["lbCurrent"].Text));
                Assert.Equal("Latest version: 1.2.3", agent.OnUi(() => check.Controls["lbLatest"].Text));
                Assert.Equal("Version 1.2.3 is available.", agent.OnUi(() => check.Controls["lbVerdict"].Text));
            }
        }

        internal static void WaitFor(Func<bool> condition)
        {
            // Checks up to 100 times, 100 ms apart, then asserts once more so that a timeout fails
            // the test.
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
            Assert.True(condition());
        }
    }

    /// <summary>Serves one update ini on 127.0.0.1.</summary>
    sealed class UpdateServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;

        public UpdateServer(string ini)
        {
            // A random port from 20000 to 29999, since Next excludes its upper bound.
            int port = new Random().Next(20000, 30000);
            Url = "http://127.0.0.1:" + port + "/pdwupdate_ini";
            // The prefix covers the whole port, so any path, including Url's, gets the same
            // answer.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                // Each request gets the same ASCII body; Stop in Dispose makes GetContext throw,
                // and the catch ends the background thread.
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        byte[] body = Encoding.ASCII.GetBytes(ini);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
