/*
 * Drives the AldaTo smart-card classes against readers described in a temporary text file. Each
 * test writes that description through DeviceFile, which puts the file's path in a process-wide
 * environment variable. The test then calls SCardManager, SCardConnection, DalnoTroControl and
 * DalnoTroAntennaSelect and checks their answers. Some tests rewrite the file partway through to
 * take a card away or turn the antenna. DalnoTroControl is used through static members, so each
 * test that opens its port closes it again, and later tests expect it closed.
 */
using System;
using System.Threading;
using AldaTo;
using Xunit;

namespace Tests
{
    public class AldaToTests
    {
        const string Serial = "GS0000000000000000000000000000A1";

        /// <summary>
        /// Each mapping line is a command in hex, a colon, then the reply in hex. Reader B holds a
        /// card when card is 1, answers the select APDU with 90 00 and answers control bytes 01 02
        /// with 0A 0B 90 00. Reader A never has a card. The GARSAVO reader carries the serial,
        /// firmware 2.1.7, the antenna side and its own card flag.
        /// </summary>
        static string Readers(int card, string antenna = "back", int garsavoCard = 1)
        {
            return "[pcsc Reader B]\ncard = " + card + "\natr = 3B 67 00 00\n"
                + "apdu = 00 A4 04 00 02 3F 00 : 90 00\ncontrol = 01 02 : 0A 0B 90 00\n"
                + "[pcsc Reader A]\ncard = 0\n"
                + "[pcsc GARSAVO Reader]\nserial = " + Serial + "\nfirmware = 2.1.7\nantenna = " + antenna + "\ncard = " + garsavoCard + "\natr = 3B 8F 80 01\n";
        }

        /// <summary>
        /// Listing readers fails without an established context, as FailedCallsThrowWithTheirCode
        /// shows, so every manager here is made through this helper.
        /// </summary>
        static SCardManager Manager()
        {
            SCardManager manager = new SCardManager();
            manager.EstablishContext(SCOPE.User);
            return manager;
        }

        [Fact]
        public void CardIsListedConnectedAndSpokenTo()
        {
            using (new DeviceFile(Readers(1)))
            {
                SCardManager manager = Manager();
                // The file lists B, A, GARSAVO in that order, yet the names come back sorted
                // alphabetically.
                Assert.Equal(new[] { "GARSAVO Reader", "Reader A", "Reader B" }, manager.ListReaders());
                SCardConnection connection = manager.CreateConnection("Reader B");
                connection.Connect(SHARE.Shared, PROTOCOL.T0orT1);
                string[] names;
                STATE state;
                PROTOCOL protocol;
                Assert.Equal(new byte[] { 0x3B, 0x67, 0x00, 0x00 }, connection.GetStatus(out names, out state, out protocol));
                Assert.Equal(new[] { "Reader B" }, names);
                // T0orT1 was requested and T1 is the protocol reported.
                Assert.Equal(PROTOCOL.T1, protocol);
                Assert.Equal(new byte[] { 0x90, 0x00 }, connection.Transmit(new byte[] { 0x00, 0xA4, 0x04, 0x00, 0x02, 0x3F, 0x00 }, 7));
                // An APDU with no mapping in the file gets 6D 00 as a reply rather than an
                // exception.
                Assert.Equal(new byte[] { 0x6D, 0x00 }, connection.Transmit(new byte[] { 0x00, 0xB0, 0x00, 0x00, 0x00 }, 5));
                // The mapped reply has four bytes but five were allowed, and the asserted result
                // is five long with a trailing zero, so the output is not cut to the reply length.
                Assert.Equal(new byte[] { 0x0A, 0x0B, 0x90, 0x00, 0x00 }, connection.Control((uint)manager.GetCtlCode(3500), new byte[] { 0x01, 0x02 }, 2, 5));
                connection.BeginTransaction();
                connection.EndTransaction(DISCONNECT.Leave);
                // Ending a transaction a second time, with none open, must throw.
                Assert.Throws<SCardException>(() => connection.EndTransaction(DISCONNECT.Leave));
                connection.Disconnect(DISCONNECT.Leave);
                Assert.False(connection.Connected);
                manager.ReleaseContext();
            }
        }

