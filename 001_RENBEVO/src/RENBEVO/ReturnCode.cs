/*
 * Integer result codes, grouped by range. Zero means success, -1 to -19 cover ID-card reading,
 * -201 to -266 cover passport reading, and codes from -1001 down are the agent's own. GL_SCR's
 * error enums take their values from these constants.
 */
namespace RENBEVO
{
    class ReturnCode
    {
        /// <summary>
        /// The card block skips -14 and -17 and mixes two prefixes: WX_ is used for the success,
        /// license-file, internet and license-update codes, and WC_ for the rest.
        /// </summary>
        public const int WX_SUCCESS = 0;
        public const int WC_INTERNAL_ERROR = -1;
        public const int WC_INVALID_LICENSE = -2;
        public const int WC_READER_NOT_FOUND = -3;
        public const int WC_CARD_CONNECTION_ERROR = -4;
        public const int WC_GET_PHOTO_ERROR = -5;
        public const int WC_GET_TEXT_ERROR = -6;
        public const int WC_INVALID_CARD = -7;
        public const int WC_UNKNOWN_CARD_VERSION = -8;
        public const int WC_DISCONNECTION_ERROR = -9;
        public const int WC_INIT_ERROR = -10;
        public const int WC_READER_NOT_SUPPORT = -11;
        public const int WX_LICENSE_FILE_ERROR = -12;
        public const int WC_PARAMETERS_ERROR = -13;
        public const int WX_INTERNET_ERROR = -15;
        public const int WC_CARD_NOT_FOUND = -16;
        public const int WX_LICENSE_UPDATE_ERROR = -18;
        public const int WC_READER_SELECTION_ERROR = -19;

        /// <summary>
        /// Where a card code exists, the passport code with the same meaning sits 200 lower:
        /// WC_INTERNAL_ERROR -1 becomes WP_INTERNAL_ERROR -201, and WC_PARAMETERS_ERROR -13 becomes
        /// -213.
        /// </summary>
        public const int WP_INTERNAL_ERROR = -201;
        public const int WP_INVALID_LICENSE = -202;
        public const int WP_PASSPORT_READER_NOT_FOUND = -203;
        public const int WP_CONNECTION_ERROR = -204;
        public const int WP_READ_MRZ_ERROR = -206;
        public const int WP_INIT_ERROR = -210;
        public const int WP_LICENSE_FILE_ERROR = -212;
        public const int WP_PARAMETERS_ERROR = -213;
        public const int WP_DOCUMENT_NOT_FOUND = -216;
        public const int WP_PASSPORT_READER_SELECTION_ERROR = -219;
        public const int WP_STORAGE_PERMISSION_ERROR = -231;
        public const int WP_CAMERA_PERMISSION_ERROR = -234;
        public const int WP_USB_PERMISSION_ERROR = -235;
        public const int WP_OVERLAY_PERMISSION_ERROR = -236;
        public const int WP_DO_ACCESS_CONTROL_ERROR = -251;
        public const int WP_DO_BAC_ERROR = -252;
        public const int WP_DO_PACE_ERROR = -253;
        public const int WP_GET_DG_LIST_ERROR = -254;
        public const int WP_READ_DG_ERROR = -255;
        public const int WP_PASSWORD_ERROR = -256;
        public const int WP_MRZ_INCORRECT_DATA = -260;
        public const int WP_READ_CHIP_ERROR = -261;
        public const int WP_COMMAND_CANCELED = -262;
        public const int WP_COMPORT_CONNECTION_ERROR = -263;
        public const int WP_MRZ_SCANNER_ERROR = -264;
        public const int WP_TIME_OUT = -265;
        public const int WP_CAMERA_ERROR = -266;

        /// <summary>
        /// Apart from -1020 and -1022, each agent code is the matching card or passport code minus
        /// 1000. For example, card connection -4 becomes -1004 and read MRZ -206 becomes -1206.
        /// </summary>
        public const int WA_AGENT_INTERNAL_ERROR = -1001;
        public const int WA_AGENT_CARD_CONNECTION_ERROR = -1004;
        public const int WX_READER_SELECTION_ERROR = -1019;
        public const int WX_AGENT_FUNCTION_NOT_SUPPORT = -1020;
        public const int WX_AGENT_READ_OPTIONS_ERROR = -1022;
        public const int WA_AGENT_READ_MRZ_ERROR = -1206;
        public const int WA_AGENT_DOCUMENT_NOT_FOUND = -1216;
        public const int WA_AGENT_MRZ_INCORRECT_DATA = -1260;
        public const int WA_AGENT_COMPORT_CONNECTION_ERROR = -1263;
        public const int WA_AGENT_MRZ_SCANNER_ERROR = -1264;
    }
}
