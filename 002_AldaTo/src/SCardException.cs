/*
 * Turns PC/SC status codes into exceptions with readable text. The constants hold the WinSCard
 * error and warning codes as sign-extended longs. getSCardMessageException maps each constant to a
 * fixed sentence and any other value to a generic "Error code:" text. The two constructors choose
 * between that text and a caller's message; when a caller's message comes with a code in the
 * constant range, the table text is kept in m_errMsg and the Message override appends it on a new
 * line.
 */
using System;

namespace AldaTo
{
    public class SCardException : Exception
    {
        //---------------------------
        public const long SCARD_F_INTERNAL_ERROR                = unchecked((long)(int)0x80100001);
        /// <summary>
        /// The error and failure codes run without gaps from 0x80100001 to 0x80100031, 49
        /// constants, each one greater than the one before.
        /// </summary>
        public const long SCARD_E_CANCELLED                     = unchecked((long)(int)0x80100002);
        public const long SCARD_E_INVALID_HANDLE                = unchecked((long)(int)0x80100003);
        public const long SCARD_E_INVALID_PARAMETER             = unchecked((long)(int)0x80100004);
        public const long SCARD_E_INVALID_TARGET                = unchecked((long)(int)0x80100005);
        public const long SCARD_E_NO_MEMORY                     = unchecked((long)(int)0x80100006);
        public const long SCARD_F_WAITED_TOO_LONG               = unchecked((long)(int)0x80100007);
        public const long SCARD_E_INSUFFICIENT_BUFFER           = unchecked((long)(int)0x80100008);
        public const long SCARD_E_UNKNOWN_READER                = unchecked((long)(int)0x80100009);
        public const long SCARD_E_TIMEOUT                       = unchecked((long)(int)0x8010000A);
        public const long SCARD_E_SHARING_VIOLATION             = unchecked((long)(int)0x8010000B);
        public const long SCARD_E_NO_SMARTCARD                  = unchecked((long)(int)0x8010000C);
        public const long SCARD_E_UNKNOWN_CARD                  = unchecked((long)(int)0x8010000D);
        public const long SCARD_E_CANT_DISPOSE                  = unchecked((long)(int)0x8010000E);
        public const long SCARD_E_PROTO_MISMATCH                = unchecked((long)(int)0x8010000F);
        public const long SCARD_E_NOT_READY                     = unchecked((long)(int)0x80100010);
        public const long SCARD_E_INVALID_VALUE                 = unchecked((long)(int)0x80100011);
        public const long SCARD_E_SYSTEM_CANCELLED              = unchecked((long)(int)0x80100012);
        public const long SCARD_F_COMM_ERROR                    = unchecked((long)(int)0x80100013);
        /// <summary>
        /// SCARD_F_UNKNOWN_ERROR, -2146435052, is also the code DalnoTroControl puts into a
        /// DalnoTroException when an RF block comes back with a size other than 128.
        /// </summary>
        public const long SCARD_F_UNKNOWN_ERROR                 = unchecked((long)(int)0x80100014);
        public const long SCARD_E_INVALID_ATR                   = unchecked((long)(int)0x80100015);
        public const long SCARD_E_NOT_TRANSACTED                = unchecked((long)(int)0x80100016);
        public const long SCARD_E_READER_UNAVAILABLE            = unchecked((long)(int)0x80100017);
        public const long SCARD_P_SHUTDOWN                      = unchecked((long)(int)0x80100018);
        public const long SCARD_E_PCI_TOO_SMALL                 = unchecked((long)(int)0x80100019);
        public const long SCARD_E_READER_UNSUPPORTED            = unchecked((long)(int)0x8010001A);
        public const long SCARD_E_DUPLICATE_READER              = unchecked((long)(int)0x8010001B);
        public const long SCARD_E_CARD_UNSUPPORTED              = unchecked((long)(int)0x8010001C);
        public const long SCARD_E_NO_SERVICE                    = unchecked((long)(int)0x8010001D);
        public const long SCARD_E_SERVICE_STOPPED               = unchecked((long)(int)0x8010001E);
        public const long SCARD_E_UNEXPECTED                    = unchecked((long)(int)0x8010001F);
        public const long SCARD_E_ICC_INSTALLATION              = unchecked((long)(int)0x80100020);
        public const long SCARD_E_ICC_CREATEORDER               = unchecked((long)(int)0x80100021);
        public const long SCARD_E_UNSUPPORTED_FEATURE           = unchecked((long)(int)0x80100022);
        public const long SCARD_E_DIR_NOT_FOUND                 = unchecked((long)(int)0x80100023);
        public const long SCARD_E_FILE_NOT_FOUND                = unchecked((long)(int)0x80100024);
        public const long SCARD_E_NO_DIR                        = unchecked((long)(int)0x80100025);
        public const long SCARD_E_NO_FILE                       = unchecked((long)(int)0x80100026);
        public const long SCARD_E_NO_ACCESS                     = unchecked((long)(int)0x80100027);
        public const long SCARD_E_WRITE_TOO_MANY                = unchecked((long)(int)0x80100028);
        public const long SCARD_E_BAD_SEEK                      = unchecked((long)(int)0x80100029);
        public const long SCARD_E_INVALID_CHV                   = unchecked((long)(int)0x8010002A);
        public const long SCARD_E_UNKNOWN_RES_MNG               = unchecked((long)(int)0x8010002B);
        public const long SCARD_E_NO_SUCH_CERTIFICATE           = unchecked((long)(int)0x8010002C);
        public const long SCARD_E_CERTIFICATE_UNAVAILABLE       = unchecked((long)(int)0x8010002D);
        public const long SCARD_E_NO_READERS_AVAILABLE          = unchecked((long)(int)0x8010002E);
        public const long SCARD_E_COMM_DATA_LOST                = unchecked((long)(int)0x8010002F);
        public const long SCARD_E_NO_KEY_CONTAINER              = unchecked((long)(int)0x80100030);
        /// <summary>
        /// Last of the consecutive error codes: 0x80100001 + 48, which is -2146435023.
        /// </summary>
        public const long SCARD_E_SERVER_TOO_BUSY               = unchecked((long)(int)0x80100031);

