/*
 * Drives the running agent the way a web page does. Each test opens a Page, a WebSocket client,
 * and sends a JSON command. It then checks the reply named by the command plus "R", or the events
 * ending in "E" that the agent pushes on its own. Device state is text held in agent.Devices, and
 * each constructor rewrites it from the sample; agent.Set changes one key of one device section
 * during a test to raise card and passport events. All tests share one agent, its global GL_SCR
 * state and the "Agent" collection, so xUnit runs them one at a time.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using OBNENO;
using RENBEVO;
using RENBEVOUtility;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One test a job of the agent, run as a web page and a user run it.
    /// </summary>
    [Collection("Agent"), Trait("Part", "Agent")]
    public class AgentJobTests
    {
        /// <summary>
        /// The PC/SC device name that the agent lists under the mapped name "TDKW2700Rx 0";
        /// agent.Set addresses its section as "pcsc " plus this name.
        /// </summary>
        const string CardReader = "Identiv uTrust 2700 R Smart Card Reader 0";
        /// <summary>
        /// The sample passport's MRZ, two 44-character lines run together; the printed MRZ and the
        /// chip MRZ are both compared against it.
        /// </summary>
        const string Mrz = "P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<L898902C36UTO7408122F1204159ZE184226B<<<<<10";
        readonly AgentFixture agent;

        public AgentJobTests(AgentFixture agent)
        {
            this.agent = agent;
            // Resets device data to the sample, since tests such as CardEventsAndAutoRead leave
            // the card or passport removed.
            agent.Devices.Write(agent.Sample);
            // Puts the active-form name back to FrmAbout, because the window tests switch it to
            // FrmInspection.
            GL_SCR.FormActive = "FrmAbout";
        }

        [Fact]
        public void AddiniWritesTheAgentIniAndAStartWithoutItEndsQuietly()
        {
            // The ini sits beside the executable, and deleting it first makes the next Main run
            // start without one.
            string ini = Application.StartupPath + "\\RENBEVO_Agent.ini";
            File.Delete(ini);
            // With no arguments and no ini, Main returns without creating the ini, which the next
            // assert checks.
            Program.Main(new string[0]);
            Assert.False(File.Exists(ini));
            // "/addini" makes Main write the ini; the header name and both update URLs are then
            // read back from it.
            Program.Main(new[] { "/addini" });
            IniFile file = new IniFile(ini);
            Assert.Equal(Utility.GetProductname() + " " + Utility.GetProductVersion(), file.IniReadValue("Header", "AppName"));
            Assert.StartsWith("https://", file.IniReadValue("LinkServer", "URL_UpdateIni"));
            Assert.StartsWith("https://", file.IniReadValue("LinkServer", "URL_UpdateSetup"));
        }

        [Fact]
        public void StartOpensTheWindowsReadsTheConfigAndServesTheWebSocket()
        {
            Assert.Equal(AgentFixture.Port, GL_SCR.glport);
            Assert.Equal("/RENBEVOAgent", GL_SCR.glpath);
            // Visibility is read through agent.OnUi because WinForms controls must be used on the
            // thread that created them.
            Assert.True(agent.OnUi(() => GL_SCR.formMain.Visible));
            Assert.False(agent.OnUi(() => GL_SCR.formSetting.Visible));
            Assert.NotNull(GL_SCR.ELyctis);
            // WebpageOnline is true while a page is connected.
            using (new Page())
                Assert.True(GL_SCR.WebpageOnline);
        }

        [Fact]
        public void AgentStatusModeAndSoftwareInfo()
        {
            using (Page page = new Page())
            {
                // Send waits for the named reply and returns it as JSON; mode "Z" is echoed back
                // with Status 0.
                JObject mode = page.Send(new { Command = "SetAgentMode", AgentMode = "Z" }, "SetAgentModeR");
                Assert.Equal(0, (int)mode["Status"]);
                Assert.Equal("Z", (string)mode["AgentMode"]);
                string info = (string)page.Send(new { Command = "GetSoftwareInfo" }, "GetSoftwareInfoR")["SoftwareInfo"];
                // Software info ends with one '#'-separated version entry for each device library.
                Assert.EndsWith("#RDNIDLib device stand-in 1.0#ElyMRTDCom device stand-in 1.0#RDNIDLibZD device stand-in 1.0", info);
                // Sets the mode back to "N" before the page closes.
                Assert.Equal("N", (string)page.Send(new { Command = "SetAgentMode", AgentMode = "N" }, "SetAgentModeR")["AgentMode"]);
            }
        }

        [Fact]
        public void IdCardReadersAreListedSelectedAndDescribed()
        {
            using (Page page = new Page())
            {
                JObject list = page.Send(new { Command = "GetReaderList" }, "GetReaderListR");
                // The two PC/SC readers in the sample are reported under their mapped names rather
                // than their device names.
                Assert.Equal(new[] { "TDKW2700Rx 0", "TDW2900R 1" }, list["ReaderList"].ToObject<string[]>());
                // A name that is not in the list is refused with NID_READER_NOT_SELECTED.
                Assert.Equal((int)GL_SCR.NIDErrorCodeG.NID_READER_NOT_SELECTED, (int)page.Send(new { Command = "SelectReader", ReaderName = "TDW2920R 9" }, "SelectReaderR")["Status"]);
                Assert.Equal(1, (int)page.Send(new { Command = "SelectReader", ReaderName = "TDKW2700Rx 0" }, "SelectReaderR")["Status"]);
                // Reader info is three '#'-separated fields, the last being the model part of the
                // mapped name.
                Assert.Equal("USB#NL#TDKW2700Rx", (string)page.Send(new { Command = "GetReaderInfo" }, "GetReaderInfoR")["ReaderInfo"]);
                JObject id = page.Send(new { Command = "GetReaderID" }, "GetReaderIDR");
                // Status -2 is NID_INVALID_LICENSE, as the error-text test shows, yet the reader
                // ID is still returned with it.
                Assert.Equal(-2, (int)id["Status"]);
                Assert.Equal("27005200000000000000000000012345", (string)id["ReaderID"]);
            }
        }

        [Fact]
        public void ReadIdCardIsRefusedWithoutALicence()
        {
            using (Page page = new Page())
            {
                // As in the other card tests, the list is fetched before a reader is selected.
                page.Send(new { Command = "GetReaderList" }, "GetReaderListR");
                page.Send(new { Command = "SelectReader", ReaderName = "TDKW2700Rx 0" }, "SelectReaderR");
                // This send names no reply, so the progress event and the reply are taken
                // afterwards with Expect, in the order they arrive.
                page.Send(new { Command = "ReadIDCard", IDNumberRead = true, IDTextRead = true, IDPhotoRead = true });
                Assert.Equal((int)GL_SCR.NIDErrorCodeG.NID_UNDEFINED_ERROR, (int)page.Expect("ReadingProgressE")["Status"]);
                JObject reply = page.Expect("ReadIDCardR");
                // Without a licence the read ends in WC_INVALID_LICENSE and the ID number comes
                // back empty.
                Assert.Equal(ReturnCode.WC_INVALID_LICENSE, (int)reply["Status"]);
                Assert.Equal("", (string)reply["IDNumber"]);
                // IDNumberRead given as a string instead of a bool still gets a reply, and the
                // next normal read still returns the licence error.
                page.Send(new { Command = "ReadIDCard", IDNumberRead = "yes" }, "ReadIDCardR");
                Assert.Equal(ReturnCode.WC_INVALID_LICENSE, (int)page.Send(new { Command = "ReadIDCard", IDNumberRead = true }, "ReadIDCardR")["Status"]);
            }
        }

        [Fact]
        public void CardEventsAndAutoRead()
        {
            using (Page page = new Page())
            {
                // The reply echoes the stored options, and GetAutoReadOptions returns the same
                // values.
                JObject options = page.Send(new { Command = "SetAutoReadOptions", AutoRead = true, IDNumberRead = true }, "SetAutoReadOptionsR");
                Assert.True((bool)options["IDNumberRead"]);
                Assert.True((bool)page.Send(new { Command = "GetAutoReadOptions" }, "GetAutoReadOptionsR")["AutoRead"]);
                page.Send(new { Command = "GetReaderList" }, "GetReaderListR");
                page.Send(new { Command = "SelectReader", ReaderName = "TDKW2700Rx 0" }, "SelectReaderR");
                // Taking the card out raises CardStatusChangeE with WC_CARD_NOT_FOUND.
                agent.Set("pcsc " + CardReader, "card", "0");
                Assert.Equal(ReturnCode.WC_CARD_NOT_FOUND, (int)page.Expect("CardStatusChangeE")["Status"]);
                // Inserting the card raises three events in order: AutoSelectReaderE with the
                // mapped name, CardStatusChangeE with Status 1, and AutoReadIDCardE, which fails
                // on the licence.
                agent.Set("pcsc " + CardReader, "card", "1");
                Assert.Equal("TDKW2700Rx 0", (string)page.Expect("AutoSelectReaderE")["ReaderName"]);
                Assert.Equal(1, (int)page.Expect("CardStatusChangeE")["Status"]);
                Assert.Equal(ReturnCode.WC_INVALID_LICENSE, (int)page.Expect("AutoReadIDCardE")["Status"]);
            }
        }

        [Fact]
        public void LicenceStaysInForce()
        {
            string licence = Application.StartupPath + "/RDNIDLib.DLW";
            using (Page page = new Page())
            {
                // With no licence file, the update fails with WX_LICENSE_UPDATE_ERROR and the info
                // text says the file is not found.
                File.Delete(licence);
                Assert.Equal(ReturnCode.WX_LICENSE_UPDATE_ERROR, (int)page.Send(new { Command = "UpdateLicenseFile" }, "UpdateLicenseFileR")["Status"]);
                Assert.Equal("Licence file not found", (string)page.Send(new { Command = "GetLicenseInfo" }, "GetLicenseInfoR")["LicenseInfo"]);
                // A file with arbitrary text is present but rejected, and the info text changes to
                // "Licence not accepted".
                File.WriteAllText(licence, "any text");
                Assert.Equal(ReturnCode.WX_LICENSE_UPDATE_ERROR, (int)page.Send(new { Command = "UpdateLicenseFile" }, "UpdateLicenseFileR")["Status"]);
                Assert.Equal("Licence not accepted", (string)page.Send(new { Command = "GetLicenseInfo" }, "GetLicenseInfoR")["LicenseInfo"]);
                // Removed again so that no licence file is left for the other tests.
                File.Delete(licence);
            }
        }

        [Fact]
        public void PassportReadersAreListedSelectedAndDescribed()
        {
            using (Page page = new Page())
            {
                // The sample holds one passport reader, on a serial port name.
                Assert.Equal(new[] { "COM7" }, page.Send(new { Command = "GetPPReaderList" }, "GetPPReaderListR")["ReaderList"].ToObject<string[]>());
                Assert.Equal(0, (int)page.Send(new { Command = "SelectPPReader", ReaderName = "COM7" }, "SelectPPReaderR")["Status"]);
                Assert.Equal("USB#GPR-400#3.0.2", (string)page.Send(new { Command = "GetPPReaderInfo" }, "GetPPReaderInfoR")["ReaderInfo"]);
                JObject id = page.Send(new { Command = "GetPPReaderID" }, "GetPPReaderIDR");
                Assert.Equal("GPR400-000789", (string)id["ReaderID"]);
                // The reader ID comes back together with Status 13.
                Assert.Equal(13, (int)id["Status"]);
            }
        }

        [Fact]
        public void ReadPassportGivesMrzChipDataAndPhoto()
        {
            using (Page page = new Page())
            {
                page.Send(new { Command = "SelectPPReader", ReaderName = "COM7" }, "SelectPPReaderR");
                // This send names no reply; the progress event, with Status 0, arrives before
                // ReadPassportR.
                page.Send(new { Command = "ReadPassport", eMRZRead = true, FacePhotoRead = true, ExtraDataRead = true, AccessControl = 1, PassiveAuth = true });
                Assert.Equal(0, (int)page.Expect("PPReadingProgressE")["Status"]);
                JObject reply = page.Expect("ReadPassportR");
                Assert.Equal(0, (int)reply["Status"]);
                Assert.Equal(Mrz, (string)reply["MRZ"]);
                Assert.Equal(Mrz, (string)reply["eMRZ"]);
                // The check-digit result is four '#'-separated values, each 1 for this MRZ.
                Assert.Equal("1#1#1#1", (string)reply["MRZCheckDigit"]);
                Assert.Equal(1, (int)reply["AccessControl"]);
                Assert.Equal(1, (int)reply["PassiveAuth"]);
                // DG11, DG13 and DG16 come back parsed into nested objects with named fields.
                Assert.Equal("ERIKSSON, ANNA MARIA", (string)reply["DG11"]["FullName"]);
                Assert.Equal("165", (string)reply["DG13"]["Height"]);
                Assert.Equal("ERIKSSON JOHN", (string)reply["DG16"]["NamePersonToNotify"]);
                // The photo is base64 of exactly the bytes of face.png, four directories above the
                // startup path.
                Assert.Equal(File.ReadAllBytes(Path.Combine(Application.StartupPath, "../../../../stubs/face.png")), Convert.FromBase64String((string)reply["FacePhoto"]));
                // After the read, RDComp.ini in the user's Personal folder holds both the DG11
                // list item and the BAC setting as "True".
                IniFile options = new IniFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "RDComp", "RDComp.ini"));
                Assert.Equal("True", options.IniReadValue("ListView", "listViewItemDG11"));
                Assert.Equal("True", options.IniReadValue("AccessControl", "BAC"));
            }
        }

        [Fact]
        public void PassportEventsAndAutoRead()
        {
            using (Page page = new Page())
            {
                page.Send(new { Command = "SetAutoReadPPOptions", AutoRead = true, eMRZRead = true, AccessControl = 1 }, "SetAutoReadPPOptionsR");
                JObject options = page.Send(new { Command = "GetAutoReadPPOptions" }, "GetAutoReadPPOptionsR");
                Assert.True((bool)options["eMRZRead"]);
                Assert.Equal(1, (int)options["AccessControl"]);
                // Removing the passport raises PPStatusChangeE with ELY_APPLICATION_E_PABSENT.
                agent.Set("passport COM7", "present", "0");
                Assert.Equal((int)PRITATIA.EW_RD_ERR_DESCRIPTION.ELY_APPLICATION_E_PABSENT, (int)page.Expect("PPStatusChangeE")["Status"]);
                // Putting it back raises AutoSelectPPReaderE, then PPStatusChangeE with Status 1,
                // then AutoReadPassportE carrying the chip MRZ.
                agent.Set("passport COM7", "present", "1");
                Assert.Equal("COM7", (string)page.Expect("AutoSelectPPReaderE")["ReaderName"]);
                Assert.Equal(1, (int)page.Expect("PPStatusChangeE")["Status"]);
                JObject read = page.Expect("AutoReadPassportE");
                Assert.Equal(0, (int)read["Status"]);
                Assert.Equal(Mrz, (string)read["eMRZ"]);
            }
        }

        [Fact]
        public void UnsupportedCommandsSaySo()
        {
            using (Page page = new Page())
            {
                // Each of the three commands is answered under its own name plus "R" with
                // WX_AGENT_FUNCTION_NOT_SUPPORT.
                foreach (string command in new[] { "GetMrzCamera", "GetMrzScanner", "ReadBankCard" })
                    Assert.Equal(ReturnCode.WX_AGENT_FUNCTION_NOT_SUPPORT, (int)page.Send(new { Command = command }, command + "R")["Status"]);
            }
        }
    }
}
