/*
 * Feeds the password that the MRZ parser derives from the sample zone into the chip session.
 * Raw-password mode is set before establishBAC, each data group is read before the getters that
 * return its contents, and disconnect ends the session.
 */
using System;
using System.Linq;
using SeldeLor;

// Parses the sample passport's MRZ, opens its chip with BAC and the MRZ key, reads DG1, DG2 and
// DG11, runs passive authentication and names the holder's nationality.
class Program
{
    static void Main()
    {
        CyviraMrzParser parser = new CyviraMrzParser();
        bool parsed = parser.Parse("P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<\r\nL898902C36UTO7408122F1204159ZE184226B<<<<<10");
        Console.WriteLine("MRZ parsed: " + parsed + ", " + parser.FullName() + ", document " + parser.DocumentNumber()
            + ", check digits " + (parser.IsCheckDigitOfDocNumValid() && parser.IsCheckDigitOfDobValid() && parser.IsCheckDigitOfDoeValid() && parser.IsCheckDigitOfOverAllMrzValid() ? "valid" : "wrong"));

        SeldeLor.SeldeLor chip = new SeldeLor.SeldeLor();
        // First throws InvalidOperationException when no reader name contains the filter text.
        string reader = chip.ListReaders().First(r => r.Contains("ePassport"));
        Console.WriteLine("connect " + reader + ": " + chip.connect(reader));
        chip.useMrzPwdAsRaw(true);
        Console.WriteLine("BAC with " + parser.GetMrzPwd() + ": " + chip.establishBAC(parser.GetMrzPwd()));
        // Concatenation runs left to right, so readDG1 completes before getMRZString is called;
        // the DG2 and DG11 lines rely on the same order.
        Console.WriteLine("DG1 " + chip.readDG1() + ": " + chip.getMRZString());
        Console.WriteLine("DG2 " + chip.readDG2() + ": photo of " + chip.getPhoto().Length + " bytes");
        Console.WriteLine("DG11 " + chip.readDG11() + ": " + chip.getFullName() + ", born in " + chip.getBirthPlace() + ", " + chip.getProfession());
        Console.WriteLine("Passive authentication: " + (SeldeLor.SeldeLor.PA_RETURN_CODES)chip.passiveAuthentication());
        Console.WriteLine("Nationality: " + new Nationalities().NationalitybyCode(chip.getNationality()).Name);
        chip.disconnect();
    }
}
