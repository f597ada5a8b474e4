/*
 * Checks the rules beneath the agent's commands, mostly by calling library classes directly. These
 * cover reader-name mapping and the reader whitelist, NID text cleanup, config repair, passport
 * options in RDComp.ini, update-version text, error texts and MRZ splitting. Through a Page, it
 * also checks status codes for failed passport reads, PACE with a CAN, and handlers given missing
 * or empty fields. Tests change shared globals (GL_SCR, virtualUI) and files, and some of them put
 * these back at the end or in finally blocks.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using OBNENO;
using RDNIDLib;
using RDNIDWRAPPER;
using RENBEVO;
using RENBEVO.UpdateVersion;
using RENBEVOUtility;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the agent's jobs rest on, and each handler's harmless mistake.
    /// </summary>
    [Collection("Agent"), Trait("Part", "Agent")]
    public class AgentRuleTests
    {
        readonly AgentFixture agent;

        public AgentRuleTests(AgentFixture agent)
        {
            this.agent = agent;
            // Device data is reset here, since the name-mapping and read-status tests rewrite it.
            agent.Devices.Write(agent.Sample);
        }

        [Fact]
        public void ReaderNamesAreMappedAndWhiteListed()
        {
            // Mapping keeps the trailing index: a name ending in 0 maps to "TDKW2700Rx 0", one
            // ending in 3 to "TDW2920R 3".
            Assert.Equal("TDKW2700Rx 0", RDDll.MapReadName("Identiv uTrust 2700 R Smart Card Reader 0"));
            Assert.Equal("TDW2920R 3", RDDll.MapReadName("SCM Microsystems SCR3500 C Reader 3"));
            Assert.Equal("TDW3310C2 1", RDDll.MapReadName("SCM Microsystems SCR3310 USB 1"));
            // This mapping has two spaces before the number; the _INFO form drops the index, and
            // Replace folds the double space before comparing.
            Assert.Equal("PDW_CNT  1234 2", RDDll.MapReadName("Elyctis CNT 1234 2"));
            Assert.Equal("PDW_CNT 1234", RDDll.MapReadName_INFO("Elyctis CNT 1234 2").Replace("  ", " "));
            // Of the three readers written, the first is not kept; ErrorCode then reads 2, the
            // same as the number of names kept.
            agent.Devices.Write("[pcsc Foo Reader 0]\n[pcsc Identiv uTrust 2700 R 1]\n[pcsc SCM SCR3500 A 2]\n");
            Assert.Equal(new[] { "Identiv uTrust 2700 R 1", "SCM SCR3500 A 2" }, RDDll.getReaderListRD());
            Assert.Equal(2, RDDll.ErrorCode);
            // A name with extra words is listed unchanged, and element 1 of getReaderListMAPRD
            // holds the mapped names in the same order.
            agent.Devices.Write("[pcsc Identiv uTrust 2700 R Cloud 2700 1]\n[pcsc SCM SCR3500 A 2]\n");
            Assert.Equal(new[] { "Identiv uTrust 2700 R Cloud 2700 1", "SCM SCR3500 A 2" }, RDDll.getReaderListRD());
            Assert.Equal(new[] { "TDKW2700Rx 1", "TDW2900R 2" }, RDDll.getReaderListMAPRD()[1]);
        }

        [Fact]
        public void NidTextFoldsSpaceRuns()
        {
            // Trace: the two-space run between A and B becomes one space, the three-space run
            // between B and C disappears, and the trailing NUL is dropped, giving "A BC".
            byte[] text = Encoding.ASCII.GetBytes("A  B   C\0");
            // Called through Reflect.Call with no instance.
            Assert.Equal("A BC", (string)Reflect.Call(typeof(RDDll), null, "ByteToString_NIDText", new object[] { text }));
        }

        [Fact]
        public void ReaderInfoAndRememberedSelections()
        {
            // GetReaderInfo looks the selected name up in the mapped list held in ScardReaderList,
            // and an unknown name gives "".
            GL_SCR.ScardReaderList = RDDll.getReaderListMAPRD();
            GL_SCR.ReaderName_selected = "TDW2900R 1";
            Assert.Equal("USB#NL#TDW2900R", RDDll.GetReaderInfo());
            GL_SCR.ReaderName_selected = "Unknown 9";
            Assert.Equal("", RDDll.GetReaderInfo());

            // Two remembered selections: selecting A twice stores it once, so B fills the second
            // slot.
            GL_SCR.ReaderName_selectedII = new[] { "", "" };
            RDDll.Mem_ReaderSelect("A");
            RDDll.Mem_ReaderSelect("A");
            RDDll.Mem_ReaderSelect("B");
            Assert.Equal(new[] { "A", "B" }, GL_SCR.ReaderName_selectedII);
        }

        [Fact]
        public void ConfigIsCreatedReplacedAndMended()
        {
            // A fresh temp path, so the test owns the file.
            string config = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".conf");
            try
            {
                // With no file present, Readconfig leaves glport at 1.
                GL_SCR.glport = 1;
                Utility.Readconfig(config);
                Assert.Equal(1, GL_SCR.glport);

                // An older version line makes Readconfig rewrite the file with the current version
                // and port 14820, ignoring the 1234 in it.
                File.WriteAllText(config, Utility.GetProductname() + ":0.0.0.1\r\nPort:1234\r\nAutoStart:0\r\nAutoupdateLicense:0\r\n");
                Utility.Readconfig(config);
                Assert.Equal(Utility._port, GL_SCR.glport);
                Assert.StartsWith(Utility.GetProductname() + ":" + Utility.GetProductVersion() + "\r\nPort:14820", File.ReadAllText(config));

                // Port 70000 is above 65535, so glport falls back to _port; AutoStart 5 yields
                // glAutoRunApp 1.
                File.WriteAllText(config, Utility.GetProductname() + ":" + Utility.GetProductVersion() + "\r\nPort:70000\r\nAutoStart:5\r\nAutoupdateLicense:1\r\n");
                Utility.Readconfig(config);
                Assert.Equal(Utility._port, GL_SCR.glport);
                Assert.Equal(1, GL_SCR.glAutoRunApp);

                string old = Utility.GetProductname() + ":0.0.0.1\r\nPort:1234\r\nAutoStart:0\r\nAutoupdateLicense:0\r\n";
                File.WriteAllText(config, old);
                // chattr +i makes the file immutable, so Readconfig cannot rewrite it; the test
                // passes only if it returns without throwing and leaves the file unchanged.
                System.Diagnostics.Process.Start("chattr", "+i " + config).WaitForExit();
                try
                {
                    Utility.Readconfig(config);
                }
                finally
                {
                    // The flag is cleared in finally, otherwise the outer cleanup could not delete
                    // the file.
                    System.Diagnostics.Process.Start("chattr", "-i " + config).WaitForExit();
                }
                Assert.Equal(old, File.ReadAllText(config));
            }
            finally
            {
                File.Delete(config);
                GL_SCR.glport = AgentFixture.Port;
                // Puts the fixture port back into the global and into the agent's own config file.
                Utility.Saveconfig(Application.StartupPath + "\\RENBEVO_Agent.conf", AgentFixture.Port.ToString(), "0", "1");
            }
        }

        [Fact]
        public void PassportOptionsAreSavedAndLoaded()
        {
            string ini = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "RDComp", "RDComp.ini");
            // With the ini deleted, loading gives the defaults: DG1 listed and automatic access
            // control on.
            File.Delete(ini);
            virtualUI.LoadOptionFromini();
            Assert.True(virtualUI.listViewBACItemDG1);
            Assert.True(virtualUI.AccessControlAuto);

            virtualUI.listViewBACItemDG16 = true;
            virtualUI.textBoxDefaultCAN = "123456";
            virtualUI.PPApduType = 2;
            // Save, change, then load must bring back the saved values; ListViewBAC[16] holds the
            // item key and "True".
            virtualUI.SaveOptionToini();
            virtualUI.listViewBACItemDG16 = false;
            virtualUI.textBoxDefaultCAN = "";
            virtualUI.LoadOptionFromini();
            Assert.True(virtualUI.listViewBACItemDG16);
            Assert.Equal("123456", virtualUI.textBoxDefaultCAN);
            Assert.Equal(2, virtualUI.PPApduType);
            Assert.Equal(new object[] { "listViewItemDG16", "True" }, virtualUI.ListViewBAC[16]);

            // An ApduSelection of 7 loads as PPApduType 1.
            new IniFile(ini).IniWriteValue("Card Configuration", "ApduSelection", "7");
            virtualUI.LoadOptionFromini();
            Assert.Equal(1, virtualUI.PPApduType);
        }

        [Fact]
        public void UpdateVersionTextComesFromTheUpdateIni()
        {
            // The server answers every request with this ini text; /addini rewrites the agent's
            // ini, which is then pointed at the server.
            using (UpdateServer server = new UpdateServer("[Header]\r\nName=Agent\r\n[Version]\r\nAppVersion=2.4.1.3\r\n"))
            {
                Program.Main(new[] { "/addini" });
                IniFile ini = new IniFile(Application.StartupPath + "\\RENBEVO_Agent.ini");
                ini.IniWriteValue("LinkServer", "URL_UpdateIni", server.Url);
                Assert.Equal("2.4.1 Beta3", INIUpdate.IniGetVersion());
                Assert.Equal("Agent", INIUpdate.IniReadValue("Header", "Name"));
                // A missing key reads as "".
                Assert.Equal("", INIUpdate.IniReadValue("Version", "Missing"));
            }
        }

        [Fact]
        public void ErrorTextsInEnglishAndThai()
        {
            // -2 and -16 have English names, -2 also has a Thai text, and -14 has no English text.
            Assert.Equal("NID_INVALID_LICENSE", RDERROR.getErrorMessage(-2, RDERROR.Language.EN));
            Assert.Equal("NID_CARD_NOT_FOUND", RDERROR.getErrorMessage(-16, RDERROR.Language.EN));
            Assert.NotEqual("", RDERROR.getErrorMessage(-2, RDERROR.Language.TH));
            Assert.Equal("", RDERROR.getErrorMessage(-14, RDERROR.Language.EN));
        }

        [Fact]
        public void MrzDecodersSplitEachLayout()
        {
            // Each decoder returns '#'-joined fields; TD2 output ends with one empty field, TD1
            // output with two.
            webSocketBehavior.IDCardService service = new webSocketBehavior.IDCardService();
            Assert.Equal("P#UTO#ERIKSSON#ANNA MARIA#L898902C3#UTO#740812#F#120415#ZE184226B", service.TD3Decode(MrzParserTests.TD3));
            Assert.Equal("I#UTO#ERIKSSON#ANNA MARIA#D23145890#UTO#740812#F#120415#", service.TD2Decode(MrzParserTests.TD2));
            Assert.Equal("I#UTO#ERIKSSON#ANNA MARIA#D23145890#UTO#740812#F#120415##", service.TD1Decode(MrzParserTests.TD1));
            // An MRZ too short to hold a TD3 layout decodes to "".
            Assert.Equal("", service.TD3Decode("P<UTO"));
        }

        [Fact]
        public void PassportReadStatusCodes()
        {
            // The sample's second MRZ line, which the test alters in the device data.
            const string line2 = "L898902C36UTO7408122F1204159ZE184226B<<<<<10";
            using (Page page = new Page())
            {
                page.Send(new { Command = "SetAutoReadPPOptions", AutoRead = false, AccessControl = 1 }, "SetAutoReadPPOptionsR");
                page.Send(new { Command = "SelectPPReader", ReaderName = "COM7" }, "SelectPPReaderR");
                var read = new { Command = "ReadPassport", eMRZRead = true, AccessControl = 1 };

                // Changing the tenth character from 6 to 5 makes the read fail with
                // WP_DO_BAC_ERROR.
                agent.Devices.Write(agent.Sample.Replace(line2, "L898902C35" + line2.Substring(10)));
                Assert.Equal(ReturnCode.WP_DO_BAC_ERROR, (int)page.Send(read, "ReadPassportR")["Status"]);
                // Pointing the passport at a PC/SC reader that does not exist gives
                // WP_CONNECTION_ERROR.
                agent.Set("passport COM7", "pcsc", "No Such Reader");
                Assert.Equal(ReturnCode.WP_CONNECTION_ERROR, (int)page.Send(read, "ReadPassportR")["Status"]);
                // Cutting the second line to its first 10 characters gives WP_MRZ_INCORRECT_DATA.
                agent.Devices.Write(agent.Sample.Replace(line2, "L898902C36"));
                Assert.Equal(ReturnCode.WP_MRZ_INCORRECT_DATA, (int)page.Send(read, "ReadPassportR")["Status"]);
                // With no passport present, the read ends in WP_READ_MRZ_ERROR.
                agent.Set("passport COM7", "present", "0");
                Assert.Equal(ReturnCode.WP_READ_MRZ_ERROR, (int)page.Send(read, "ReadPassportR", 30)["Status"]);
            }
        }

        [Fact]
        public void PaceOpensTheChipWithTheCan()
        {
            using (Page page = new Page())
            {
                page.Send(new { Command = "SetAutoReadPPOptions", AutoRead = false, AccessControl = 2 }, "SetAutoReadPPOptionsR");
                page.Send(new { Command = "SelectPPReader", ReaderName = "COM7" }, "SelectPPReaderR");
                // The CAN is taken from the saved options, so it is written to the ini before the
                // read.
                virtualUI.PasswordTypeCAN = true;
                virtualUI.textBoxDefaultCAN = "123456";
                virtualUI.SaveOptionToini();
                JObject read = page.Send(new { Command = "ReadPassport", eMRZRead = true, AccessControl = 2 }, "ReadPassportR");
                Assert.Equal(0, (int)read["Status"]);
                Assert.Equal((int)PRITATIA.ACCESSTYPE.PACE, (int)read["AccessControl"]);
                // A different saved CAN makes the next PACE read fail with WP_DO_PACE_ERROR.
                virtualUI.textBoxDefaultCAN = "654321";
                virtualUI.SaveOptionToini();
                Assert.Equal(ReturnCode.WP_DO_PACE_ERROR, (int)page.Send(new { Command = "ReadPassport", AccessControl = 2 }, "ReadPassportR")["Status"]);
                virtualUI.PasswordTypeCAN = false;
                virtualUI.SaveOptionToini();
            }
        }

        [Fact]
        public void GarsavoReadersAreToldApartByName()
        {
            // The Dual Interface reader counts as multi-slot but not as an ID reader, while the
            // Chip Interface one is an ID reader.
            Assert.True(GL_SCR.GarsaVo.IsGarsavoMultiSlotReader("GARSAVO Dual Interface Reader 0"));
            Assert.False(GL_SCR.GarsaVo.bIsGarsavoIdReader("GARSAVO Dual Interface Reader 0"));
            Assert.True(GL_SCR.GarsaVo.bIsGarsavoIdReader("GARSAVO ePassport Chip Interface 0"));
            Assert.False(GL_SCR.GarsaVo.bIsGarsavoIdReader("Identiv uTrust 2700 R Smart Card Reader 0"));
            Assert.Equal("2.1.7", GL_SCR.GarsaVo.GetMultiSlotFwMfrString("GARSAVO Dual Interface Reader 0"));
            virtualUI.comboBoxCcidReaders_Text = "";
            // With the combo text empty, the update lists both readers and selects the Chip
            // Interface one.
            GL_SCR.GarsaVo.UpdateComboBoxCcidReaders();
            Assert.Equal(new[] { "GARSAVO Dual Interface Reader 0", "GARSAVO ePassport Chip Interface 0" }, virtualUI.comboBoxCcidReaders);
            Assert.Equal("GARSAVO ePassport Chip Interface 0", virtualUI.comboBoxCcidReaders_Text);
        }

        [Fact]
        public void HandlersShrugOffHarmlessMistakes()
        {
            using (Page page = new Page())
            {
                page.Send(new { Command = "GetReaderList" }, "GetReaderListR");
                // An empty reader name is refused with NID_SET_AUTOREAD_OPTIONS_ERROR.
                Assert.Equal((int)GL_SCR.NIDErrorCodeG.NID_SET_AUTOREAD_OPTIONS_ERROR, (int)page.Send(new { Command = "SelectReader", ReaderName = "" }, "SelectReaderR")["Status"]);
                // SetAutoReadOptions with no fields leaves AutoRead false.
                JObject options = page.Send(new { Command = "SetAutoReadOptions" }, "SetAutoReadOptionsR");
                Assert.False((bool)options["AutoRead"]);
                // With no name given, SelectPPReader replies with an empty ReaderName, and the
                // reader ID request then gives NID_Z_SYSTEMERROR.
                JObject pp = page.Send(new { Command = "SelectPPReader" }, "SelectPPReaderR");
                Assert.Equal("", (string)pp["ReaderName"]);
                Assert.Equal((int)GL_SCR.passportErrorCode.NID_Z_SYSTEMERROR, (int)page.Send(new { Command = "GetPPReaderID" }, "GetPPReaderIDR")["Status"]);
                page.Send(new { Command = "SelectPPReader", ReaderName = "COM7" }, "SelectPPReaderR");
                // With no read flags, eMRZ stays empty but the printed MRZ is still returned.
                JObject read = page.Send(new { Command = "ReadPassport" }, "ReadPassportR");
                Assert.Equal("", (string)read["eMRZ"]);
                Assert.StartsWith("P<UTO", (string)read["MRZ"]);
            }
        }
    }
}