        /// <summary>
        /// The warning codes restart at 0x80100065 (-2146434971) and run to 0x8010006F
        /// (-2146434961); no constant covers 0x80100032 to 0x80100064.
        /// </summary>
        public const long SCARD_W_UNSUPPORTED_CARD              = unchecked((long)(int)0x80100065);
        public const long SCARD_W_UNRESPONSIVE_CARD             = unchecked((long)(int)0x80100066);
        public const long SCARD_W_UNPOWERED_CARD                = unchecked((long)(int)0x80100067);
        public const long SCARD_W_RESET_CARD                    = unchecked((long)(int)0x80100068);
        public const long SCARD_W_REMOVED_CARD                  = unchecked((long)(int)0x80100069);
        public const long SCARD_W_SECURITY_VIOLATION            = unchecked((long)(int)0x8010006A);
        public const long SCARD_W_WRONG_CHV                     = unchecked((long)(int)0x8010006B);
        public const long SCARD_W_CHV_BLOCKED                   = unchecked((long)(int)0x8010006C);
        public const long SCARD_W_EOF                           = unchecked((long)(int)0x8010006D);
        public const long SCARD_W_CANCELLED_BY_USER             = unchecked((long)(int)0x8010006E);
        public const long SCARD_W_CARD_NOT_AUTHENTICATED        = unchecked((long)(int)0x8010006F);
        //---------------------------
        private long m_errCode;
        /// <summary>
        /// Read-only; set once by either constructor to the code exactly as passed, with no check
        /// against the constants.
        /// </summary>
        public long ErrCode
        {
            get{return this.m_errCode;}
        }
        //---------------------------
        public static string getSCardMessageException(long errorCode)
        {
            // Every branch, default included, assigns this, so the method never returns null.
            string errorMessage;

            // Each of the 60 constants has its own case label; errorCode is long, so the labels
            // are the long constants above.
            switch (errorCode)
            {
                // The lowest constant, and the lower bound of the range check in the two-argument
                // constructor.
                case SCARD_F_INTERNAL_ERROR:
                    // The sentences contain no number; only the default branch puts the numeric
                    // code into the text.
                    errorMessage = "An internal consistency check failed.";
                    break;
                case SCARD_E_CANCELLED:
                    errorMessage = "The action was cancelled by an SCardCancel request.";
                    break;
                case SCARD_E_INVALID_HANDLE:
                    errorMessage = "The supplied handle was invalid.";
                    break;
                case SCARD_E_INVALID_PARAMETER:
                    errorMessage = "One or more of the supplied parameters could not be properly interpreted.";
                    break;
                case SCARD_E_INVALID_TARGET:
                    errorMessage = "Registry startup information is missing or invalid.";
                    break;
                case SCARD_E_NO_MEMORY:
                    errorMessage = "Not enough memory available to complete this command.";
                    break;
                case SCARD_F_WAITED_TOO_LONG:
                    errorMessage = "An internal consistency timer has expired.";
                    break;
                case SCARD_E_INSUFFICIENT_BUFFER:
                    errorMessage = "The data buffer to receive returned data is too small for the returned data.";
                    break;
                case SCARD_E_UNKNOWN_READER:
                    errorMessage = "The specified reader name is not recognized.";
                    break;
                case SCARD_E_TIMEOUT:
                    errorMessage = "The user-specified timeout value has expired.";
                    break;
                case SCARD_E_SHARING_VIOLATION:
                    errorMessage = "The smart card cannot be accessed because of other connections outstanding.";
                    break;
                // _testConnection in DalnoTroAntennaSelect catches every exception from Connect
                // and GetStatus, so this text and the others never reach its caller; only its
                // false result does.
                case SCARD_E_NO_SMARTCARD:
                    errorMessage = "The operation requires a Smart Card, but no Smart Card is currently in the device.";
                    break;
                case SCARD_E_UNKNOWN_CARD:
                    errorMessage = "The specified smart card name is not recognized.";
                    break;
                case SCARD_E_CANT_DISPOSE:
                    errorMessage = "The system could not dispose of the media in the requested manner.";
                    break;
                case SCARD_E_PROTO_MISMATCH:
                    errorMessage = "The requested protocols are incompatible with the protocol currently in use with the smart card.";
                    break;
                case SCARD_E_NOT_READY:
                    errorMessage = "The reader or smart card is not ready to accept commands.";
                    break;
                case SCARD_E_INVALID_VALUE:
                    errorMessage = "One or more of the supplied parameters values could not be properly interpreted.";
                    break;
                case SCARD_E_SYSTEM_CANCELLED:
                    errorMessage = "The action was cancelled by the system, presumably to log off or shut down.";
                    break;
                case SCARD_F_COMM_ERROR:
                    errorMessage = "An internal communications error has been detected.";
                    break;
                case SCARD_F_UNKNOWN_ERROR:
                    errorMessage = "An internal error has been detected, but the source is unknown.";
                    break;
                case SCARD_E_INVALID_ATR:
                    errorMessage = "An ATR obtained from the registry is not a valid ATR string.";
                    break;
                case SCARD_E_NOT_TRANSACTED:
                    errorMessage = "An attempt was made to end a non-existent transaction.";
                    break;
                case SCARD_E_READER_UNAVAILABLE:
                    errorMessage = "The specified reader is not currently available for use.";
                    break;
                case SCARD_P_SHUTDOWN:
                    errorMessage = "The operation has been aborted to allow the server application to exit.";
                    break;
                case SCARD_E_PCI_TOO_SMALL:
                    errorMessage = "The PCI Receive buffer was too small.";
                    break;
                case SCARD_E_READER_UNSUPPORTED:
                    errorMessage = "The reader driver does not meet minimal requirements for support.";
                    break;
                case SCARD_E_DUPLICATE_READER:
                    errorMessage = "The reader driver did not produce a unique reader name.";
                    break;
                case SCARD_E_CARD_UNSUPPORTED:
                    errorMessage = "The smart card does not meet minimal requirements for support.";
                    break;
                case SCARD_E_NO_SERVICE:
                    errorMessage = "The Smart card resource manager is not running.";
                    break;
                case SCARD_E_SERVICE_STOPPED:
                    errorMessage = "The Smart card resource manager has shut down.";
                    break;
                case SCARD_E_UNEXPECTED:
                    errorMessage = "An unexpected card error has occurred.";
                    break;
                case SCARD_E_ICC_INSTALLATION:
                    errorMessage = "No Primary Provider can be found for the smart card.";
                    break;
                case SCARD_E_ICC_CREATEORDER:
                    errorMessage = "The requested order of object creation is not supported.";
                    break;
                case SCARD_E_UNSUPPORTED_FEATURE:
                    errorMessage = "This smart card does not support the requested feature.";
                    break;
                case SCARD_E_DIR_NOT_FOUND:
                    errorMessage = "The identified directory does not exist in the smart card.";
                    break;
                case SCARD_E_FILE_NOT_FOUND:
                    errorMessage = "The identified file does not exist in the smart card.";
                    break;
                case SCARD_E_NO_DIR:
                    errorMessage = "The supplied path does not represent a smart card directory.";
                    break;
                case SCARD_E_NO_FILE:
                    errorMessage = "The supplied path does not represent a smart card file.";
                    break;
                case SCARD_E_NO_ACCESS:
                    errorMessage = "Access is denied to this file.";
                    break;
                case SCARD_E_WRITE_TOO_MANY:
                    errorMessage = "The smartcard does not have enough memory to store the information.";
                    break;
                case SCARD_E_BAD_SEEK:
                    errorMessage = "There was an error trying to set the smart card file object pointer.";
                    break;
                case SCARD_E_INVALID_CHV:
                    errorMessage = "The supplied PIN is incorrect.";
                    break;
                case SCARD_E_UNKNOWN_RES_MNG:
                    errorMessage = "An unrecognized error code was returned from a layered component.";
                    break;
                case SCARD_E_NO_SUCH_CERTIFICATE:
                    errorMessage = "The requested certificate does not exist.";
                    break;
                case SCARD_E_CERTIFICATE_UNAVAILABLE:
                    errorMessage = "The requested certificate could not be obtained.";
                    break;
                case SCARD_E_NO_READERS_AVAILABLE:
                    errorMessage = "Cannot find a smart card reader.";
                    break;
                case SCARD_E_COMM_DATA_LOST:
                    errorMessage = "A communications error with the smart card has been detected.  Retry the operation.";
                    break;
                case SCARD_E_NO_KEY_CONTAINER:
                    errorMessage = "The requested key container does not exist on the smart card.";
                    break;
                case SCARD_E_SERVER_TOO_BUSY:
                    errorMessage = "The Smart card resource manager is too busy to complete this operation.";
                    break;
                // Warning codes are mapped exactly like errors; nothing here treats the SCARD_W_
                // group differently from SCARD_E_ or SCARD_F_.
                case SCARD_W_UNSUPPORTED_CARD:
                    errorMessage = "The reader cannot communicate with the smart card, due to ATR configuration conflicts.";
                    break;
                case SCARD_W_UNRESPONSIVE_CARD:
                    errorMessage = "The smart card is not responding to a reset.";
                    break;
                case SCARD_W_UNPOWERED_CARD:
                    errorMessage = "Power has been removed from the smart card, so that further communication is not possible.";
                    break;
                case SCARD_W_RESET_CARD:
                    errorMessage = "The smart card has been reset, so any shared state information is invalid.";
                    break;
                case SCARD_W_REMOVED_CARD:
                    errorMessage = "The smart card has been removed, so that further communication is not possible.";
                    break;
                case SCARD_W_SECURITY_VIOLATION:
                    errorMessage = "Access was denied because of a security violation.";
                    break;
                case SCARD_W_WRONG_CHV:
                    errorMessage = "The card cannot be accessed because the wrong PIN was presented.";
                    break;
                case SCARD_W_CHV_BLOCKED:
                    errorMessage = "The card cannot be accessed because the maximum number of PIN entry attempts has been reached.";
                    break;
                case SCARD_W_EOF:
                    errorMessage = "The end of the smart card file has been reached.";
                    break;
                case SCARD_W_CANCELLED_BY_USER:
                    errorMessage = "The action was cancelled by the user.";
                    break;
                // The highest constant, and the upper bound of the constructor's range check.
                case SCARD_W_CARD_NOT_AUTHENTICATED:
                    errorMessage = "No PIN was presented to the smart card.";
                    break;
                // Any code without a constant ends here: 0, a positive value, or a code in the gap
                // such as 0x80100032, which passed as an int gives "Error code: -2146435022".
                default:
                    errorMessage = "Error code: " + errorCode.ToString();
                    break;
            }
            return errorMessage;
        }
        //-------------------------------------
        private string m_errMsg = "";
        /// <summary>
        /// The table text goes up through base(...), which works only because
        /// getSCardMessageException is static; m_errMsg stays empty, so Message is just that text.
        /// </summary>
        public SCardException(long errorCode)
            : base(SCardException.getSCardMessageException(errorCode))
        {
            this.m_errCode = errorCode;
        }
        public SCardException(string msg, long errorCode)
            : base(msg)
        {
            this.m_errCode = errorCode;
            // Both bounds are negative, so the test holds for every value from -2146435071 to
            // -2146434961. A gap code such as -2146435022 passes and m_errMsg becomes the default
            // "Error code:" text; 0 or any positive code fails and m_errMsg stays empty.
            if (errorCode >= SCARD_F_INTERNAL_ERROR && errorCode <= SCARD_W_CARD_NOT_AUTHENTICATED)
            {
                this.m_errMsg = SCardException.getSCardMessageException(errorCode);
            }
        }

        /// <summary>
        /// base.Message is the caller's msg, or the table text from the one-argument constructor.
        /// </summary>
        public override string Message
        {
            get
            {
                // Only the two-argument constructor can make m_errMsg nonempty.
                if (this.m_errMsg != "")
                {
                    // For new SCardException("Read failed", SCARD_E_TIMEOUT) this gives "Read
                    // failed", a CR LF, then the timeout sentence from the table.
                    return base.Message + "\r\n" + this.m_errMsg;
                }
                // With no extra text the caller's message is returned as is, so an out-of-range
                // code makes the exception read like a plain Exception(msg).
                return base.Message;
            }
        }
    }
}
