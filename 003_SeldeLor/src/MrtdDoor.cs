/*
 * Maps PC/SC smart card error codes to readable text, defines the machine readable zone (MRZ)
 * parsers for several document layouts, and declares plain data types for vehicle categories and
 * biometric codes. SCardException takes a code in one of two ways. Built from a code alone, the
 * description becomes its message. Built from a caller message plus a code, the description is
 * appended to Message. Each parser hands its field table and an expected length to its base class.
 * Each table entry maps a field to a start and length within one MRZ string whose lines are joined
 * end to end, as the NID parser's Substring overrides show. The NID parser replaces name
 * extraction and blanks the expiry fields, and the TD3 parser can also build an MRZ string from a
 * Customer.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace SeldeLor
{
    /// <summary>
    /// Exception carrying a PC/SC smart card error code and its description.
    /// </summary>
    public class SCardException : System.Exception
    {
        /// <summary>
        /// Constants of the SCARD_ error codes
        /// </summary>
        public const Int64 SCARD_F_INTERNAL_ERROR           = ((Int64)unchecked((int)0x80100001)),
                           SCARD_E_CANCELLED                = ((Int64)unchecked((int)0x80100002)),
                           SCARD_E_INVALID_HANDLE           = ((Int64)unchecked((int)0x80100003)),
                           SCARD_E_INVALID_PARAMETER        = ((Int64)unchecked((int)0x80100004)),
                           SCARD_E_INVALID_TARGET           = ((Int64)unchecked((int)0x80100005)),
                           SCARD_E_NO_MEMORY                = ((Int64)unchecked((int)0x80100006)),
                           SCARD_F_WAITED_TOO_LONG          = ((Int64)unchecked((int)0x80100007)),
                           SCARD_E_INSUFFICIENT_BUFFER      = ((Int64)unchecked((int)0x80100008)),
                           SCARD_E_UNKNOWN_READER           = ((Int64)unchecked((int)0x80100009)),
                           SCARD_E_TIMEOUT                  = ((Int64)unchecked((int)0x8010000A)),
                           SCARD_E_SHARING_VIOLATION        = ((Int64)unchecked((int)0x8010000B)),
                           SCARD_E_NO_SMARTCARD             = ((Int64)unchecked((int)0x8010000C)),
                           SCARD_E_UNKNOWN_CARD             = ((Int64)unchecked((int)0x8010000D)),
                           SCARD_E_CANT_DISPOSE             = ((Int64)unchecked((int)0x8010000E)),
                           SCARD_E_PROTO_MISMATCH           = ((Int64)unchecked((int)0x8010000F)),
                           SCARD_E_NOT_READY                = ((Int64)unchecked((int)0x80100010)),
                           SCARD_E_INVALID_VALUE            = ((Int64)unchecked((int)0x80100011)),
                           SCARD_E_SYSTEM_CANCELLED         = ((Int64)unchecked((int)0x80100012)),
                           SCARD_F_COMM_ERROR               = ((Int64)unchecked((int)0x80100013)),
                           SCARD_F_UNKNOWN_ERROR            = ((Int64)unchecked((int)0x80100014)),
                           SCARD_E_INVALID_ATR              = ((Int64)unchecked((int)0x80100015)),
                           SCARD_E_NOT_TRANSACTED           = ((Int64)unchecked((int)0x80100016)),
                           SCARD_E_READER_UNAVAILABLE       = ((Int64)unchecked((int)0x80100017)),
                           SCARD_P_SHUTDOWN                 = ((Int64)unchecked((int)0x80100018)),
                           SCARD_E_PCI_TOO_SMALL            = ((Int64)unchecked((int)0x80100019)),
                           SCARD_E_READER_UNSUPPORTED       = ((Int64)unchecked((int)0x8010001A)),
                           SCARD_E_DUPLICATE_READER         = ((Int64)unchecked((int)0x8010001B)),
                           SCARD_E_CARD_UNSUPPORTED         = ((Int64)unchecked((int)0x8010001C)),
                           SCARD_E_NO_SERVICE               = ((Int64)unchecked((int)0x8010001D)),
                           SCARD_E_SERVICE_STOPPED          = ((Int64)unchecked((int)0x8010001E)),
                           SCARD_E_UNEXPECTED               = ((Int64)unchecked((int)0x8010001F)),
                           SCARD_E_ICC_INSTALLATION         = ((Int64)unchecked((int)0x80100020)),
                           SCARD_E_ICC_CREATEORDER          = ((Int64)unchecked((int)0x80100021)),
                           SCARD_E_UNSUPPORTED_FEATURE      = ((Int64)unchecked((int)0x80100022)),
                           SCARD_E_DIR_NOT_FOUND            = ((Int64)unchecked((int)0x80100023)),
                           SCARD_E_FILE_NOT_FOUND           = ((Int64)unchecked((int)0x80100024)),
                           SCARD_E_NO_DIR                   = ((Int64)unchecked((int)0x80100025)),
                           SCARD_E_NO_FILE                  = ((Int64)unchecked((int)0x80100026)),
                           SCARD_E_NO_ACCESS                = ((Int64)unchecked((int)0x80100027)),
                           SCARD_E_WRITE_TOO_MANY           = ((Int64)unchecked((int)0x80100028)),
                           SCARD_E_BAD_SEEK                 = ((Int64)unchecked((int)0x80100029)),
                           SCARD_E_INVALID_CHV              = ((Int64)unchecked((int)0x8010002A)),
                           SCARD_E_UNKNOWN_RES_MNG          = ((Int64)unchecked((int)0x8010002B)),
                           SCARD_E_NO_SUCH_CERTIFICATE      = ((Int64)unchecked((int)0x8010002C)),
                           SCARD_E_CERTIFICATE_UNAVAILABLE  = ((Int64)unchecked((int)0x8010002D)),
                           SCARD_E_NO_READERS_AVAILABLE     = ((Int64)unchecked((int)0x8010002E)),
                           SCARD_E_COMM_DATA_LOST           = ((Int64)unchecked((int)0x8010002F)),
                           SCARD_E_NO_KEY_CONTAINER         = ((Int64)unchecked((int)0x80100030)),
                           SCARD_E_SERVER_TOO_BUSY          = ((Int64)unchecked((int)0x80100031)),
                           SCARD_W_UNSUPPORTED_CARD         = ((Int64)unchecked((int)0x80100065)),
                           SCARD_W_UNRESPONSIVE_CARD        = ((Int64)unchecked((int)0x80100066)),
                           SCARD_W_UNPOWERED_CARD           = ((Int64)unchecked((int)0x80100067)),
                           SCARD_W_RESET_CARD               = ((Int64)unchecked((int)0x80100068)),
                           SCARD_W_REMOVED_CARD             = ((Int64)unchecked((int)0x80100069)),
                           SCARD_W_SECURITY_VIOLATION       = ((Int64)unchecked((int)0x8010006A)),
                           SCARD_W_WRONG_CHV                = ((Int64)unchecked((int)0x8010006B)),
                           SCARD_W_CHV_BLOCKED              = ((Int64)unchecked((int)0x8010006C)),
                           SCARD_W_EOF                      = ((Int64)unchecked((int)0x8010006D)),
                           SCARD_W_CANCELLED_BY_USER        = ((Int64)unchecked((int)0x8010006E)),
                           SCARD_W_CARD_NOT_AUTHENTICATED   = ((Int64)unchecked((int)0x8010006F));
        /// <summary>
        /// Error code of the exception.
        /// </summary>
        private Int64 m_errCode;
        /// <summary>
        /// Read-only view of the code passed to either constructor; it is never changed after
        /// construction.
        /// </summary>
        public Int64 ErrCode { get { return m_errCode; } }
        /// <summary>
        /// Get a SCard message exception, from the error code.
        /// </summary>
        /// <param name="errorCode">Rrror code</param>
        /// <returns>Message exception</returns>
        public static string getSCardMessageException(Int64 errorCode)
        {
            // Each constant is a 32-bit value cast through int, so it is stored as a negative
            // Int64 (0x80100001 becomes -2146435071). A positive Int64 with the same bits, such as
            // 2148532225, matches no case and falls to the default branch.
            switch (errorCode)
            {
                case SCARD_F_INTERNAL_ERROR:
                    return "An internal consistency check failed.";
                case SCARD_E_CANCELLED:
                    return "The action was cancelled by an SCardCancel request.";
                case SCARD_E_INVALID_HANDLE:
                    return "The supplied handle was invalid.";
                case SCARD_E_INVALID_PARAMETER:
                    return "One or more of the supplied parameters could not be properly interpreted.";
                case SCARD_E_INVALID_TARGET:
                    return "Registry startup information is missing or invalid.";
                case SCARD_E_NO_MEMORY:
                    return "Not enough memory available to complete this command.";
                case SCARD_F_WAITED_TOO_LONG:
                    return "An internal consistency timer has expired.";
                case SCARD_E_INSUFFICIENT_BUFFER:
                    return "The data buffer to receive returned data is too small for the returned data.";
                case SCARD_E_UNKNOWN_READER:
                    return "The specified reader name is not recognized.";
                case SCARD_E_TIMEOUT:
                    return "The user-specified timeout value has expired.";
                case SCARD_E_SHARING_VIOLATION:
                    return "The smart card cannot be accessed because of other connections outstanding.";
                case SCARD_E_NO_SMARTCARD:
                    return "The operation requires a Smart Card, but no Smart Card is currently in the device.";
                case SCARD_E_UNKNOWN_CARD:
                    return "The specified smart card name is not recognized.";
                case SCARD_E_CANT_DISPOSE:
                    return "The system could not dispose of the media in the requested manner.";
                case SCARD_E_PROTO_MISMATCH:
                    return "The requested protocols are incompatible with the protocol currently in use with the smart card.";
                case SCARD_E_NOT_READY:
                    return "The reader or smart card is not ready to accept commands.";
                case SCARD_E_INVALID_VALUE:
                    return "One or more of the supplied parameters values could not be properly interpreted.";
                case SCARD_E_SYSTEM_CANCELLED:
                    return "The action was cancelled by the system, presumably to log off or shut down.";
                case SCARD_F_COMM_ERROR:
                    return "An internal communications error has been detected.";
                case SCARD_F_UNKNOWN_ERROR:
                    return "An internal error has been detected, but the source is unknown.";
                case SCARD_E_INVALID_ATR:
                    return "An ATR obtained from the registry is not a valid ATR string.";
                case SCARD_E_NOT_TRANSACTED:
                    return "An attempt was made to end a non-existent transaction.";
                case SCARD_E_READER_UNAVAILABLE:
                    return "The specified reader is not currently available for use.";
                case SCARD_P_SHUTDOWN:
                    return "The operation has been aborted to allow the server application to exit.";
                case SCARD_E_PCI_TOO_SMALL:
                    return "The PCI Receive buffer was too small.";
                case SCARD_E_READER_UNSUPPORTED:
                    return "The reader driver does not meet minimal requirements for support.";
                case SCARD_E_DUPLICATE_READER:
                    return "The reader driver did not produce a unique reader name.";
                case SCARD_E_CARD_UNSUPPORTED:
                    return "The smart card does not meet minimal requirements for support.";
                case SCARD_E_NO_SERVICE:
                    return "The Smart card resource manager is not running.";
                case SCARD_E_SERVICE_STOPPED:
                    return "The Smart card resource manager has shut down.";
                case SCARD_E_UNEXPECTED:
                    return "An unexpected card error has occurred.";
                case SCARD_E_ICC_INSTALLATION:
                    return "No Primary Provider can be found for the smart card.";
                case SCARD_E_ICC_CREATEORDER:
                    return "The requested order of object creation is not supported.";
                case SCARD_E_UNSUPPORTED_FEATURE:
                    return "This smart card does not support the requested feature.";
                case SCARD_E_DIR_NOT_FOUND:
                    return "The identified directory does not exist in the smart card.";
                case SCARD_E_FILE_NOT_FOUND:
                    return "The identified file does not exist in the smart card.";
                case SCARD_E_NO_DIR:
                    return "The supplied path does not represent a smart card directory.";
                case SCARD_E_NO_FILE:
                    return "The supplied path does not represent a smart card file.";
                case SCARD_E_NO_ACCESS:
                    return "Access is denied to this file.";
                case SCARD_E_WRITE_TOO_MANY:
                    return "The smartcard does not have enough memory to store the information.";
                case SCARD_E_BAD_SEEK:
                    return "There was an error trying to set the smart card file object pointer.";
                case SCARD_E_INVALID_CHV:
                    return "The supplied PIN is incorrect.";
                case SCARD_E_UNKNOWN_RES_MNG:
                    return "An unrecognized error code was returned from a layered component.";
                case SCARD_E_NO_SUCH_CERTIFICATE:
                    return "The requested certificate does not exist.";
                case SCARD_E_CERTIFICATE_UNAVAILABLE:
                    return "The requested certificate could not be obtained.";
                case SCARD_E_NO_READERS_AVAILABLE:
                    return "Cannot find a smart card reader.";
                case SCARD_E_COMM_DATA_LOST:
                    return "A communications error with the smart card has been detected.  Retry the operation.";
                case SCARD_E_NO_KEY_CONTAINER:
                    return "The requested key container does not exist on the smart card.";
                case SCARD_E_SERVER_TOO_BUSY:
                    return "The Smart card resource manager is too busy to complete this operation.";
                case SCARD_W_UNSUPPORTED_CARD:
                    return "The reader cannot communicate with the smart card, due to ATR configuration conflicts.";
                case SCARD_W_UNRESPONSIVE_CARD:
                    return "The smart card is not responding to a reset.";
                case SCARD_W_UNPOWERED_CARD:
                    return "Power has been removed from the smart card, so that further communication is not possible.";
                case SCARD_W_RESET_CARD:
                    return "The smart card has been reset, so any shared state information is invalid.";
                case SCARD_W_REMOVED_CARD:
                    return "The smart card has been removed, so that further communication is not possible.";
                case SCARD_W_SECURITY_VIOLATION:
                    return "Access was denied because of a security violation.";
                case SCARD_W_WRONG_CHV:
                    return "The card cannot be accessed because the wrong PIN was presented.";
                case SCARD_W_CHV_BLOCKED:
                    return "The card cannot be accessed because the maximum number of PIN entry attempts has been reached.";
                case SCARD_W_EOF:
                    return "The end of the smart card file has been reached.";
                case SCARD_W_CANCELLED_BY_USER:
                    return "The action was cancelled by the user.";
                case SCARD_W_CARD_NOT_AUTHENTICATED:
                    return "No PIN was presented to the smart card.";
                default:
                    // Codes without a known description still give a non-empty message, so callers
                    // can show the result as is.
                    return "Error code: " + errorCode.ToString();
            }
        }

        /// <summary>
        /// Starts empty and is filled only by the two-argument constructor, so Message adds nothing
        /// for exceptions built from a code alone.
        /// </summary>
        private string m_errMsg = "";
        /// <summary>
        /// The described text becomes the base message directly, and m_errMsg stays empty so it is
        /// not repeated in Message.
        /// </summary>
        public SCardException(Int64 errorCode)
                                    : base(getSCardMessageException(errorCode))
        {
            m_errCode = errorCode;
        }
        /// <summary>
        /// Keeps the caller's message as the base message and stores the standard description
        /// separately so Message can show both.
        /// </summary>
        public SCardException(string msg, Int64 errorCode)
                                    : base(msg)
        {
            m_errCode = errorCode;
            // Because the constants are negative, this range runs from -2146435071 to -2146434961.
            // It also covers the unnamed gap 0x80100032 to 0x80100064, where the description is
            // the generic "Error code: ..." text.
            if (errorCode >= SCARD_F_INTERNAL_ERROR && errorCode <= SCARD_W_CARD_NOT_AUTHENTICATED)
                m_errMsg = getSCardMessageException(errorCode);
        }

        /// <summary>
        /// Appends the stored description on a new line after the base message. For a code outside
        /// the range, or for the one-argument constructor, only the base message is returned.
        /// </summary>
        public override string Message {
            get {
                if (!String.IsNullOrEmpty(m_errMsg)) {
                    return base.Message + "\r\n" + m_errMsg;
                } else 
                    return base.Message;
            }
        }
    }

    /// <summary>
    /// The 90 passed to the base constructor equals three 30-character lines joined together. The
    /// offsets below follow that: line one holds 0–29, line two 30–59, and line three, where the
    /// name entries point, starts at 60.
    /// </summary>
    internal class TD1MRZParser : BaseMRZParser
    {
        public TD1MRZParser() : base(GetFieldIdxLUT(), GetDefaultDocTypeDescriptionDict(), 90)
        {
        }

        /// <summary>
        /// Builds a new table on each call. Each tuple is a start offset and a length.
        /// </summary>
        private static Dictionary<DocumentFieldKey, Tuple<int, int>> GetFieldIdxLUT() {
            var mrzFieldIdxMap = new Dictionary<DocumentFieldKey, Tuple<int, int>>();
            mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_TYPE] = Tuple.Create(0, 1);
            mrzFieldIdxMap[DocumentFieldKey.ISSUING_COUNTRY_ISO] = Tuple.Create(2, 3);
            mrzFieldIdxMap[DocumentFieldKey.FIRST_NAME] = Tuple.Create(60, 0);
            mrzFieldIdxMap[DocumentFieldKey.LAST_NAME] = Tuple.Create(60, 0);
            // Line one layout: type at 0, issuing country 2–4, document number 5–13, its check
            // digit at 14, and optional data 15–29.
            mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_NUMBER] = Tuple.Create(5, 9);
            mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_NUMBER_CHECK_DIGIT] = Tuple.Create(14, 1);
            mrzFieldIdxMap[DocumentFieldKey.NATIONALITY_ISO] = Tuple.Create(45, 3);
            // Line two layout: birth date 30–35 with check at 36, gender 37, expiry 38–43 with
            // check 44, nationality 45–47, and optional data 48–58. The final check digit sits at
            // 59, the last character of line two.
            mrzFieldIdxMap[DocumentFieldKey.DATE_OF_BIRTH] = Tuple.Create(30, 6);
            mrzFieldIdxMap[DocumentFieldKey.DATE_OF_BIRTH_CHECK_DIGIT] = Tuple.Create(36, 1);
            mrzFieldIdxMap[DocumentFieldKey.GENDER] = Tuple.Create(37, 1);
            mrzFieldIdxMap[DocumentFieldKey.EXPIRY_DATE] = Tuple.Create(38, 6);
            mrzFieldIdxMap[DocumentFieldKey.EXPIRY_DATE_CHECK_DIGIT] = Tuple.Create(44, 1);
            // Entries with length zero give an empty string when sliced with Substring, whatever
            // their start.
            mrzFieldIdxMap[DocumentFieldKey.ISSUE_DATE] = Tuple.Create(0, 0);
            mrzFieldIdxMap[DocumentFieldKey.ISSUING_AUTHORITY] = Tuple.Create(54, 0);
            mrzFieldIdxMap[DocumentFieldKey.PLACE_OF_BIRTH] = Tuple.Create(54, 0);
            mrzFieldIdxMap[DocumentFieldKey.OPTIONAL_DATA] = Tuple.Create(15,15);
            mrzFieldIdxMap[DocumentFieldKey.OPTIONAL_DATA_2] = Tuple.Create(48, 11);
            mrzFieldIdxMap[DocumentFieldKey.OPTIONAL_DATA_CHECK_DIGIT] = Tuple.Create(0,0);
            mrzFieldIdxMap[DocumentFieldKey.OVERALL_CHECK_DIGIT] = Tuple.Create(59, 1);
            return mrzFieldIdxMap;
        }
    }

    /// <summary>
    /// The 72 equals two 36-character lines. The name entries point at offset 5 on line one, and
    /// all numeric fields sit on line two, starting at 36.
    /// </summary>
    internal class TD2MRZParser : BaseMRZParser
    {
        public TD2MRZParser() : base(GetFieldIdxLUT(), GetDefaultDocTypeDescriptionDict(), 72)
        {
        }

        private static Dictionary<DocumentFieldKey, Tuple<int, int>> GetFieldIdxLUT()
        {
            var mrzFieldIdxMap = new Dictionary<DocumentFieldKey, Tuple<int, int>>();
            mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_TYPE] = Tuple.Create(0, 1);
            mrzFieldIdxMap[DocumentFieldKey.ISSUING_COUNTRY_ISO] = Tuple.Create(2, 3);
            mrzFieldIdxMap[DocumentFieldKey.FIRST_NAME] = Tuple.Create(5, 0);
            mrzFieldIdxMap[DocumentFieldKey.LAST_NAME] = Tuple.Create(5, 0);
            // Line two layout: document number 36–44, check 45, nationality 46–48, birth date
            // 49–54 with check 55, and gender 56. After that come expiry 57–62 with check 63,
            // optional data 64–70, and the final check at 71.
            mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_NUMBER] = Tuple.Create(36, 9);
            mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_NUMBER_CHECK_DIGIT] = Tuple.Create(45, 1);
            mrzFieldIdxMap[DocumentFieldKey.NATIONALITY_ISO] = Tuple.Create(46, 3);
            mrzFieldIdxMap[DocumentFieldKey.DATE_OF_BIRTH] = Tuple.Create(49, 6);
            mrzFieldIdxMap[DocumentFieldKey.DATE_OF_BIRTH_CHECK_DIGIT] = Tuple.Create(55, 1);
            mrzFieldIdxMap[DocumentFieldKey.GENDER] = Tuple.Create(56, 1);
            mrzFieldIdxMap[DocumentFieldKey.EXPIRY_DATE] = Tuple.Create(57, 6);
            mrzFieldIdxMap[DocumentFieldKey.EXPIRY_DATE_CHECK_DIGIT] = Tuple.Create(63, 1);
            mrzFieldIdxMap[DocumentFieldKey.ISSUE_DATE] = Tuple.Create(0,0);
            mrzFieldIdxMap[DocumentFieldKey.ISSUING_AUTHORITY] = Tuple.Create(0,0);
            mrzFieldIdxMap[DocumentFieldKey.PLACE_OF_BIRTH] = Tuple.Create(0,0);
            mrzFieldIdxMap[DocumentFieldKey.OPTIONAL_DATA] = Tuple.Create(64,7);
            mrzFieldIdxMap[DocumentFieldKey.OPTIONAL_DATA_2] = Tuple.Create(0,0);
            mrzFieldIdxMap[DocumentFieldKey.OPTIONAL_DATA_CHECK_DIGIT] = Tuple.Create(0,0);
            mrzFieldIdxMap[DocumentFieldKey.OVERALL_CHECK_DIGIT] = Tuple.Create(71, 1);
            return mrzFieldIdxMap;
        }
    }
    

    /// <summary>
    /// Uses the same 72-character length as TD2 but a different layout. The names have real
    /// lengths, the document number is 12 characters wide, and no expiry date is present.
    /// </summary>
    internal class NIDMRZParser : BaseMRZParser
    {
        public NIDMRZParser() : base(GetFieldIdxLUT(), GetDefaultDocTypeDescriptionDict(), 72)
        {
        }

        private static Dictionary<DocumentFieldKey, Tuple<int, int>> GetFieldIdxLUT()
        {
            var mrzFieldIdxMap = new Dictionary<DocumentFieldKey, Tuple<int, int>>();
            // The type field here is two characters wide, unlike the one-character entry in the
            // other layouts.
            mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_TYPE] = Tuple.Create(0, 2);
            mrzFieldIdxMap[DocumentFieldKey.ISSUING_COUNTRY_ISO] = Tuple.Create(2, 3);
            // The first name is the 14 characters from 49 to 62, placed after the document number
            // block. The last name is the 25 characters from 5 to 29 on line one.
            mrzFieldIdxMap[DocumentFieldKey.FIRST_NAME] = Tuple.Create(49, 14);
            mrzFieldIdxMap[DocumentFieldKey.LAST_NAME] = Tuple.Create(5, 25);
            // The document number fills 36–47 with its check digit at 48. It is followed by birth
            // date 63–68 with check 69, gender 70, and the final check digit at 71.
            mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_NUMBER] = Tuple.Create(36, 12);
            mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_NUMBER_CHECK_DIGIT] = Tuple.Create(48, 1);
            // Nationality reads the same slice as the issuing country, so both fields always
            // return the same three characters.
            mrzFieldIdxMap[DocumentFieldKey.NATIONALITY_ISO] = Tuple.Create(2, 3);
            mrzFieldIdxMap[DocumentFieldKey.DATE_OF_BIRTH] = Tuple.Create(63, 6);
            mrzFieldIdxMap[DocumentFieldKey.DATE_OF_BIRTH_CHECK_DIGIT] = Tuple.Create(69, 1);
            mrzFieldIdxMap[DocumentFieldKey.GENDER] = Tuple.Create(70, 1);
            mrzFieldIdxMap[DocumentFieldKey.EXPIRY_DATE] = Tuple.Create(0, 0);
            mrzFieldIdxMap[DocumentFieldKey.EXPIRY_DATE_CHECK_DIGIT] = Tuple.Create(0, 0);
            // This entry reads the first four characters of the document number slice.
            mrzFieldIdxMap[DocumentFieldKey.ISSUE_DATE] = Tuple.Create(36, 4);
            mrzFieldIdxMap[DocumentFieldKey.ISSUING_AUTHORITY] = Tuple.Create(0,0);
            mrzFieldIdxMap[DocumentFieldKey.PLACE_OF_BIRTH] = Tuple.Create(0,0);
            mrzFieldIdxMap[DocumentFieldKey.OPTIONAL_DATA] = Tuple.Create(0,0);
            mrzFieldIdxMap[DocumentFieldKey.OPTIONAL_DATA_2] = Tuple.Create(0,0);
            mrzFieldIdxMap[DocumentFieldKey.OPTIONAL_DATA_CHECK_DIGIT] = Tuple.Create(0,0);
            mrzFieldIdxMap[DocumentFieldKey.OVERALL_CHECK_DIGIT] = Tuple.Create(71, 1);
            return mrzFieldIdxMap;
        }

        /// <summary>
        /// Pairs of '&lt;' are replaced first, and then any single ones. For example,
        /// "ALPHA&lt;&lt;BETA&lt;&lt;&lt;&lt;" becomes "ALPHA BETA  " and is trimmed to "ALPHA
        /// BETA". Substring throws ArgumentOutOfRangeException if the MRZ has fewer than 63
        /// characters.
        /// </summary>
        public override String FirstName(string mrz)
        {
            return mrz.Substring(_mrzFieldIdxMap[DocumentFieldKey.FIRST_NAME].Item1, _mrzFieldIdxMap[DocumentFieldKey.FIRST_NAME].Item2).Replace("<<", " ").Replace("<", " ").Trim();
        }

        /// <summary>
        /// Uses the same cleanup as FirstName on the 25-character slice at 5, so the MRZ must have
        /// at least 30 characters.
        /// </summary>
        public override String LastName(string mrz)
        {
            return mrz.Substring(_mrzFieldIdxMap[DocumentFieldKey.LAST_NAME].Item1, _mrzFieldIdxMap[DocumentFieldKey.LAST_NAME].Item2).Replace("<<", " ").Replace("<", " ").Trim();
        }

        /// <summary>
        /// This layout has no expiry date. DateTime.MinValue stands for that absent value, so
        /// callers must test for it rather than for null.
        /// </summary>
        public override DateTime ExpiryDate(string mrz)
        {
            return DateTime.MinValue;
        }
        /// <summary>
        /// Returns an empty string instead of reading a character, matching the absent expiry date.
        /// </summary>
        public override String ExpiryDateCheckDigit(string mrz)
        {
            return "";
        }
    }

    /// <summary>
    /// The 88 equals two 44-character lines. Line one runs from 0 to 43, and line two starts with
    /// the document number at 44.
    /// </summary>
    internal class TD3MRZParser : BaseMRZParser
    {
        public TD3MRZParser() : base(GetFieldIdxLUT(), GetDefaultDocTypeDescriptionDict(), 88)
        {
        }


        private static Dictionary<DocumentFieldKey, Tuple<int, int>> GetFieldIdxLUT()
        {
            var mrzFieldIdxMap = new Dictionary<DocumentFieldKey, Tuple<int, int>>();
            mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_TYPE] = Tuple.Create(0, 1);
            mrzFieldIdxMap[DocumentFieldKey.ISSUING_COUNTRY_ISO] = Tuple.Create(2, 3);
            mrzFieldIdxMap[DocumentFieldKey.FIRST_NAME] = Tuple.Create(5, 0);
            mrzFieldIdxMap[DocumentFieldKey.LAST_NAME] = Tuple.Create(5, 0);
            // Line two layout: document number 44–52, check 53, nationality 54–56, birth date
            // 57–62 with check 63, and gender 64. Expiry follows at 65–70 with check 71, optional
            // data 72–85 with its check at 86, and the final check at 87.
            mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_NUMBER] = Tuple.Create(44, 9);
            mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_NUMBER_CHECK_DIGIT] = Tuple.Create(53, 1);
            mrzFieldIdxMap[DocumentFieldKey.NATIONALITY_ISO] = Tuple.Create(54, 3);
            mrzFieldIdxMap[DocumentFieldKey.DATE_OF_BIRTH] = Tuple.Create(57, 6);
            mrzFieldIdxMap[DocumentFieldKey.DATE_OF_BIRTH_CHECK_DIGIT] = Tuple.Create(63, 1);
            mrzFieldIdxMap[DocumentFieldKey.GENDER] = Tuple.Create(64, 1);
            mrzFieldIdxMap[DocumentFieldKey.EXPIRY_DATE] = Tuple.Create(65, 6);
            mrzFieldIdxMap[DocumentFieldKey.EXPIRY_DATE_CHECK_DIGIT] = Tuple.Create(71, 1);
            mrzFieldIdxMap[DocumentFieldKey.ISSUE_DATE] = Tuple.Create(0, 0);
            mrzFieldIdxMap[DocumentFieldKey.ISSUING_AUTHORITY] = Tuple.Create(54,0);
            mrzFieldIdxMap[DocumentFieldKey.PLACE_OF_BIRTH] = Tuple.Create(54,0);
            mrzFieldIdxMap[DocumentFieldKey.OPTIONAL_DATA] = Tuple.Create(72, 14);
            mrzFieldIdxMap[DocumentFieldKey.OPTIONAL_DATA_2] = Tuple.Create(0, 0);
            mrzFieldIdxMap[DocumentFieldKey.OPTIONAL_DATA_CHECK_DIGIT] = Tuple.Create(86, 1);
            mrzFieldIdxMap[DocumentFieldKey.OVERALL_CHECK_DIGIT] = Tuple.Create(87, 1);
            return mrzFieldIdxMap;
        }

      
        /// <summary>
        /// Returns an empty string unless every text field is non-empty and both dates fall in 1901
        /// or later. Otherwise it builds line one from the country and names, then line two from
        /// the document fields with their check digits, and joins them.
        /// </summary>
        public override String CreateMRZ(Customer customer) {
            if (String.IsNullOrEmpty(customer.IssuingCountryIso) || String.IsNullOrEmpty(customer.LastName) || String.IsNullOrEmpty(customer.FirstName) || String.IsNullOrEmpty(customer.DocumentNumber) || String.IsNullOrEmpty(customer.NationalityIso) || customer.DateOfBirth.Year < 1901 || String.IsNullOrEmpty(customer.Gender) || customer.ExpiryDate.Year < 1901) return string.Empty;
            // Line one starts with "P<" and the issuing country, then the last name, "<<" and the
            // first name. Spaces inside names become '<'.
            string mrzData = "P<" + customer.IssuingCountryIso + (customer.LastName + "<<" + customer.FirstName).Replace(" ", "<");
            // With an expected length of 88, half is 44, and the limit is 41 combined name
            // characters. Longer names switch to first name, a single '<', then last name.
            if (customer.LastName.Length + customer.FirstName.Length > (_mrzDataExpectedLength / 2) - 3) mrzData = "P<" + customer.IssuingCountryIso + (customer.FirstName + "<" + customer.LastName).Replace(" ", "<");
            // The line is padded with '<' to half the expected length, and every '-' becomes '<'
            // after padding.
            mrzData = mrzData.PadRight(_mrzDataExpectedLength / 2, '<').Replace("-", "<");
            // Names that overflow the half are cut off, so line one is never longer than half the
            // expected length.
            if (mrzData.Length > (_mrzDataExpectedLength / 2)) mrzData = mrzData.Substring(0, (_mrzDataExpectedLength / 2));
            // This assumes a document number of at most nine characters, a three-letter
            // nationality, and a one-character result from CheckDigit. In that case the field is
            // 9+1+3+6+1+1+6+1 = 28 characters long. Longer values shift every later offset,
            // because PadRight never shortens a string.
            string s2 = customer.DocumentNumber.PadRight(9, '<') + CheckDigit(customer.DocumentNumber.PadRight(9, '<')) + customer.NationalityIso + customer.DateOfBirth.ToString("yyMMdd") + CheckDigit(customer.DateOfBirth.ToString("yyMMdd")) + customer.Gender.Substring(0, 1) + customer.ExpiryDate.ToString("yyMMdd") + CheckDigit(customer.ExpiryDate.ToString("yyMMdd"));
            // Padding to 42 fills the optional data span at 28–41. The literal "0" at index 42 is
            // the optional data check digit, which matches table offset 86 minus 44.
            s2 = s2.PadRight(42, '<') + "0";
            // Builds the composite input from three slices. These are 0–9 (document number and
            // check), 13–19 (birth date and check), and 21–42 (expiry, its check, optional data
            // and its check). Nationality at 10–12 and gender at 20 are left out.
            string s3 = CheckDigit(s2.Substring(0, 10) + s2.Substring(13, 7) + s2.Substring(21, 22));
            // The composite check goes at index 43, which makes line two 44 characters long. Any
            // '-' in the computed check string is written as '<'.
            s2 += s3.Replace("-", "<");
            mrzData += s2;
            return mrzData;
        }
    }

    /// <summary>
    /// Holds six string properties with no validation, and each one stays null until it is set.
    /// </summary>
    public class VehicleCategory
    {
        private string m_category;
        private string m_validFrom;
        private string m_validTo;
        private string m_code;
        private string m_sign;
        private string m_value;

        public string Category { get { return m_category; } set { m_category = value; } }
        public string ValidFrom { get { return m_validFrom; } set { m_validFrom = value; } }
        public string ValidTo { get { return m_validTo; } set { m_validTo = value; } }
        public string Code { get { return m_code; } set { m_code = value; } }
        public string Sign { get { return m_sign; } set { m_sign = value; } }
        public string Value { get { return m_value; } set { m_value = value; } }

        public VehicleCategory()
        {
        }
    }

    /// <summary>
    /// Values should come from ISO/IEC 19785 because constants may vary depending
    /// on how, where and when the object was encoded. Also the biometric data block should
    /// be tagged 0xA1, 0x7F60 or 0xBF60.
    /// See also: https://www.secunet.com/fileadmin/user_upload/Downloads_English_shop/Reading_ePassports/ICAO_Reading_ePassports_en.pdf
    ///           pages 78-79 for Face Image to Biometric Subtype
    ///           pages 82-92 FOR FingerImage and IrisImage to Biometric Subtype
    /// </summary>
    public enum BiometricSubtypes
    {
        NO_INFO = 0,    // Not indicated in the BDB
        /// <summary>
        /// RIGHT and LEFT use their own bits and can be combined with a finger value, e.g. RIGHT |
        /// THUMB = 0b101.
        /// </summary>
        RIGHT = 0b01,
        LEFT = 0b10,
        /// <summary>
        /// RIGHT and LEFT take the two lowest bits, so the finger values start at bit 2. For
        /// example, LEFT | POINTER_FINGER is 0b1010.
        /// </summary>
        THUMB = 0b100,
        POINTER_FINGER = 0b1000,
        /// <summary>
        /// These values are not independent bits: MIDDLE_FINGER (0b1100) equals THUMB |
        /// POINTER_FINGER and LITTLE_FINGER (0b10100) equals RING_FINGER | THUMB. A combined value
        /// therefore cannot be split back into single fingers.
        /// </summary>
        MIDDLE_FINGER = 0b1100,
        RING_FINGER = 0b10000,
        LITTLE_FINGER = 0b10100,
    }

    /// <summary>
    /// See Clause 6.2.1 page 119 or 6.8.4 page 130 of ISO/IEC 19785:2003
    /// The exact values in MRTD may vary depending on the application.
    /// Refer to Appendix 1 and Appendix E of BIH specification, and to section 6.11 
    /// of ISO/IEC 19785:2006 
    /// e.g. Face and Fingerprint images: https://www.icao.int/publications/Documents/9303_p10_cons_en.pdf
    /// See also: https://www.secunet.com/fileadmin/user_upload/Downloads_English_shop/Reading_ePassports/ICAO_Reading_ePassports_en.pdf
    ///           pages 64-65 for book on 3.2.2 Biometric Header Block (BHB)
    /// </summary>
    public enum BiometricTypes
    {
        /// <summary>
        /// Apart from NO_INFO, each value is a distinct single bit from 0x01 to 0x80000, so values
        /// can be OR-ed together. The enum has no Flags attribute, so ToString on a combination
        /// prints the number rather than the names.
        /// </summary>
        NO_INFO = 0,
        MULTIPLE_BIOMETRICS_USED = 0x01,
        FACIAL_FEATURES = 0x02,
        VOICE = 0x04,
        FINGERPRINT = 0x08,
        IRIS = 0x10,
        RETINA = 0x20,
        HAND_GEOMETRY = 0x40,
        SIGNATURE_DYNAMICS = 0x80,
        KEYSTROKE_DYNAMICS = 0x100,
        LIP_MOVEMENT = 0x200,
        THERMAL_FACE_IMAGE = 0x400,
        THERMAL_HAND_IMAGE = 0x800,
        GAIT = 0x1000,
        BODY_ODOR = 0x2000,
        DNA = 0x4000,
        EAR_SHAPE = 0x8000,
        FINGER_GEOMETRY = 0x10000,
        PALM_PRINT = 0x20000,
        VEIN_PATTERN = 0x40000,
        FOOT_PRINT = 0x80000
    }
}
