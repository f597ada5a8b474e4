/*
 * Reads a passport in two stages: it checks and parses the MRZ text, then connects to the chip
 * reader, opens the chip with BAC, PACE or the combined access control, reads the data groups that
 * virtualUI selects, and runs passive, chip and active authentication only where asked. ReadMrz
 * clears the shared virtualUI result fields and calls ReadPassport. It then sends the MRZ, eMRZ,
 * optional data groups, face image and status code to the web page when it is online, and to the
 * Inspection window. DG11, DG12, DG13 and DG16 results are kept both in this object's fields and
 * in slots 11, 12, 13 and 16 of virtualUI.Optional. ParseDG16 walks the BER-TLV bytes of DG16 with
 * ReadTag and ReadLength.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PRITATIA;
using RENBEVO;

namespace OBNENO
{
    /// <summary>DG11, the holder's additional details.</summary>
    public class DataGroup11
    {
        public string FullName { get; set; } = "";
        public string PersonalNumber { get; set; } = "";
        public string FullDateOfBirth { get; set; } = "";
        public string PlaceOfBirth { get; set; } = "";
        public string Address { get; set; } = "";
        public string PhoneNumber { get; set; } = "";
        public string Profession { get; set; } = "";
        public string Title { get; set; } = "";
        public string PersonalSummary { get; set; } = "";
        public string OtherValidTDNumbers { get; set; } = "";
        public string CustodyInfo { get; set; } = "";
    }

    /// <summary>DG12, the document's additional details.</summary>
    public class DataGroup12
    {
        public string IssuingAuthority { get; set; } = "";
        public string DateOfIssue { get; set; } = "";
        public string EndorsementsAndObservations { get; set; } = "";
        public string TaxExitRequirements { get; set; } = "";
        public string DocPersoDateAndTime { get; set; } = "";
        public string SerNumOfPersoSystem { get; set; } = "";
    }

    /// <summary>DG13, the optional details: the holder's height and full name in Thai.</summary>
    public class DataGroup13
    {
        public string Height { get; set; } = "";
        public string FullNameThai { get; set; } = "";
    }

    /// <summary>One DG16 entry, a person to notify.</summary>
    public class DataGroup16
    {
        public string DateRecordPersonToNotify { get; set; } = "";
        public string NamePersonToNotify { get; set; } = "";
        public string TelephonePersonToNotify { get; set; } = "";
        public string AddressPersonToNotify { get; set; } = "";
    }

    /// <summary>
    /// Reads a passport: the MRZ given by the passport reader, then the chip through SeldeLor with
    /// the access control, data groups and authentications that virtualUI asks for. The result
    /// goes to the web page and to the Inspection window.
    /// </summary>
    class ELyctisMain
    {
        /// <summary>
        /// These fields are replaced only when their group reads successfully, so a read that skips
        /// or fails a group leaves the previous passport's values here. virtualUI.Optional is
        /// rebuilt for each read.
        /// </summary>
        public DataGroup11 clDG11 = new DataGroup11();
        public DataGroup12 clDG12 = new DataGroup12();
        public DataGroup13 clDG13 = new DataGroup13();
        public DataGroup16[] clDG16 = new DataGroup16[0];

        /// <summary>
        /// Created by InitPassport; ReadPassport creates it itself if InitPassport has not run yet.
        /// </summary>
        private SeldeLor.SeldeLor chip;

        public void InitPassport()
        {
            chip = new SeldeLor.SeldeLor();
            GL_SCR.GarsaVo.UpdateComboBoxCcidReaders();
        }

        public void ReadMrz(string mrz)
        {
            // A new 17-slot array lets ReadDataGroups fill indexes 11, 12, 13 and 16. Every result
            // field is cleared first, so a read that fails early reports nothing left over from
            // the previous passport.
            virtualUI.Optional = new object[17];
            virtualUI.Mrz = mrz ?? "";
            virtualUI.Emrz = "";
            virtualUI.ImageFace = null;
            virtualUI.str_MrzCheckDigit = "";
            // status is either the ReturnCode of the step that failed or the data-group status,
            // and it is sent as it is even when nothing was read.
            int status = ReadPassport(virtualUI.Mrz);
            // The MRZ lines arrive separated by CRLF. The web page gets them as one string, so two
            // 44-character lines become 88 characters, while the Inspection window gets the lines
            // unchanged.
            string joinedMrz = virtualUI.Mrz.Replace("\r\n", "");
            if (GL_SCR.WebpageOnline && GL_SCR.gl_serviceIDCard != null)
                GL_SCR.gl_serviceIDCard.SendResponse_ReadPASSPORT(joinedMrz, virtualUI.Emrz, virtualUI.Optional, virtualUI.ImageFace, status);
            if (GL_SCR.formSetting != null)
                GL_SCR.formSetting.DisplayPPDataInspection(virtualUI.Mrz, virtualUI.Emrz, virtualUI.ImageFace);
        }

        private int ReadPassport(string mrz)
        {
            // An MRZ made only of line breaks counts as empty.
            if (mrz.Replace("\r\n", "") == "") return ReturnCode.WP_READ_MRZ_ERROR;
            SeldeLor.CyviraMrzParser parser = new SeldeLor.CyviraMrzParser();
            if (!parser.Parse(mrz)) return ReturnCode.WP_MRZ_INCORRECT_DATA;
            // Four flags in a fixed order (document number, birth date, expiry date, overall),
            // each "1" or "0", joined by '#'. A bad expiry check digit alone gives "1#1#0#1". The
            // read goes on whatever the flags say.
            virtualUI.str_MrzCheckDigit = string.Join("#", new[] { parser.IsCheckDigitOfDocNumValid(), parser.IsCheckDigitOfDobValid(), parser.IsCheckDigitOfDoeValid(), parser.IsCheckDigitOfOverAllMrzValid() }.Select(valid => valid ? "1" : "0"));

            if (chip == null) InitPassport();
            // The reader list is refreshed before its selected name is passed to connect.
            GL_SCR.GarsaVo.UpdateComboBoxCcidReaders();
            // A nonzero connect result returns before the try, so disconnect is only called after
            // a successful connect.
            if (chip.connect(virtualUI.comboBoxCcidReaders_Text) != 0) return ReturnCode.WP_CONNECTION_ERROR;
            try
            {
                // The APDU format is set on the connected chip before any access control command.
                chip.setApduFormat((uint)virtualUI.PPApduType);
                int status = AccessControl(parser.GetMrzPwd());
                // A failed access control stops the read before any data group is read; the
                // finally block still disconnects.
                if (status != ReturnCode.WX_SUCCESS) return status;
                // Data-group errors do not stop the authentications. status becomes
                // WP_READ_DG_ERROR if any selected group failed.
                status = ReadDataGroups();
                // && short-circuits, so each authentication runs only when its checkbox is set. 1
                // means it passed, and 0 covers both "not asked" and "failed".
                virtualUI.PA_Result = virtualUI.checkBoxPA && PassiveAuthentication() ? 1 : 0;
                virtualUI.CA_Result = virtualUI.checkBoxCA && chip.chipAuthentication() ? 1 : 0;
                virtualUI.AA_Result = virtualUI.checkBoxAA && chip.activeAuthentication() ? 1 : 0;
                return status;
            }
            finally
            {
                // Runs on every path after a successful connect, exceptions included.
                chip.disconnect();
            }
        }

        /// <summary>
        /// Opens the chip with the MRZ key, or with the CAN where PACE asks for it. Accesscontrol_Result
        /// becomes the ACCESSTYPE that succeeded, or -1.
        /// </summary>
        private int AccessControl(string mrzPwd)
        {
            // The CAN is used only when CAN is the chosen password type and a default CAN is set;
            // otherwise the MRZ key is used. The type is passed as 2 for CAN and 1 for MRZ.
            bool useCan = virtualUI.PasswordTypeCAN && !string.IsNullOrEmpty(virtualUI.textBoxDefaultCAN);
            string pwd = useCan ? virtualUI.textBoxDefaultCAN : mrzPwd;
            int pwdType = useCan ? 2 : 1;
            chip.useMrzPwdAsRaw(true);
            bool opened;
            int failure;
            if (virtualUI.AccessControlBAC)
            {
                // BAC always takes the MRZ key and ignores the CAN choice.
                opened = chip.establishBAC(mrzPwd);
                failure = ReturnCode.WP_DO_BAC_ERROR;
            }
            else if (virtualUI.AccessControlPACE)
            {
                opened = chip.establishPACE(pwd, pwdType);
                failure = ReturnCode.WP_DO_PACE_ERROR;
            }
            else
            {
                // When neither flag is set, the combined call gets the same password and type that
                // PACE would.
                opened = chip.establishAccessControl(pwd, pwdType);
                failure = ReturnCode.WP_DO_ACCESS_CONTROL_ERROR;
            }
            // The recorded type comes from the applet the chip reports after opening, not from the
            // branch taken. An ICAO_PACE applet gives PACE, any other gives BAC, and a failure
            // gives -1.
            virtualUI.Accesscontrol_Result = !opened ? -1
                : chip.getAppletType() == (int)SeldeLor.SeldeLor.APPLET_TYPES.ICAO_PACE ? (int)ACCESSTYPE.PACE : (int)ACCESSTYPE.BAC;
            return opened ? ReturnCode.WX_SUCCESS : failure;
        }

        private int ReadDataGroups()
        {
            int status = ReturnCode.WX_SUCCESS;
            // Runs one reader call and treats a negative result as a failure that sets the shared
            // status. Because it returns whether the read worked, each group's getters run only
            // after a good read, and later groups are still tried.
            Func<Func<int>, bool> read = readDG =>
            {
                bool ok = readDG() >= 0;
                if (!ok) status = ReturnCode.WP_READ_DG_ERROR;
                return ok;
            };
            // DG1 supplies the chip's MRZ string (eMRZ), and DG2 the face image.
            if (virtualUI.listViewBACItemDG1 && read(chip.readDG1)) virtualUI.Emrz = chip.getMRZString();
            if (virtualUI.listViewBACItemDG2 && read(chip.readDG2)) virtualUI.ImageFace = chip.getPhoto();
            if (virtualUI.listViewBACItemDG11 && read(chip.readDG11))
            {
                clDG11 = new DataGroup11
                {
                    FullName = chip.getFullName(), PersonalNumber = chip.getPersonalNumberDg11(), FullDateOfBirth = chip.getFullBirthDate(),
                    PlaceOfBirth = chip.getBirthPlace(), Address = chip.getResidence(), PhoneNumber = chip.getPhoneNumber(),
                    Profession = chip.getProfession(), Title = chip.getTitle(), PersonalSummary = chip.getPersonalSummary(),
                    OtherValidTDNumbers = chip.getOtherValidTdNumbers(), CustodyInfo = chip.getCustodyInfo()
                };
                virtualUI.Optional[11] = clDG11;
            }
            if (virtualUI.listViewBACItemDG12 && read(chip.readDG12))
            {
                clDG12 = new DataGroup12
                {
                    IssuingAuthority = chip.getIssuingAuthority(), DateOfIssue = chip.getDeliveryDate(),
                    EndorsementsAndObservations = chip.getEndorsementsAndObservations(), TaxExitRequirements = chip.getTaxExitRequirements(),
                    DocPersoDateAndTime = chip.getDocPersoDateAndTime(), SerNumOfPersoSystem = chip.getSerNumOfPersoSystem()
                };
                virtualUI.Optional[12] = clDG12;
            }
            if (virtualUI.listViewBACItemDG13 && read(chip.readDG13))
            {
                // The optional details read "<full name in Thai>#<height>".
                string[] details = chip.getOptionalDetails().Split('#');
                // Text with no '#' becomes the whole Thai name with an empty height, for example
                // "X#170" gives name "X" and height "170". Parts after a second '#' are dropped.
                clDG13 = new DataGroup13 { FullNameThai = details[0], Height = details.Length > 1 ? details[1] : "" };
                virtualUI.Optional[13] = clDG13;
            }
            if (virtualUI.listViewBACItemDG16 && read(chip.readDG16))
            {
                // Only the first person to notify goes into Optional[16], and the rest stay in
                // clDG16. An empty parse leaves slot 16 null.
                clDG16 = ParseDG16(chip.getDG16());
                if (clDG16.Length > 0) virtualUI.Optional[16] = clDG16[0];
            }
            return status;
        }

        private bool PassiveAuthentication()
        {
            int result;
            // The overload depends on which paths are set: neither, CSCA only, or CSCA and
            // external DS. An external DS given without a CSCA is ignored.
            if (string.IsNullOrEmpty(virtualUI.textBoxCSCA)) result = chip.passiveAuthentication();
            else if (string.IsNullOrEmpty(virtualUI.textBoxExternalDS)) result = chip.passiveAuthentication(virtualUI.textBoxCSCA);
            else result = chip.passiveAuthentication(virtualUI.textBoxCSCA, virtualUI.textBoxExternalDS);
            // Any code other than SUCCESS counts as failed.
            return result == (int)SeldeLor.SeldeLor.PA_RETURN_CODES.SUCCESS;
        }

        /// <summary>
        /// DG16 (ICAO 9303): tag 70 holding the entry count (02) and one A1 template per person to
        /// notify, with 5F50 date, 5F51 name, 5F52 telephone and 5F53 address.
        /// </summary>
        internal static DataGroup16[] ParseDG16(byte[] dg)
        {
            List<DataGroup16> entries = new List<DataGroup16>();
            int position = 0;
            // The outer length is read before the tag is checked. outerEnd counts from just after
            // the header: bytes 70 82 01 00 give tag 0x70, length 256 and outerEnd 4 + 256 = 260.
            int outerTag = ReadTag(dg, ref position);
            int outerEnd = ReadLength(dg, ref position) + position;
            if (outerTag != 0x70) return new DataGroup16[0];
            // The dg.Length bound stops the walk at the end of the data when a stated length runs
            // past it.
            while (position < outerEnd && position < dg.Length)
            {
                int tag = ReadTag(dg, ref position);
                int end = ReadLength(dg, ref position) + position;
                // Objects other than A1, such as the 02 entry count, are skipped by jumping to
                // their end.
                if (tag == 0xA1)
                {
                    DataGroup16 entry = new DataGroup16();
                    while (position < end)
                    {
                        int field = ReadTag(dg, ref position);
                        int length = ReadLength(dg, ref position);
                        // The text is clipped to the bytes that remain, so a field that claims
                        // more than is left decodes only what is present.
                        string text = Encoding.UTF8.GetString(dg, position, Math.Min(length, dg.Length - position));
                        if (field == 0x5F50) entry.DateRecordPersonToNotify = text;
                        else if (field == 0x5F51) entry.NamePersonToNotify = text.Replace("<<", " ").Replace("<", " ").Trim();
                        else if (field == 0x5F52) entry.TelephonePersonToNotify = text;
                        else if (field == 0x5F53) entry.AddressPersonToNotify = text;
                        // The position moves past each field, and below past each whole template,
                        // by the stated lengths whatever was decoded.
                        position += length;
                    }
                    entries.Add(entry);
                }
                position = end;
            }
            return entries.ToArray();
        }

        private static int ReadTag(byte[] data, ref int position)
        {
            // Past the end of the data it returns tag 0 without moving.
            if (position >= data.Length) return 0;
            int tag = data[position++];
            // Low five bits all set marks a two-byte tag, so 5F then 50 gives 0x5F50. At most one
            // more byte is taken.
            if ((tag & 0x1F) == 0x1F && position < data.Length) tag = tag << 8 | data[position++];
            return tag;
        }

        private static int ReadLength(byte[] data, ref int position)
        {
            if (position >= data.Length) return 0;
            int length = data[position++];
            // In the short form, a byte under 0x80 is the length itself. In the long form, its low
            // seven bits give the number of big-endian bytes that follow: 82 01 2C gives 300.
            // Truncated data uses only the bytes that are available.
            if (length < 0x80) return length;
            int count = length & 0x7F;
            length = 0;
            for (int i = 0; i < count && position < data.Length; i++) length = length << 8 | data[position++];
            return length;
        }
    }
}
