/*
 * Holds application-wide connection, passport-reading and option state as static fields, and saves
 * the option subset to an INI file. Both SaveOptionToini and LoadOptionFromini first call
 * InitializevirsualUI, which makes sure RDComp/RDComp.ini exists under the user's Personal folder
 * and points SecIni at it. Saving writes the bool and text fields to named sections and keys.
 * Loading reads those same section and key pairs back into the same fields, so the two methods
 * must stay in step. After either one, ListViewBAC and ListViewBAP hold name and raw-value pairs
 * taken from the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;


namespace OBNENO
{
    /// <summary>
    /// Every member is static, so each value is shared across the whole process. Whatever a caller
    /// last assigned to a field is what the next save writes.
    /// </summary>
    class virtualUI
    {
        /// <summary>
        /// Replaced with a new IniFile on each InitializevirsualUI call. It is null until the first
        /// save or load runs, and only those two methods use it.
        /// </summary>
        private static IniFile SecIni;

        #region Connection

        /// <summary>
        /// The connection fields are not written to or read from the INI file by this class, so
        /// they last only for the current run.
        /// </summary>
        public static string[] g_comportlist = null;
        public static int ComPortAutoSelect = 0;

        public static string oldComPortname;
        public static bool HavevCOM_flag = false;

        public static string PartNumber_COM;
        public static string serialNumber_COM;

        #endregion

        #region Passport

        // Control Option
        public static bool PPMrz = false;
        public static bool PPEmrz = false;
        public static bool PPExtraData = false;
        public static bool PPImageFace = false;
        public static bool PPSignature = false;
        public static int PPAccessControl;
        public static bool PPPassiveAuth = false;
        public static bool PPChipAuth = false;
        public static bool PPActiveAuth = false;

        /// <summary>
        /// A second set of flags parallel to the PP ones above. Neither set is persisted by the
        /// save and load methods.
        /// </summary>
        public static bool AutoPPMrz = false;
        public static bool AutoPPEmrz = false;
        public static bool AutoPPExtraData = false;
        public static bool AutoPPImageFace = false;
        public static bool AutoPPSignature = false;
        public static int AutoPPAccessControl;
        public static bool AutoPPPassiveAuth = false;
        public static bool AutoPPChipAuth = false;
        public static bool AutoPPActiveAuth = false;
        /// <summary>
        /// Starts at -1, which is outside the 0–2 range that LoadOptionFromini accepts. If
        /// SaveOptionToini runs before any load, it writes "-1", and the next load replaces that
        /// with 1.
        /// </summary>
        public static int PPApduType = -1;               

        // Reading Value
        public static string Mrz;
        public static string Emrz;
        /// <summary>
        /// This class never allocates or clears these buffers, so they stay null until some caller
        /// assigns them.
        /// </summary>
        public static byte[] ImageFace;
        public static byte[] ImageSignature;
        public static string str_MrzCheckDigit;
        /// <summary>
        /// The result codes are plain ints with no meaning defined here, and none of them is
        /// persisted.
        /// </summary>
        public static int PA_Result;
        public static int CA_Result;
        public static int AA_Result;
        public static int TA_Result;
        public static int Accesscontrol_Result;

        // BAP List Selection Option
        public static object[] Optional = new object[17];
        public static bool AutoPassportRead_flag = false;
        public static bool PPRead_int_Flag = false;
        public static int PPStatus;

        // BAPList Selection Option
        public static bool listViewBAPItemDG1;
        public static bool listViewBAPItemDG2;
        public static bool listViewBAPItemDG3;
        public static bool listViewBAPItemDG4;
        public static bool listViewBAPItemDG5;
        public static bool listViewBAPItemDG6;
        public static bool listViewBAPItemDG7;
        public static bool listViewBAPItemDG8;
        public static bool listViewBAPItemDG9;
        public static bool listViewBAPItemDG10;
        public static bool listViewBAPItemDG11;
        public static bool listViewBAPItemDG12;
        public static bool listViewBAPItemDG13;
        public static bool listViewBAPItemDG14;
        public static bool listViewBAPItemDG15;

        /// <summary>
        /// Both save and load fill this with fifteen two-element arrays. Element 0 is the key name
        /// from buffListViewBAP, and element 1 is the raw string read from section ListViewBAP,
        /// with no bool conversion. For example, entry 2 is the key listViewItemDG3 paired with its
        /// stored text.
        /// </summary>
        public static object[][] ListViewBAP = new object[15][];
        /// <summary>
        /// Index i holds the key for DG(i+1). The fill loops run to ListViewBAP.Length and index
        /// this array with the same counter, so both arrays must stay fifteen long or the loop
        /// throws IndexOutOfRangeException.
        /// </summary>
        private static string[] buffListViewBAP = new string[15]{"listViewItemDG1", "listViewItemDG2", "listViewItemDG3", "listViewItemDG4", "listViewItemDG5", 
                                                            "listViewItemDG6", "listViewItemDG7", "listViewItemDG8", "listViewItemDG9", "listViewItemDG10", 
                                                            "listViewItemDG11", "listViewItemDG12", "listViewItemDG13", "listViewItemDG14", "listViewItemDG15" };

        // BACList Selection Option
        public static bool listViewBACItemCA;
        public static bool listViewBACItemDG1;
        public static bool listViewBACItemDG2;
        public static bool listViewBACItemDG3;
        public static bool listViewBACItemDG4;
        public static bool listViewBACItemDG5;
        public static bool listViewBACItemDG6;
        public static bool listViewBACItemDG7;
        public static bool listViewBACItemDG8;
        public static bool listViewBACItemDG9;
        public static bool listViewBACItemDG10;
        public static bool listViewBACItemDG11;
        public static bool listViewBACItemDG12;
        public static bool listViewBACItemDG13;
        public static bool listViewBACItemDG14;
        public static bool listViewBACItemDG15;
        public static bool listViewBACItemDG16;

        /// <summary>
        /// Seventeen pairs read from section ListView, not a section with BAC in its name. Index 0
        /// is the CA entry, and index n is DGn, so DG5 sits at index 5.
        /// </summary>
        public static object[][] ListViewBAC = new object[17][];
        /// <summary>
        /// CA comes first, which shifts each DG key up by one compared with buffListViewBAP. The
        /// length must match ListViewBAC's seventeen for the same reason as the BAP array.
        /// </summary>
        private static string[] buffListViewBAC = new string[17] {"listViewItemCA", "listViewItemDG1", "listViewItemDG2", "listViewItemDG3", "listViewItemDG4", "listViewItemDG5", "listViewItemDG6", "listViewItemDG7", "listViewItemDG8", "listViewItemDG9", 
                                                            "listViewItemDG10", "listViewItemDG11", "listViewItemDG12", "listViewItemDG13", "listViewItemDG14", "listViewItemDG15", "listViewItemDG16" };

        // Info
        public static List<string> comboBoxMAPName;
        /// <summary>
        /// These lists and combo texts are neither created nor persisted here, so they start null
        /// until assigned.
        /// </summary>
        public static List<string> comboBoxComPort;
        public static List<string> comboBoxCcidReaders;
        public static List<string> comboBoxApduType;

        public static string comboBoxComPort_Text;
        public static string comboBoxCcidReaders_Text;

        public static List<string> DGResult;

        public static string textBoxMrz;

        //Configuration
        public static bool AccessControlAuto;
        /// <summary>
        /// The Auto, BAC and PACE flags are saved and loaded one by one. Nothing here forces
        /// exactly one of them to be true, so the file can hold any mix. The same holds for the
        /// three password-type flags.
        /// </summary>
        public static bool AccessControlBAC;
        public static bool AccessControlPACE;
        public static bool PasswordTypeAskPwd;
        public static bool PasswordTypeMRZ;
        public static bool PasswordTypeCAN;
        /// <summary>
        /// Saved and loaded as raw text, with no format or length check.
        /// </summary>
        public static string textBoxDefaultCAN;

        /// <summary>
        /// Persisted under section Reading Options with short keys (PA, AA, CA, TA). The other
        /// checkboxes use spaced keys such as Enable Log, and these must match exactly between save
        /// and load.
        /// </summary>
        public static bool checkBoxPA;
        public static bool checkBoxAA;
        public static bool checkBoxCA;
        public static bool checkBoxTA;
        public static bool checkBoxEnableLog;
        public static bool checkBoxManualMRZ;
        public static bool checkBoxFindAntenna;
        public static bool checkBoxCSV;        
        public static bool checkBoxAutoDetect;
        /// <summary>
        /// The Terminal and Passive Authentication strings are stored and restored as raw text,
        /// without conversion.
        /// </summary>
        public static string textBoxDV;
        public static string textBoxIS;
        public static string textBoxISPK;
        public static string textBoxCSCA;
        public static string textBoxExternalDS;

        /// <summary>
        /// Runs at the start of both save and load, so neither needs an earlier setup call. It
        /// rebuilds the path each time, creates the RDComp folder if it is missing, and seeds
        /// RDComp.ini from the embedded resource only when the file does not exist. It therefore
        /// never overwrites a settings file that is already there.
        /// </summary>
        private static void InitializevirsualUI()
        {
            string iniPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "RDComp");
            if (!Directory.Exists(iniPath))
            {
                // Directory.CreateDirectory also succeeds when the folder already exists, so the
                // check only skips a call that is not needed.
                Directory.CreateDirectory(iniPath);
            }
            string FilePath = Path.Combine(iniPath, "RDComp.ini");
            // This step must come after the folder step, because File.WriteAllText fails when the
            // target directory is missing.
            if (!File.Exists(FilePath))
            {
                // The default file contents come from the embedded resource OBNENO.
                File.WriteAllText(FilePath, RENBEVO.Properties.Resources.OBNENO);
            }
            // A new IniFile is created on every call and replaces the previous SecIni reference.
            SecIni = new IniFile(FilePath);
        }

        /// <summary>
        /// Copies every persisted option from the static fields into the INI file, then refreshes
        /// ListViewBAC and ListViewBAP from what was just written. The method reads only the
        /// fields, so callers must store control states in them before calling it.
        /// </summary>
        public static void SaveOptionToini()
        {
            InitializevirsualUI();

            // BAC flags go to section ListView. Key listViewItemCA holds the CA flag, and
            // listViewItemDG1 to DG16 follow.
            SecIni.IniWriteValue("ListView", "listViewItemCA", SecIni.boolToString(listViewBACItemCA));
            SecIni.IniWriteValue("ListView", "listViewItemDG1", SecIni.boolToString(listViewBACItemDG1));
            SecIni.IniWriteValue("ListView", "listViewItemDG2", SecIni.boolToString(listViewBACItemDG2));
            SecIni.IniWriteValue("ListView", "listViewItemDG3", SecIni.boolToString(listViewBACItemDG3));
            SecIni.IniWriteValue("ListView", "listViewItemDG4", SecIni.boolToString(listViewBACItemDG4));
            SecIni.IniWriteValue("ListView", "listViewItemDG5", SecIni.boolToString(listViewBACItemDG5));
            SecIni.IniWriteValue("ListView", "listViewItemDG6", SecIni.boolToString(listViewBACItemDG6));
            SecIni.IniWriteValue("ListView", "listViewItemDG7", SecIni.boolToString(listViewBACItemDG7));
            SecIni.IniWriteValue("ListView", "listViewItemDG8", SecIni.boolToString(listViewBACItemDG8));
            SecIni.IniWriteValue("ListView", "listViewItemDG9", SecIni.boolToString(listViewBACItemDG9));
            SecIni.IniWriteValue("ListView", "listViewItemDG10", SecIni.boolToString(listViewBACItemDG10));
            SecIni.IniWriteValue("ListView", "listViewItemDG11", SecIni.boolToString(listViewBACItemDG11));
            SecIni.IniWriteValue("ListView", "listViewItemDG12", SecIni.boolToString(listViewBACItemDG12));
            SecIni.IniWriteValue("ListView", "listViewItemDG13", SecIni.boolToString(listViewBACItemDG13));
            SecIni.IniWriteValue("ListView", "listViewItemDG14", SecIni.boolToString(listViewBACItemDG14));
            SecIni.IniWriteValue("ListView", "listViewItemDG15", SecIni.boolToString(listViewBACItemDG15));
            SecIni.IniWriteValue("ListView", "listViewItemDG16", SecIni.boolToString(listViewBACItemDG16));

            // BAP flags use section ListViewBAP with the same key names as the BAC ones, so only
            // the section name keeps the two sets apart.
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG1", SecIni.boolToString(listViewBAPItemDG1));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG2", SecIni.boolToString(listViewBAPItemDG2));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG3", SecIni.boolToString(listViewBAPItemDG3));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG4", SecIni.boolToString(listViewBAPItemDG4));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG5", SecIni.boolToString(listViewBAPItemDG5));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG6", SecIni.boolToString(listViewBAPItemDG6));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG7", SecIni.boolToString(listViewBAPItemDG7));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG8", SecIni.boolToString(listViewBAPItemDG8));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG9", SecIni.boolToString(listViewBAPItemDG9));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG10", SecIni.boolToString(listViewBAPItemDG10));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG11", SecIni.boolToString(listViewBAPItemDG11));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG12", SecIni.boolToString(listViewBAPItemDG12));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG13", SecIni.boolToString(listViewBAPItemDG13));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG14", SecIni.boolToString(listViewBAPItemDG14));
            SecIni.IniWriteValue("ListViewBAP", "listViewItemDG15", SecIni.boolToString(listViewBAPItemDG15));

            // Reading back right after writing makes each pair hold the exact text now stored,
            // rather than a value derived from the bool fields.
            for (int count = 0; count < ListViewBAC.Length; count++)
            {
                ListViewBAC[count] = new object[2] { buffListViewBAC[count], SecIni.IniReadValue("ListView", buffListViewBAC[count]) };
            }

            for (int count = 0; count < ListViewBAP.Length; count++)
            {
                ListViewBAP[count] = new object[2] { buffListViewBAP[count], SecIni.IniReadValue("ListViewBAP", buffListViewBAP[count]) };
            }

            // Each bool goes through SecIni.boolToString, so the stored text form is whatever that
            // helper produces. Load relies on StringToBool to read the same form back.
            SecIni.IniWriteValue("AccessControl", "Auto", SecIni.boolToString(AccessControlAuto));
            SecIni.IniWriteValue("AccessControl", "BAC", SecIni.boolToString(AccessControlBAC));
            SecIni.IniWriteValue("AccessControl", "PACE", SecIni.boolToString(AccessControlPACE));

            SecIni.IniWriteValue("PasswordType", "AskPwd", SecIni.boolToString(PasswordTypeAskPwd));
            SecIni.IniWriteValue("PasswordType", "MRZ", SecIni.boolToString(PasswordTypeMRZ));
            SecIni.IniWriteValue("PasswordType", "CAN", SecIni.boolToString(PasswordTypeCAN));
            SecIni.IniWriteValue("PasswordType", "DefaultCAN", textBoxDefaultCAN);

            SecIni.IniWriteValue("Reading Options", "PA", SecIni.boolToString(checkBoxPA));
            SecIni.IniWriteValue("Reading Options", "AA", SecIni.boolToString(checkBoxAA));
            SecIni.IniWriteValue("Reading Options", "CA", SecIni.boolToString(checkBoxCA));
            SecIni.IniWriteValue("Reading Options", "TA", SecIni.boolToString(checkBoxTA));
            SecIni.IniWriteValue("Reading Options", "Enable Log", SecIni.boolToString(checkBoxEnableLog));
            SecIni.IniWriteValue("Reading Options", "Manual MRZ", SecIni.boolToString(checkBoxManualMRZ));
            SecIni.IniWriteValue("Reading Options", "Find Antenna", SecIni.boolToString(checkBoxFindAntenna));
            SecIni.IniWriteValue("Reading Options", "CSV", SecIni.boolToString(checkBoxCSV));            
            SecIni.IniWriteValue("Reading Options", "AutoDetect", SecIni.boolToString(checkBoxAutoDetect));
            // Written as the number's decimal text. A value outside 0–2 is saved as it is, but it
            // is reset to 1 on the next load.
            SecIni.IniWriteValue("Card Configuration", "ApduSelection", PPApduType.ToString());
            SecIni.IniWriteValue("Terminal Authentication", "DV", textBoxDV);
            SecIni.IniWriteValue("Terminal Authentication", "IS", textBoxIS);
            SecIni.IniWriteValue("Terminal Authentication", "ISPK", textBoxISPK);
            SecIni.IniWriteValue("Passive Authentication", "CSCA", textBoxCSCA);
            SecIni.IniWriteValue("Passive Authentication", "External DS", textBoxExternalDS);
            
        }

        /// <summary>
        /// Mirrors SaveOptionToini key for key and turns stored text back into bools with
        /// StringToBool. A key added to one method must be added to the other, or its value will
        /// not survive a save-and-load round trip.
        /// </summary>
        public static void LoadOptionFromini()
        {
            InitializevirsualUI();

            // The key names are repeated here as literals, separate from the buffListViewBAC
            // table. A renamed key must change in both places and in the save method.
            listViewBACItemCA = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemCA"));
            listViewBACItemDG1 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG1"));
            listViewBACItemDG2 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG2"));
            listViewBACItemDG3 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG3"));
            listViewBACItemDG4 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG4"));
            listViewBACItemDG5 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG5"));
            listViewBACItemDG6 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG6"));
            listViewBACItemDG7 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG7"));
            listViewBACItemDG8 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG8"));
            listViewBACItemDG9 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG9"));
            listViewBACItemDG10 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG10"));
            listViewBACItemDG11 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG11"));
            listViewBACItemDG12 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG12"));
            listViewBACItemDG13 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG13"));
            listViewBACItemDG14 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG14"));
            listViewBACItemDG15 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG15"));
            listViewBACItemDG16 = SecIni.StringToBool(SecIni.IniReadValue("ListView", "listViewItemDG16"));

            listViewBAPItemDG1 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG1"));
            listViewBAPItemDG2 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG2"));
            listViewBAPItemDG3 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG3"));
            listViewBAPItemDG4 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG4"));
            listViewBAPItemDG5 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG5"));
            listViewBAPItemDG6 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG6"));
            listViewBAPItemDG7 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG7"));
            listViewBAPItemDG8 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG8"));
            listViewBAPItemDG9 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG9"));
            listViewBAPItemDG10 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG10"));
            listViewBAPItemDG11 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG11"));
            listViewBAPItemDG12 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG12"));
            listViewBAPItemDG13 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG13"));
            listViewBAPItemDG14 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG14"));
            listViewBAPItemDG15 = SecIni.StringToBool(SecIni.IniReadValue("ListViewBAP", "listViewItemDG15"));

            // The same rebuild as in save, so after either method the pair arrays reflect the
            // file's current contents.
            for (int count = 0; count < ListViewBAC.Length; count++)
            {
                ListViewBAC[count] = new object[2] { buffListViewBAC[count], SecIni.IniReadValue("ListView", buffListViewBAC[count]) };
            }

            for (int count = 0; count < ListViewBAP.Length; count++)
            {
                ListViewBAP[count] = new object[2] { buffListViewBAP[count], SecIni.IniReadValue("ListViewBAP", buffListViewBAP[count]) };
            }

            // No check is made that the loaded access-control or password-type flags are
            // consistent with each other. They are taken exactly as stored.
            AccessControlAuto = SecIni.StringToBool(SecIni.IniReadValue("AccessControl", "Auto"));
            AccessControlBAC = SecIni.StringToBool(SecIni.IniReadValue("AccessControl", "BAC"));
            AccessControlPACE = SecIni.StringToBool(SecIni.IniReadValue("AccessControl", "PACE"));

            PasswordTypeAskPwd = SecIni.StringToBool(SecIni.IniReadValue("PasswordType", "AskPwd"));
            PasswordTypeMRZ = SecIni.StringToBool(SecIni.IniReadValue("PasswordType", "MRZ"));
            PasswordTypeCAN = SecIni.StringToBool(SecIni.IniReadValue("PasswordType", "CAN"));
            // DefaultCAN comes back as raw text, with no conversion.
            textBoxDefaultCAN = SecIni.IniReadValue("PasswordType", "DefaultCAN");

            checkBoxPA = SecIni.StringToBool(SecIni.IniReadValue("Reading Options", "PA"));
            checkBoxAA = SecIni.StringToBool(SecIni.IniReadValue("Reading Options", "AA"));
            checkBoxCA = SecIni.StringToBool(SecIni.IniReadValue("Reading Options", "CA"));
            checkBoxTA = SecIni.StringToBool(SecIni.IniReadValue("Reading Options", "TA"));
            checkBoxEnableLog = SecIni.StringToBool(SecIni.IniReadValue("Reading Options", "Enable Log"));
            checkBoxManualMRZ = SecIni.StringToBool(SecIni.IniReadValue("Reading Options", "Manual MRZ"));
            checkBoxFindAntenna = SecIni.StringToBool(SecIni.IniReadValue("Reading Options", "Find Antenna"));
            checkBoxCSV = SecIni.StringToBool(SecIni.IniReadValue("Reading Options", "CSV"));            
            checkBoxAutoDetect = SecIni.StringToBool(SecIni.IniReadValue("Reading Options", "AutoDetect"));
            // Only the exact strings "0", "1" or "2" are accepted. Anything else, such as "-1", "
            // 1" or "3", falls through to 1. Because of this check, the short.Parse call below
            // cannot fail, and its result widens to int.
            string buffApduType = SecIni.IniReadValue("Card Configuration", "ApduSelection");
            if ((buffApduType.Equals("0")) || (buffApduType.Equals("1")) || (buffApduType.Equals("2")))
            {
                PPApduType = short.Parse(buffApduType);
            }
            else
            {
                PPApduType = 1;
            }
            // The authentication text settings are assigned straight from the file, without
            // validation.
            textBoxDV = SecIni.IniReadValue("Terminal Authentication", "DV");
            textBoxIS = SecIni.IniReadValue("Terminal Authentication", "IS");
            textBoxISPK = SecIni.IniReadValue("Terminal Authentication", "ISPK");
            textBoxCSCA = SecIni.IniReadValue("Passive Authentication", "CSCA");
            textBoxExternalDS = SecIni.IniReadValue("Passive Authentication", "External DS");
        }

       
        #endregion

    }
}
