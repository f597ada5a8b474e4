using System.Collections.Generic;
using System.Linq;
using SpringCard.PCSC;

namespace RENBEVO
{
    /// <summary>
    /// Global state shared by every form and service; all members are static, so every form and
    /// service reads and writes the same values.
    /// </summary>
    class GL_SCR
    {
        //Program For private update
        public  static bool Programs_privateUpdate = false;    //false = Normal, True = private update
        //White list of readers which can be used in the system
        public static string[] WhiteList = { "cloud 2700", "utrust 2700", "scr3500 a", "scr3500 c", "scr33", "elyctis cnt" };
        public static string html_Mode = "N";  //New, Old ...
        public static bool blockEventDup = true;    //for Block duplicate event in PKI and E-passport
        public static bool sendstatusCard = false;      // for block send Status May Last send all client
        //for Websocket service
        public static webSocketBehavior.IDCardService gl_serviceIDCard;

        public static bool autoReading_flag = false;
        public static bool TIDReading_flag = false;
        public static SCardReaderList gl_reader_list;   //list of readers which connected PC
        public static FrmAbout formMain;
        public static FrmInspection formSetting;
        public static FrmLoading formLoading;
        public static FrmCheckUpdateVersion FormchkUpdate;
        public static OBNENO.ELyctisMain ELyctis;
        public static MyThreading.MyTimer _Gl_myTimer = null;
        public static string FormActive;
        public static bool ReadOptions_smartcard_Flag = false;
        public static bool USB_Insert = false;
        public static string IniFiles;
        public static string startupPath;
        public static int glport;
        public static string glpath;
        public static int glAutoRunApp;
        public static int AutoUpdateLicense_Flag;   // for check LicenseServer_http  
        public static string[][] ScardReaderList;   //for collect Scard Reader when service start!! 
        public static int[] LaststatusCard;        //All Reader สถาณะ 0=Unknown, 1=NoCard, 2=Wrongcard, 3=cardinsert, 4=BusyUse, 5= Waiting for card removed , 6= Error
        public static string[] LastReaderNameCard;          //All Reader ID
        public static string[] ReaderName_selectedII;         //Reader ที่เลือกใช้งาน
        public static string AppName;   
        public static string ReaderName_selected;   
        public static bool debugFlag;
        public static string Global_Readername;
        public static string Global_FullName;
        public static byte[] NIDData;
        public static bool? glstatus ;       //true = Hawkeye  Online , false = Hawkeye Offline, null = Hawkeye waiting 
        public static bool sendSuccess ;       //True = Send Msg in WebscoketSV Success
        public static bool ZDDll_Exists;
        public static int AutoReadOption;
        public static int ManualReadOption;
        public static bool Z_Mode;
        public static bool Autoread;
        public static bool IDNumberOption;
        public static bool TextOption;
        public static bool PhotoOption;
        public static bool StextOption;
        public static bool AtextOption;
        public static bool WebpageOnline;
        public static bool WebSocketPause;
        public static bool WaitGetreaderID;

        /// <summary>
        /// Apart from the first three, these values equal the ReturnCode constants, so they compare
        /// directly with those ints. NID_READER_BUSY (-1100) has no ReturnCode counterpart.
        /// </summary>
        public enum NIDErrorCodeG
        {
            NID_OK = 0,
            NID_READER_ONLINE = 1,
            NID_READER_BUSY = -1100,
            NID_UNDEFINED_ERROR = ReturnCode.WA_AGENT_INTERNAL_ERROR,
            NID_SET_AUTOREAD_OPTIONS_ERROR = ReturnCode.WX_AGENT_READ_OPTIONS_ERROR,
            NID_READER_NOT_SELECTED = ReturnCode.WX_READER_SELECTION_ERROR,
            FUNC_NOT_SUPPORT = ReturnCode.WX_AGENT_FUNCTION_NOT_SUPPORT
        }