        [Fact]
        public void FailedCallsThrowWithTheirCode()
        {
            using (new DeviceFile(Readers(1)))
            {
                SCardManager manager = Manager();
                // Connect failures carry the PC/SC code in ErrCode. An unlisted reader gives
                // SCARD_E_UNKNOWN_READER and a listed reader with card = 0 gives
                // SCARD_E_NO_SMARTCARD.
                SCardException unknown = Assert.Throws<SCardException>(() => manager.CreateConnection("Reader Z").Connect(SHARE.Shared, PROTOCOL.T0orT1));
                Assert.Equal(SCardException.SCARD_E_UNKNOWN_READER, unknown.ErrCode);
                SCardException noCard = Assert.Throws<SCardException>(() => manager.CreateConnection("Reader A").Connect(SHARE.Shared, PROTOCOL.T0orT1));
                Assert.Equal(SCardException.SCARD_E_NO_SMARTCARD, noCard.ErrCode);
                // This manager never called EstablishContext, so listing fails.
                Assert.Throws<SCardException>(() => new SCardManager().ListReaders());
            }
        }

        [Fact]
        public void StatusChangeSeesInsertAndRemovalAndTimesOut()
        {
            using (DeviceFile file = new DeviceFile(Readers(1)))
            {
                SCardManager manager = Manager();
                // The caller claims the reader is empty while the file holds a card, so the first
                // wait returns at once. rgbAtr is a 36-byte buffer, and cbAtr reports the 4 ATR
                // bytes actually filled.
                SCARD_READERSTATE[] states = { new SCARD_READERSTATE { szReader = "Reader B", dwCurrentState = (uint)SCARD_STATE.SCARD_STATE_EMPTY, rgbAtr = new byte[36] } };
                Assert.Equal(0, manager.GetStatusChange(1000, states));
                Assert.Equal((uint)(SCARD_STATE.SCARD_STATE_PRESENT | SCARD_STATE.SCARD_STATE_CHANGED), states[0].dwEventState);
                Assert.Equal(4u, states[0].cbAtr);

                states[0].dwCurrentState = (uint)SCARD_STATE.SCARD_STATE_PRESENT;
                // Once the claimed state matches the file, nothing changes within 200 ms and the
                // timeout comes back as a return value, not an exception.
                Assert.Equal(SCardException.SCARD_E_TIMEOUT, manager.GetStatusChange(200, states));

                // The thread rewrites the file with card = 0 only after the wait has started, so
                // the passing result shows the wait picks up a change made while it blocks.
                new Thread(() => { Thread.Sleep(200); file.Write(Readers(0)); }).Start();
                Assert.Equal(0, manager.GetStatusChange(5000, states));
                Assert.Equal((uint)(SCARD_STATE.SCARD_STATE_EMPTY | SCARD_STATE.SCARD_STATE_CHANGED), states[0].dwEventState);
            }
        }

        [Fact]
        public void ReaderControlAnswersFirmwareSerialBlocksAndRegisters()
        {
            using (new DeviceFile(Readers(1)))
            {
                // Only the GARSAVO entry has a serial, so it is the only one listed.
                Assert.Equal(new[] { Serial }, DalnoTroControl.RDR_ListReaders());
                DalnoTroControl.RDR_OpenComm(Serial);
                try
                {
                    byte major = 0, minor = 0, build = 0;
                    // The file's firmware = 2.1.7 is split into major, minor and build bytes.
                    DalnoTroControl.RDR_GetFirmwareVersion(ref major, ref minor, ref build);
                    Assert.Equal(new byte[] { 2, 1, 7 }, new[] { major, minor, build });
                    Assert.Equal(Serial, DalnoTroControl.RDR_GetSerialNumber());
                    byte[] block = new byte[128];
                    block[3] = 0x3F;
                    // A 128-byte block with one non-zero byte reads back unchanged. The static
                    // block was never written and reads as all zeros.
                    DalnoTroControl.RDR_SetDynamicRFParams(block);
                    Assert.Equal(block, DalnoTroControl.RDR_GetDynamicRFParams());
                    Assert.Equal(new byte[128], DalnoTroControl.RDR_GetStaticRFParams());
                    // Register calls go straight to the native class and return 0 on success; the
                    // value written to register 0x10 is read back.
                    Assert.Equal(0, DalnoTroControl.DalnoTroControlNative.RDR_WriteCTLRegister(0x10, 0x5A));
                    byte value = 0;
                    Assert.Equal(0, DalnoTroControl.DalnoTroControlNative.RDR_ReadCTLRegister(0x10, ref value));
                    Assert.Equal(0x5A, value);
                    DalnoTroControl.RDR_SetRF(false);
                    DalnoTroControl.RDR_StartPolling();
                    DalnoTroControl.RDR_StopPolling();
                }
                finally
                {
                    // Closing in finally means a failed assertion cannot leave the static port
                    // open for the next test.
                    DalnoTroControl.RDR_CloseComm();
                }
            }
        }

