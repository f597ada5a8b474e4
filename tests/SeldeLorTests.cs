/*
 * Exercises the SeldeLor chip class, aliased Chip, and its CyviraMrzParser. Passport writes a
 * PC/SC reader plus a passport entry bound to it, holding a presence flag, MRZ, access methods,
 * CAN, data groups, categories and fingerprint records; extra lines set the authentication
 * outcomes. Open connects, keeps the MRZ key unhashed and runs BAC, which reading data groups
 * needs first. The parser tests need no device file and inspect a static record read through
 * Chip.getEmrtdTestPdo.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;
using Chip = SeldeLor.SeldeLor;

namespace Tests
{
    public class SeldeLorTests
    {
        internal const string Reader = "GARSAVO ePassport Chip Interface 0";
        internal const string MrzKey = "L898902C3674081221204159";

        internal static string Passport(int present = 1, string extra = "")
        {
            return "[pcsc " + Reader + "]\natr = 3B 88 80 01\n"
                + "[passport COM7]\npcsc = " + Reader + "\npresent = " + present + "\n"
                + "mrz = P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<\nmrz = L898902C36UTO7408122F1204159ZE184226B<<<<<10\n"
                + "access = BAC PACE\ncan = 123456\ndgs = 1 2 11\nFullName = ERIKSSON, ANNA MARIA\n"
                + "categories = B;" + "\u0001\u0002\u0003\u0004;" + "\u0001\u0002\u0003\u0005;;;;\n"
                + "finger = 01 02 : 0A 0B 0C\nfinger = 03 : 0D\n" + extra;
        }

        static Chip Open(string key = MrzKey)
        {
            Chip chip = new Chip();
            Assert.Equal(0, chip.connect(Reader));
            // With raw mode on, the key string is used exactly as written.
            chip.useMrzPwdAsRaw(true);
            Assert.True(chip.establishBAC(key));
            return chip;
        }

        [Theory]
        [InlineData(MrzParserTests.TD3, "L898902C3674081221204159")]
        [InlineData(MrzParserTests.TD2, "D23145890774081221204159")]
        [InlineData(MrzParserTests.TD1, "D23145890774081221204159")]
        public void ParserJoinsTheLinesAndBuildsTheChipKey(string zone, string key)
        {
            // A 90-character TD1 zone has 30-character lines; the others are cut in half, 88 into
            // 44 and 72 into 36, then rejoined with CRLF.
            int lineLength = zone.Length == 90 ? 30 : zone.Length / 2;
            string lines = string.Join("\r\n", Enumerable.Range(0, zone.Length / lineLength).Select(i => zone.Substring(i * lineLength, lineLength)));
            SeldeLor.CyviraMrzParser parser = new SeldeLor.CyviraMrzParser();
            Assert.True(parser.Parse(lines), parser.ValidationMessage());
            Assert.Equal("ERIKSSON", parser.LastName());
            Assert.True(parser.IsCheckDigitOfDocNumValid() && parser.IsCheckDigitOfDobValid() && parser.IsCheckDigitOfDoeValid() && parser.IsCheckDigitOfOverAllMrzValid());
            // The key is document number, birth date and expiry, each followed by its check digit:
            // L898902C3 6, 740812 2, 120415 9 become L898902C3674081221204159.
            Assert.Equal(key, parser.GetMrzPwd());
        }

        [Fact]
        public void NationalIdCardTakesItsOwnLayout()
        {
            SeldeLor.CyviraMrzParser parser = new SeldeLor.CyviraMrzParser();
            Assert.True(parser.Parse(MrzParserTests.NID.Substring(0, 36) + "\r\n" + MrzParserTests.NID.Substring(36)));
            Assert.Equal("ID", parser.DocumentType());
            Assert.Equal("CHRISTIANE NI", parser.FirstName());
            Assert.True(parser.IsCheckDigitOfDocNumValid() && parser.IsCheckDigitOfDobValid());
            // Here the key starts with the 12-character number and its digit 8, then the birth
            // date 290620 and its digit 9; only this prefix is asserted.
            Assert.StartsWith("0506932020438" + "2906209", parser.GetMrzPwd());
        }

        [Fact]
        public void WrongCheckDigitsAreRecordedInTheTestPdo()
        {
            SeldeLor.CyviraMrzParser parser = new SeldeLor.CyviraMrzParser();
            // The birth-date check digit is changed from 2 to 1, so only that check fails.
            parser.Parse("P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<\r\nL898902C36UTO7408121F1204159ZE184226B<<<<<10");
            Assert.False(parser.IsCheckDigitOfDobValid());
            Assert.True(parser.IsCheckDigitOfDocNumValid());
            // getEmrtdTestPdo is static, so it reflects parses from any parser instance; only its
            // ending is asserted.
            Assert.EndsWith("01020105", Chip.getEmrtdTestPdo());
            Assert.False(new SeldeLor.CyviraMrzParser().Parse(null));
            Assert.EndsWith("0106", Chip.getEmrtdTestPdo());
            // Truncated two- and three-line zones are rejected, and the record still ends with
            // 0106 afterwards.
            Assert.False(parser.Parse("P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<\r\nL898902C36UTO7408122F12041"));
            Assert.False(parser.Parse("I<UTOD231458907<<<<<<<<<\r\n7408122F1204159UTO<<<<<<<\r\nERIKSSON<<ANNA"));
            Assert.EndsWith("0106", Chip.getEmrtdTestPdo());
        }

        [Fact]
        public void ChipIsReadWithTheMrzKeyOnly()
        {
            using (DeviceFile file = new DeviceFile(Passport()))
            {
                Chip chip = new Chip();
                Assert.Equal(0, chip.connect(Reader));
                // The key's last digit is 8 instead of 9, so BAC fails, DG1 cannot be read and the
                // name stays empty.
                Assert.False(chip.establishBAC("L898902C3674081221204158"));
                Assert.Equal(-1, chip.readDG1());
                Assert.Equal("", chip.getFullName());

                chip = Open();
                Assert.Equal(0, chip.readDG1());
                // DG3 fails to read; the file lists only data groups 1, 2 and 11.
                Assert.Equal(-1, chip.readDG3());
                Assert.Equal("P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<L898902C36UTO7408122F1204159ZE184226B<<<<<10", chip.getMRZString());
                Assert.Equal("ANNA MARIA", chip.getName());
                Assert.Equal("L898902C3", chip.getDocNum());
                Assert.Equal("ERIKSSON, ANNA MARIA", chip.getFullName());
                // DG1 starts with tag 61 and length 91, then tag 5F1F and length 88 for the MRZ.
                // 88 plus two tag bytes and one length byte gives 91.
                Assert.Equal(new byte[] { 0x61, 91, 0x5F, 0x1F, 88 }, chip.getDG1().Take(5));

                // With present = 0, reading gives -1 and reconnecting gives -2, while an unknown
                // reader name gives -1.
                file.Write(Passport(0));
                Assert.Equal(-1, chip.readDG1());
                Assert.Equal(-2, chip.connect(Reader));
                Assert.Equal(-1, chip.connect("Reader Z"));
            }
        }

        [Fact]
        public void PaceTakesTheCanOrTheHashedMrzKey()
        {
            using (new DeviceFile(Passport()))
            {
                Chip chip = new Chip();
                chip.connect(Reader);
                // With type 2 the CAN is the password, so the file's 123456 succeeds and any other
                // number fails.
                Assert.False(chip.establishPACE("654321", 2));
                Assert.True(chip.establishPACE("123456", 2));
                Assert.Equal((int)Chip.APPLET_TYPES.ICAO_PACE, chip.getAppletType());
                // With raw mode off, the plain MRZ key is refused. The upper-case SHA-1 hex of its
                // ASCII bytes, which BitConverter.ToString without dashes produces, is accepted.
                chip.useMrzPwdAsRaw(false);
                Assert.False(chip.establishPACE(MrzKey, 1));
                string hashed = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(MrzKey))).Replace("-", "");
                Assert.True(chip.establishAccessControl(hashed, 1));
            }
        }

        [Fact]
        public void CategoriesAndTemplatesComeFromTheChip()
        {
            using (new DeviceFile(Passport()))
            {
                Chip chip = Open();
                SeldeLor.VehicleCategory category = Assert.Single(chip.getCategories());
                Assert.Equal("B", category.Category);
                // The four bytes 01 02 03 04 become hex pairs, the first two joined: 0102/03/04.
                // The next field ends in 05.
                Assert.Equal("0102/03/04", category.ValidFrom);
                Assert.Equal("0102/03/05", category.ValidTo);
                // Each finger line becomes one template, split at the colon into header and data.
                SeldeLor.BiometricTemplate[] templates = chip.getFingersBiometricsTemplates();
                Assert.Equal(2, templates.Length);
                Assert.Equal(new byte[] { 0x01, 0x02 }, templates[0].Header);
                Assert.Equal(new byte[] { 0x0A, 0x0B, 0x0C }, templates[0].Data);
                Assert.Equal(new byte[] { 0x0D }, templates[1].Data);
                Assert.Empty(chip.getIrisBiometricsTemplates());
                // LEFT and THUMB combine to 0x06.
                Assert.Equal(SeldeLor.BiometricSubtypes.LEFT | SeldeLor.BiometricSubtypes.THUMB, (SeldeLor.BiometricSubtypes)0x06);
            }
        }

        [Fact]
        public void AuthenticationOutcomesArePassedThrough()
        {
            // The same temporary file is given for every key path, and the calls with a missing
            // path fail where the existing one succeeds.
            string key = Path.GetTempFileName();
            File.WriteAllText(key, "terminal key");
            // pa = 0, aa = 0 and ca = 1 set the outcomes of passive, active and chip
            // authentication; ispk points at the key file.
            using (new DeviceFile(Passport(1, "pa = 0\naa = 0\nca = 1\nispk = " + key + "\n")))
            {
                Chip chip = Open();
                Assert.Equal((int)Chip.PA_RETURN_CODES.FAILED, chip.passiveAuthentication());
                Assert.Equal((int)Chip.PA_RETURN_CODES.ERR_FILE_READ, chip.passiveAuthentication("/no/such/csca"));
                Assert.False(chip.activeAuthentication());
                Assert.True(chip.chipAuthentication());
                Assert.False(chip.terminalAuthentication(key, key, "/no/such/ispk"));
                Assert.True(chip.terminalAuthentication(key, key, key));
                // A fresh challenge is fetched before each external attempt. Only the data signed
                // with the existing key file is accepted.
                byte[] challenge = chip.getTerminalDataToBeSigned();
                Assert.False(chip.externalTerminalAuthentication(chip.test_getsigned_data(challenge, "/no/such/ispk")));
                challenge = chip.getTerminalDataToBeSigned();
                Assert.True(chip.externalTerminalAuthentication(chip.test_getsigned_data(challenge, key)));
            }
            // The key file is deleted only after the device file has been disposed.
            File.Delete(key);
        }
    }
}