        /// <summary>
        /// Each value equals a ReturnCode WP_ constant, so casting a passport result to this enum
        /// keeps the same number.
        /// </summary>
        public enum passportErrorCode
        {
            ERR_CODE_NO_DEVICE_SELECTED = ReturnCode.WP_PASSPORT_READER_SELECTION_ERROR,
            NID_Z_SYSTEMERROR = ReturnCode.WP_INTERNAL_ERROR,
            ERR_CODE_FAIL_CHECK_SECURITY_PROTOCOL = ReturnCode.WP_DO_ACCESS_CONTROL_ERROR
        }

        /// <summary>
        /// The GARSAVO readers among the PC/SC readers, told apart by name: a GARSAVO reader's
        /// PC/SC name contains "GARSAVO", and a multi-slot one also contains "DUAL".
        /// </summary>
        public static class GarsaVo
        {
            /// <summary>
            /// Never returns null. A null list or a SCardException both give an empty array, so
            /// callers can filter the result directly.
            /// </summary>
            public static string[] GetScardReaders()
            {
                AldaTo.SCardManager manager = new AldaTo.SCardManager();
                try
                {
                    manager.EstablishContext(AldaTo.SCOPE.User);
                    return manager.ListReaders() ?? new string[0];
                }
                catch (AldaTo.SCardException)
                {
                    return new string[0];
                }
                finally
                {
                    // Runs even when EstablishContext throws, so the context is released on every
                    // path.
                    manager.ReleaseContext();
                }
            }

            /// <summary>
            /// Lists the GARSAVO readers for the chip and keeps the chosen one while it is
            /// attached; otherwise the first ID reader (or the first reader) is chosen.
            /// </summary>
            public static void UpdateComboBoxCcidReaders()
            {
                // The match is case-insensitive, because both sides are compared in upper case.
                List<string> readers = GetScardReaders().Where(name => name.ToUpper().Contains("GARSAVO")).ToList();
                OBNENO.virtualUI.comboBoxCcidReaders = readers;
                // A null selection counts as "". If the selection is gone, pick the first
                // single-slot reader, then any GARSAVO reader, then "" when none is attached.
                if (!readers.Contains(OBNENO.virtualUI.comboBoxCcidReaders_Text ?? ""))
                    OBNENO.virtualUI.comboBoxCcidReaders_Text = readers.FirstOrDefault(bIsGarsavoIdReader) ?? readers.FirstOrDefault() ?? "";
            }

            /// <summary>
            /// name must not be null, because ToUpper is called on it.
            /// </summary>
            public static bool IsGarsavoMultiSlotReader(string name)
            {
                return name.ToUpper().Contains("GARSAVO") && name.ToUpper().Contains("DUAL");
            }

            /// <summary>
            /// A single-slot ID reader has "GARSAVO" in its name but not "DUAL".
            /// </summary>
            public static bool bIsGarsavoIdReader(string name)
            {
                return name.ToUpper().Contains("GARSAVO") && !IsGarsavoMultiSlotReader(name);
            }

            /// <summary>
            /// The firmware version of the reader-control reader, "" when it does not answer.
            /// </summary>
            public static string GetMultiSlotFwMfrString(string name)
            {
                // Each part prints as a plain number, for example 1, 2, 15 gives "1.2.15".
                byte major = 0, minor = 0, build = 0;
                try
                {
                    AldaTo.DalnoTroControl.RDR_OpenComm();
                    AldaTo.DalnoTroControl.RDR_GetFirmwareVersion(ref major, ref minor, ref build);
                    return major + "." + minor + "." + build;
                }
                catch (AldaTo.DalnoTroException)
                {
                    // Only DalnoTroException is caught here; any other exception still reaches the
                    // caller.
                    return "";
                }
                finally
                {
                    // Closes the port even when opening it or reading the version fails.
                    AldaTo.DalnoTroControl.RDR_CloseComm();
                }
            }
        }
    }
}
