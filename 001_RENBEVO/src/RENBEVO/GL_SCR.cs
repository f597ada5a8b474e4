using SpringCard.PCSC;

namespace RENBEVO
{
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
    }
}
