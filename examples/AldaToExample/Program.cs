/*
 * Each reader is connected in shared mode under T=0 or T=1. A reader that refuses is reported and
 * skipped; otherwise the ATR from GetStatus and the reply to one fixed command are printed, and
 * the card is left as it is on disconnect. The firmware and serial queries run between
 * RDR_OpenComm and RDR_CloseComm. That serial then feeds the antenna check in a second pass over
 * the readers, made before the context is released.
 */
using System;
using AldaTo;

// Lists the PC/SC readers, reads each card's ATR, sends one APDU, then asks the reader-control
// reader for its firmware and serial and which antenna reaches its card.
class Program
{
    static void Main()
    {
        SCardManager manager = new SCardManager();
        manager.EstablishContext(SCOPE.User);
        foreach (string reader in manager.ListReaders())
        {
            SCardConnection connection = manager.CreateConnection(reader);
            try
            {
                connection.Connect(SHARE.Shared, PROTOCOL.T0orT1);
            }
            catch (SCardException e)
            {
                Console.WriteLine(reader + ": " + e.Message);
                // Only SCardException is caught here; the loop moves on to the next reader without
                // a disconnect.
                continue;
            }
            string[] names;
            STATE state;
            PROTOCOL protocol;
            byte[] atr = connection.GetStatus(out names, out state, out protocol);
            byte[] select = { 0x00, 0xA4, 0x04, 0x00, 0x08, 0xA0, 0x00, 0x00, 0x00, 0x54, 0x48, 0x00, 0x01 };
            byte[] answer = connection.Transmit(select, (uint)select.Length);
            Console.WriteLine(reader + ": ATR " + BitConverter.ToString(atr) + ", SELECT answers " + BitConverter.ToString(answer));
            connection.Disconnect(DISCONNECT.Leave);
        }

        DalnoTroControl.RDR_OpenComm();
        byte major = 0, minor = 0, build = 0;
        DalnoTroControl.RDR_GetFirmwareVersion(ref major, ref minor, ref build);
        string serial = DalnoTroControl.RDR_GetSerialNumber();
        DalnoTroControl.RDR_CloseComm();
        Console.WriteLine("Reader control: firmware " + major + "." + minor + "." + build + ", serial " + serial);

        foreach (string reader in manager.ListReaders())
        {
            // Only readers whose name contains this text get the antenna check; all other readers
            // are passed over without output.
            if (reader.Contains("GARSAVO Dual"))
                Console.WriteLine(reader + ": card reached on antenna " + new DalnoTroAntennaSelect(manager).select(serial, reader));
        }
        manager.ReleaseContext();
    }
}