        [Fact]
        public void ReaderControlFailuresAreReported()
        {
            using (new DeviceFile(Readers(1)))
            {
                // No port is open at this point, so asking for the serial fails with a non-zero
                // code.
                DalnoTroException closed = Assert.Throws<DalnoTroException>(() => DalnoTroControl.RDR_GetSerialNumber());
                Assert.NotEqual(0, closed.ErrCode);
                // A well-formed serial that no reader in the file carries throws
                // DalnoTroException, whereas the short GS01 throws FormatException instead.
                Assert.Throws<DalnoTroException>(() => DalnoTroControl.RDR_OpenComm("GS0000000000000000000000000000B2"));
                Assert.Throws<FormatException>(() => DalnoTroControl.RDR_OpenComm("GS01"));
            }
        }

        [Fact]
        public void AntennaSelectFindsTheSideTheCardLiesOn()
        {
            using (DeviceFile file = new DeviceFile(Readers(1, "back")))
            {
                // With a card present the result follows the antenna line; with the GARSAVO card
                // flag at 0 it is NONE.
                Assert.Equal(DalnoTroAntennaSelect.ANTENNA.BACK, new DalnoTroAntennaSelect(Manager()).select(Serial, "GARSAVO Reader"));
                file.Write(Readers(1, "front"));
                Assert.Equal(DalnoTroAntennaSelect.ANTENNA.FRONT, new DalnoTroAntennaSelect(Manager()).select(Serial, "GARSAVO Reader"));
                file.Write(Readers(1, "front", 0));
                Assert.Equal(DalnoTroAntennaSelect.ANTENNA.NONE, new DalnoTroAntennaSelect(Manager()).select(Serial, "GARSAVO Reader"));

                const string other = "GS0000000000000000000000000000C3";
                // A second reader with its own serial gets byte 127 of its dynamic RF block set to
                // 0x5A beforehand. The later read then shows that running select on both readers
                // leaves that byte as it was.
                file.Write(Readers(1) + "[pcsc Reader C]\nserial = " + other + "\n");
                byte[] block = new byte[128];
                block[127] = 0x5A;
                DalnoTroControl.RDR_OpenComm(other);
                DalnoTroControl.RDR_SetDynamicRFParams(block);
                DalnoTroControl.RDR_CloseComm();
                DalnoTroAntennaSelect select = new DalnoTroAntennaSelect(Manager());
                select.select(Serial, "GARSAVO Reader");
                select.select(other, "Reader C");
                DalnoTroControl.RDR_OpenComm(other);
                block = DalnoTroControl.RDR_GetDynamicRFParams();
                DalnoTroControl.RDR_CloseComm();
                Assert.Equal(0x5A, block[127]);
            }
        }

        [Fact]
        public void ControlCodeSetsTheDeviceTypeAndFunction()
        {
            // Device type 0x31 goes in bits 16 and up and the function is shifted left by two:
            // 3500 × 4 = 14000 = 0x36B0, giving 0x3136B0. No context is needed for this call.
            Assert.Equal(0x3136B0, new SCardManager().GetCtlCode(3500));
        }
    }
}
