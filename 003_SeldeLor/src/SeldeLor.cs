/*
 * Wraps a native eMRTD library and the Windows smart card API (WinSCard) in one .NET class made of
 * P/Invoke declarations and thin public wrappers. A caller lists readers with ListReaders,
 * connects to one and opens a session with establishBAC, establishPACE or establishAccessControl.
 * It then reads data groups or elementary files with the read* methods, takes fields or raw bytes
 * from the get* methods, and checks the document with the authentication calls. Session and
 * document state are held by the native library; the class itself keeps only a WinSCard context
 * handle and the last WinSCard status. Most variable-length getters call native code twice: once
 * with a null buffer to learn the size, then again with a buffer of that size. The session and
 * read wrappers log managed exceptions to a text file and return false or -1, while most other
 * wrappers let exceptions reach the caller.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;

namespace SeldeLor
{
    /// <summary>
    /// eMRTD .NET Wrapper
    /// 
    /// Note: ISO and ICAO are teminology specific.
    ///       Since most eMRTD documents are compliant with  
    ///       ICAO 9303 specifications, we use this terminology within
    ///       the scope of this wrapper.
    /// </summary>
    public class SeldeLor
    {
        /// <summary>
        /// Tested emrtd test pdo classes
        /// </summary>
        public enum EMRTD_TEST_CLASS
        {
            /// <summary>
            /// Class byte of the two-byte test PDO that storeEmrtdTestPdo builds. That method takes
            /// plain bytes, not this enum, so callers cast a member, e.g.
            /// (byte)CLASS_COMMUNICATION_FAILURE gives 0x02 as the first byte.
            /// </summary>
            CLASS_NO_FAILURE                    = 0x00,
            CLASS_OPTICAL_READING_FAILURE       = 0x01,
            CLASS_COMMUNICATION_FAILURE         = 0x02,
            CLASS_APPLICATION_FAILURE           = 0x03
        };
        /// <summary>
        /// Tested emrtd test pdo subclasses
        /// </summary>
        public enum EMRTD_TEST_SUBCLASS
        {
            /// <summary>
            /// Subclass byte of the test PDO. Values overlap: SUBCLASS_NO_FAILURE and
            /// SUBCLASS_NO_FURTHER_INDICATION are both 0x00, and SUBCLASS_WRONG_CHECK_DIGIT_DOCNUM
            /// and SUBCLASS_APPLICATION_NOT_FOUND are both 0x01. The byte alone cannot say which
            /// name was meant, so read it together with the class byte. Enum.ToString on one of
            /// these values returns only one of the equal names.
            /// </summary>
            SUBCLASS_NO_FAILURE                         = 0x00,
            SUBCLASS_NO_FURTHER_INDICATION              = 0x00,

            /// <summary>
            /// The values 0x01 to 0x06 each name a different MRZ problem and are stored unchanged
            /// as the second PDO byte. For example, class 0x01 with SUBCLASS_WRONG_CHECK_DIGIT_DOE
            /// gives the bytes {0x01, 0x03}.
            /// </summary>
            SUBCLASS_WRONG_CHECK_DIGIT_DOCNUM           = 0x01,
            SUBCLASS_WRONG_CHECK_DIGIT_DOB              = 0x02,
            SUBCLASS_WRONG_CHECK_DIGIT_DOE              = 0x03,
            SUBCLASS_WRONG_CHECK_DIGIT_OPTIONAL_DATA    = 0x04,
            SUBCLASS_WRONG_CHECK_DIGIT_COMPOSITE        = 0x05,
            SUBCLASS_WRONG_CHARACTERS_IN_MRZ            = 0x06,

            /// <summary>
            /// Shares 0x01 with SUBCLASS_WRONG_CHECK_DIGIT_DOCNUM. A switch over this enum cannot
            /// have case labels for both names, because C# rejects two case labels with the same
            /// constant value.
            /// </summary>
            SUBCLASS_APPLICATION_NOT_FOUND              = 0x01
        }
        /// <summary>
        /// APDU formats supported for communication with the eMRTD chip
        /// </summary>
        public enum APDU_TYPES
        {
            /// <summary>
            /// These values go to setApduFormat, which takes a raw uint, so callers cast;
            /// (uint)APDU_TYPES.EXTENDED_APDU sends 2. Nothing on the managed side checks the
            /// range, so any uint reaches the native library.
            /// </summary>
            AUTOMATIC       = 0x00,
            SHORT_APDU      = 0x01,
            EXTENDED_APDU   = 0x02
        };
        /// <summary>
        /// Types of applet available according to the kind of eMRTD document
        /// </summary>
        public enum APPLET_TYPES
        {
            /// <summary>
            /// These values are what getAppletType returns.
            /// </summary>
            ICAO_BAC        = 0x00,
            /// <summary>
            /// Compared with the int from getAppletType. getCategories uses IDL_EU (3) to choose
            /// the day-month-year layout for validity dates; every other value uses the year-first
            /// layout.
            /// </summary>
            ICAO_PACE       = 0x01,
            IDL             = 0x02,
            IDL_EU          = 0x03
        };
        /// <summary>
        /// Constants representing the different values of return when a Datagroup is returned with hash verified
        /// </summary>
        public enum DG_RETURN_CODES
        {
            /// <summary>
            /// Meaning of the int returned by the readDG* wrappers. The numbers do not follow
            /// severity: HASH_INCORRECT is 1 and HASH_NOT_VERIFIED is 2, so compare with the named
            /// members rather than with &lt; or &gt;.
            /// </summary>
            HASH_VERIFIED       = 0x00,
            HASH_NOT_VERIFIED   = 0x02,
            HASH_INCORRECT      = 0x01,
            /// <summary>
            /// The only negative code, so result &gt;= 0 separates read errors from hash outcomes.
            /// Each readDG wrapper also returns -1 itself when it catches a managed exception.
            /// </summary>
            DG_READ_ERROR       = -1
        }
        /// <summary>
        /// Codes for the int returned by the three passiveAuthentication overloads. Only SUCCESS
        /// (1) means success. FAILED is 0 and the specific errors start at 0x0a, so a test such as
        /// result != 0 also accepts every error code.
        /// </summary>
        public enum PA_RETURN_CODES
        {
            /* Default code returned is failure (0) */
            FAILED              = 0x00,
            /* Success code is always (1) */
            SUCCESS             = 0x01,

            /* Incorrect version number in PDU.  */
            ERR_SOD_VERSION     = 0x0a,
            /* Error occurred while getting algorithm and hash value */
            ERR_GET_ALGO        = 0x0b,
            /* No data group existed */
            ERR_GET_DGS_HASH    = 0x0c,
            /* Invalid format found while parsing the PDU */
            ERR_INVALID_FORMAT_ASN1 = 0x0d,
            /* Verifying the certificate chain was failed */
            ERR_CERT_CHAIN_VERIFY   = 0x0e,
            /* File Read Error. While trying to read CSCA Reference file this error may occur */
            ERR_FILE_READ       = 0x0f,
            /* Given COSD certificate related information was not found in CSCA file.*/
            ERR_NO_DSC          = 0x10,
            /* Error while allocating memory without enough memory space */
            ERR_MEMORY_ALLOC_FAILED = 0x11,
            /* Error while PKCS7 while loading from file */
            ERR_PKCS7_POINTER       = 0x12,
            /* Error occurred while verifying PKCS7 signature */
            ERR_PKCS7_VERIFY        = 0x13,
            /* Exception occurred */
            ERR_EXCEPTION   = 0x14,
            /// <summary>
            /// Last named code. Values 0x02 to 0x09 have no name, so casting an int in that range
            /// gives an enum value whose ToString is just the number.
            /// </summary>
            ERR_DS_SIGNATURE = 0x15
        };
        /// <summary>
        /// SCOPE used to connect to a smartcard reader
        /// </summary>
        private enum SCOPE
        {
            /// <summary>
            /// Cast to UInt32 and passed straight to SCardEstablishContext as the scope. The values
            /// are the PC/SC scope constants 0, 1 and 2. Only User is used in this class.
            /// </summary>
            User        = 0x0000,
            Terminal    = 0x0001,
            System      = 0x0002
        }

        #region External DLL declarations

        /// <summary>
        /// Native library file name shared by almost every import below. The runtime loads the file
        /// on the first call into any of these imports. If the file is missing, the runtime throws
        /// DllNotFoundException; the constructor's SEHException handler does not catch it.
        /// </summary>
        const String ElyMrtdLibraryName = "ElyMRTD.dll";
        //WinSCard   - this is the Smart Card dynamic library included in the windows distribution
        const String ScDlLibraryName = "WinSCard.dll";
        /// <summary>
        /// Library-wide setup entry point. The constructor calls it for every SeldeLor instance, so
        /// creating several instances calls it several times.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "init")]
        extern static internal void init();

        /// <summary>
        /// The last parameter is a plain IntPtr, not ref IntPtr. EstablishContext must therefore
        /// allocate native memory for the handle and read the handle back out of it.
        /// </summary>
        [DllImport(ScDlLibraryName, CallingConvention = CallingConvention.Winapi, EntryPoint = "SCardEstablishContext")]
        extern static internal int _SCardEstablishContext(uint dwScope, IntPtr nNotUsed1, IntPtr nNotUsed2, IntPtr phContext);
        /// <summary>
        /// Releases a context made by _SCardEstablishContext. ListReaders calls it on both its
        /// error path and its normal path.
        /// </summary>
        [DllImport(ScDlLibraryName, CallingConvention = CallingConvention.Winapi, EntryPoint = "SCardReleaseContext")]
        extern static internal int _SCardReleaseContext(IntPtr hContext);
        /// <summary>
        /// ListReaders calls this twice. With a zero buffer pointer it only writes the needed size
        /// into pcchReaders; with an allocated buffer it writes the reader names as a NUL-separated
        /// multi-string, which ListReaders reads back as ANSI text.
        /// </summary>
        [DllImport(ScDlLibraryName, CallingConvention = CallingConvention.Winapi, EntryPoint = "SCardListReaders")]
        extern static internal int _SCardListReaders(IntPtr hContext, IntPtr nNotUsed1, IntPtr mszReaders, ref UInt32 pcchReaders);
        /// <summary>
        /// Opens the named reader. The name is marshalled as an ANSI string, so characters outside
        /// the current code page are replaced. connect returns the int result unchanged.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "connect")]
        extern static internal int _connect(string reader_name);
        /// <summary>
        /// The I1 return attribute makes the runtime read the result as a single byte; without it
        /// the runtime reads a four-byte Win32 BOOL. The MRZ text is passed as an ANSI string.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "establishBAC")]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static internal bool _establishBAC(string mrz_infos);
        /// <summary>
        /// Neither pwd nor pwdType is checked on the managed side; both reach the native call as
        /// given.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "establishPACE")]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static internal bool _establishPACE(string pwd, int pwdType);
        /// <summary>
        /// Returns the selected applet as a bare int. getCategories calls it once for each date
        /// field it formats.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getAppletType")]
        extern static internal int _getAppletType();
        /// <summary>
        /// Same signature as _establishPACE but bound to a different entry point. The
        /// establishAccessControl wrapper uses it for IDL access control.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "establishAccessControl")]
        [return: MarshalAs(UnmanagedType.I1)]
        extern static internal bool _establishAccessControl(string pwd, int pwdType);

        /// <summary>
        /// Names the library with a literal string instead of ElyMrtdLibraryName. Both give the
        /// same file, but changing the constant alone would leave this import on the old name.
        /// </summary>
        [DllImport("ElyMRTD.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "useMrzPwdAsRaw")]
        static extern internal void _useMrzPwdAsRaw([In] uint bVal);

        /// <summary>
        /// Ends the native session. It does not touch the WinSCard context that ListReaders opens
        /// and closes.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "disconnect")]
        extern static internal void _disconnect();
        /// <summary>
        /// Each readDG import returns an int status that the wrappers report as a DG_RETURN_CODES
        /// value. There are imports for DG1 to DG16 and DG32 to DG34, and none for DG17 to DG31.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG1")]
        extern static internal int _readDg1();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG2")]
        extern static internal int _readDg2();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG3")]
        extern static internal int _readDg3();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG4")]
        extern static internal int _readDg4();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG5")]
        extern static internal int _readDg5();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG6")]
        extern static internal int _readDg6();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG7")]
        extern static internal int _readDg7();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG8")]
        extern static internal int _readDg8();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG9")]
        extern static internal int _readDg9();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG10")]
        extern static internal int _readDg10();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG11")]
        extern static internal int _readDg11();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG12")]
        extern static internal int _readDg12();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG13")]
        extern static internal int _readDg13();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG14")]
        extern static internal int _readDg14();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG15")]
        extern static internal int _readDg15();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG16")]
        extern static internal int _readDg16();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG32")]
        extern static internal int _readDg32();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG33")]
        extern static internal int _readDg33();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readDG34")]
        extern static internal int _readDg34();

        /// <summary>
        /// readEF_ATR, readEF_DIR, readEF_CardAccess, readEF_CardSecurity and readEF_SOd have no
        /// return MarshalAs, so the runtime reads their bool as a four-byte BOOL. readEF_COM and
        /// readEF_CVCA are read as one byte.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readEF_ATR")]
        extern static internal bool _readEF_ATR();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readEF_DIR")]
        extern static internal bool _readEF_DIR();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readEF_CardAccess")]
        extern static internal bool _readEF_CardAccess();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readEF_CardSecurity")]
        extern static internal bool _readEF_CardSecurity();
        [return: MarshalAs(UnmanagedType.I1)]
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readEF_COM")]
        extern static internal bool _readEF_COM();
        [return: MarshalAs(UnmanagedType.I1)]
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readEF_CVCA")]
        extern static internal bool _readEF_CVCA();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "readEF_SOd")]
        extern static internal bool _readEF_SOd();

        /// <summary>
        /// CharSet.Unicode makes the StringBuilder a UTF-16 buffer, and length is passed in both
        /// directions. Each wrapper first calls with a null builder, takes the size written into
        /// length and uses it as the builder capacity for the second call.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getName")]
        extern static internal void _getName(StringBuilder name, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getSurname")]
        extern static internal void _getSurname(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getDocumentType")]
        extern static internal void _getDocumentType(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getIssuingState")]
        extern static internal void _getIssuingState(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getDocNum")]
        extern static internal void _getDocNum(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getNationality")]
        extern static internal void _getNationality(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getBirthDate")]
        extern static internal void _getBirthDate(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getSex")]
        extern static internal void _getSex(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getValidityDate")]
        extern static internal void _getValidityDate(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getOptionalData")]
        extern static internal void _getOptionalData(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getPersonalNumber")]
        extern static internal void _getPersonalNumber(StringBuilder data, [In, Out] ref uint length);

        // IDL 1.0 data accessors
        //
        //DG11
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getFullName")]
        extern static internal void _getFullName(StringBuilder data, [In, Out] ref uint length);
        /// <summary>
        /// The DG11 text imports from here to _getPersonalSummary use the same null-then-buffer
        /// calling convention as the MRZ text imports above.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getPersonalNumberDg11")]
        extern static internal void _getPersonalNumberDg11(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getFullBirthDate")]
        extern static internal void _getFullBirthDate(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getBirthPlace")]
        extern static internal void _getBirthPlace(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getResidence")]
        extern static internal void _getResidence(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getPhoneNumber")]
        extern static internal void _getPhoneNumber(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getProfession")]
        extern static internal void _getProfession(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getTitle")]
        extern static internal void _getTitle(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getPersonalSummary")]
        extern static internal void _getPersonalSummary(StringBuilder data, [In, Out] ref uint length);
        //DG12
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getOtherValidTdNumbers")]
        extern static internal void _getOtherValidTdNumbers(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getCustodyInfo")]
        extern static internal void _getCustodyInfo(StringBuilder data, [In, Out] ref uint length);
        /// <summary>
        /// Unlike the text imports around it, this one fills a byte array. Its wrapper returns raw
        /// bytes and leaves any decoding to the caller.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getProofOfCitizenshipData")]
        extern static internal void _getProofOfCitizenshipData([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getDeliveryDate")]
        extern static internal void _getDeliveryDate(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getIssuingAuthority")]
        extern static internal void _getIssuingAuthority(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getEndorsementsAndObservations")]
        extern static internal void _getEndorsementsAndObservations(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getTaxExitRequirements")]
        extern static internal void _getTaxExitRequirements(StringBuilder data, [In, Out] ref uint length);
        /// <summary>
        /// Front and rear document images arrive as raw bytes; the wrappers neither inspect nor
        /// decode them.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDocFrontImageData")]
        extern static internal void _getDocFrontImageData([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDocRearImageData")]
        extern static internal void _getDocRearImageData([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getDocPersoDateAndTime")]
        extern static internal void _getDocPersoDateAndTime(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getSerNumOfPersoSystem")]
        extern static internal void _getSerNumOfPersoSystem(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getOptionalDetails")]
        extern static internal void _getOptionalDetails(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getFamilyName")]
        extern static internal void _getFamilyName(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getMRZString")]
        extern static internal void _getMRZString(StringBuilder data, [In, Out] ref uint length);

        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getGivenNames")]
        extern static internal void _getGivenNames(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getIssuingDate")]
        extern static internal void _getIssuingDate(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getExpiryDate")]
        extern static internal void _getExpiryDate(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getIssuingCountry")]
        extern static internal void _getIssuingCountry(StringBuilder data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getLicenceNumber")]
        extern static internal void _getLicenceNumber(StringBuilder data, [In, Out] ref uint length);
        /// <summary>
        /// getPhoto, getCategories and getSignature use the byte-array convention. The second
        /// parameter of _getCategories is named photo, and getCategories passes its category buffer
        /// through it.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getPhoto")]
        extern static internal void _getPhoto([In, Out] byte[] photo, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getCategories")]
        extern static internal void _getCategories([In, Out] byte[] photo, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getSignature")]
        extern static internal void _getSignature([In, Out] byte[] signature, [In, Out] ref uint length);

        /// <summary>
        /// Raw bytes of DG1 to DG16 and DG32 to DG34, each sized with the same two-call convention
        /// as the other byte getters.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG1")]
        extern static internal void _getDG1([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG2")]
        extern static internal void _getDG2([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG3")]
        extern static internal void _getDG3([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG4")]
        extern static internal void _getDG4([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG5")]
        extern static internal void _getDG5([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG6")]
        extern static internal void _getDG6([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG7")]
        extern static internal void _getDG7([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG8")]
        extern static internal void _getDG8([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG9")]
        extern static internal void _getDG9([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG10")]
        extern static internal void _getDG10([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG11")]
        extern static internal void _getDG11([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG12")]
        extern static internal void _getDG12([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG13")]
        extern static internal void _getDG13([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG14")]
        extern static internal void _getDG14([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG15")]
        extern static internal void _getDG15([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG16")]
        extern static internal void _getDG16([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG32")]
        extern static internal void _getDG32([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG33")]
        extern static internal void _getDG33([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getDG34")]
        extern static internal void _getDG34([In, Out] byte[] data, [In, Out] ref uint length);

        /// <summary>
        /// One managed name, three entry points. The no-argument form binds
        /// passiveAuthenticationNoChain, the one-name form passiveAuthenticationWithCSCA and the
        /// two-name form passiveAuthentication. C# picks the overload by argument count, so another
        /// two-string overload could not be added.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "passiveAuthenticationNoChain")]
        extern static internal int _passiveAuthentication();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "passiveAuthentication")]
        extern static internal int _passiveAuthentication(string cscaFileName, string dscaFileName);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint="passiveAuthenticationWithCSCA")]
        extern static internal int _passiveAuthentication(string cscaFileName);
        /// <summary>
        /// Active, chip and terminal authentication results are read as one-byte bools.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "activeAuthentication")]
        [return : MarshalAs(UnmanagedType.I1)]
        extern static internal bool _activeAuthentication();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "chipAuthentication")]
        [return : MarshalAs(UnmanagedType.I1)]
        extern static internal bool _chipAuthentication();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "terminalAuthentication")]
        [return : MarshalAs(UnmanagedType.I1)]
        extern static internal bool _terminalAuthentication(string dvFileName, string isFileName, string ispkFileName);
        /// <summary>
        /// _setDvCertificate, _setTerminalCertificate, _getTerminalDataToBeSigned,
        /// _externalTerminalAuthentication and _test_getsigned_data have no I1 return attribute, so
        /// their bools are read as four-byte BOOL values.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "setDvCertificate")]
        extern static internal bool _setDvCertificate([In] byte[] data, [In]uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "setTerminalCertificate")]
        extern static internal bool _setTerminalCertificate([In] byte[] data, [In]uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "verifyCertificateChain")]
        [return : MarshalAs(UnmanagedType.I1)]
        extern static internal bool _verifyCertificateChain();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getTerminalDataToBeSigned")]
        extern static internal bool _getTerminalDataToBeSigned([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "externalTerminalAuthentication")]
        extern static internal bool _externalTerminalAuthentication([In] byte[] data, [In]uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "test_getsigned_data")]
        extern static internal bool _test_getsigned_data([In]byte[] plaindata, [In]uint plainlength, [In]string ispkFileName, [In, Out] byte[] data, [In, Out] ref uint length);
        /// <summary>
        /// Takes the APDU format as a plain uint; APDU_TYPES lists the values.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "setApduFormat")]
        extern static internal void _setApduFormat([In]uint type);
        /// <summary>
        /// Byte getters for the elementary files that the readEF imports read. They use the same
        /// null-then-buffer sizing.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getEFAtr")]
        extern static internal void _getEFAtr([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getEFDir")]
        extern static internal void _getEFDir([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getEFCardAccess")]
        extern static internal void _getEFCardAccess([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getEFCardSecurity")]
        extern static internal void _getEFCardSecurity([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getEFCom")]
        extern static internal void _getEFCom([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getEFCVCA")]
        extern static internal void _getEFCVCA([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getEFSOd")]
        extern static internal void _getEFSOd([In, Out] byte[] data, [In, Out] ref uint length);

        /// <summary>
        /// These four imports return parts of the document signer certificate in EF.SOD as raw
        /// bytes. Their managed wrappers drop the trailing f from the name.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getEFSodDocSignerCertf")]
        extern static internal void _getEFSodDocSignerCertf([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getEFSodDocSignerCertfIssuerName")]
        extern static internal void _getEFSodDocSignerCertfIssuerName([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getEFSodDocSignerCertfIssuerUniqueId")]
        extern static internal void _getEFSodDocSignerCertfIssuerUniqueId([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getEFSodDocSignerCertfSerialNumber")]
        extern static internal void _getEFSodDocSignerCertfSerialNumber([In, Out] byte[] data, [In, Out] ref uint length);

        /// <summary>
        /// Takes an MRZ-style string and returns a one-byte bool. Its wrapper is static, so it can
        /// run without an instance and therefore without the constructor's init call.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "calculateChecksum")]
        [return : MarshalAs(UnmanagedType.I1)]
        extern static internal bool _calculateChecksum(string data);

        /// <summary>
        /// The managed name drops the trailing L of getCountryNameL. The code is passed as a byte
        /// array with no length; the wrapper hands over only the ASCII bytes of the code string.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "getCountryNameL")]
        extern static internal void _getCountryName(Byte[] code, StringBuilder data, [In, Out] ref uint length);

        /// <summary>
        /// Each of the three template queries fills an array of native pointers, one per template.
        /// This class only passes those pointers back to _getBiometricTemplateHeader and
        /// _getBiometricTemplateData and never frees them itself.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getFingersBiometricsTemplates")]
        extern static internal void _getFingersBiometricsTemplates([In, Out] IntPtr[] templates, [In, Out] ref uint nb_templates);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getIrisBiometricsTemplates")]
        extern static internal void _getIrisBiometricsTemplates([In, Out] IntPtr[] templates, [In, Out] ref uint nb_templates);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getFacialTemplates")]
        extern static internal void _getFacialTemplates([In, Out] IntPtr[] templates, [In, Out] ref uint nb_templates);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getBiometricTemplateHeader")]
        extern static internal void _getBiometricTemplateHeader([In,Out] IntPtr bioTemplate, [In, Out] byte[] header, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getBiometricTemplateData")]
        extern static internal void _getBiometricTemplateData([In, Out] IntPtr bioTemplate, [In, Out] byte[] data, [In, Out] ref uint length);

        /// <summary>
        /// _setDG1 receives only the array, while _setDG2 also receives a length.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "setDG1")]
        extern static internal void _setDG1([In] byte[] data);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "setDG2")]
        extern static internal void _setDG2([In] byte[] data, [In] uint length);

        /// <summary>
        /// Test PDO pair: store receives the two bytes that storeEmrtdTestPdo builds, and get
        /// returns the current bytes through the usual sizing calls.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getEmrtdTestPdo")]
        extern static internal void _getEmrtdTestPdo([In, Out] byte[] data, [In, Out] ref uint length);
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "storeEmrtdTestPdo")]
        extern static internal void _storeEmrtdTestPdo([In] byte[] data, [In] uint length);

        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getSelectAntenna")]
        extern static internal void _getSelectAntenna();

        /// <summary>
        /// Both imports bind the same getSelectAntenna entry point. The wrappers use this buffer
        /// form, either in the null-then-buffer sequence or with a buffer the caller supplies.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "getSelectAntenna")]
        extern static internal void _getSelectAntenna([In, Out] byte[] data, [In, Out] ref uint length);

        /// <summary>
        /// Switches for the native library's own logging. They are separate from the WriteToLog
        /// file this class writes.
        /// </summary>
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "logInit")]
        extern static internal void _logInit();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "logEnd")]
        extern static internal void _logEnd();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "logDisable")]
        extern static internal void _logDisable();
        [DllImport(ElyMrtdLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "logEnable")]
        extern static internal void _logEnable();

        #endregion

        #region attributes

        /// <summary>
        /// Context handle from the most recent EstablishContext call. It is used by ListReaders
        /// only, which releases it.
        /// </summary>
        private IntPtr m_hContext;
        /// <summary>
        /// Last status code from a WinSCard call in EstablishContext or ListReaders; 0 means
        /// success. A nonzero value raises an SCardException, except after the second ListReaders
        /// call, where it leads to a null result. No member exposes it.
        /// </summary>
        private int m_nLastError;

        #endregion

        #region Constructor

        /// <summary>
        /// Runs native init for every new instance. An SEHException from init is logged and
        /// swallowed, so the object may be built over a library that failed to start. Other
        /// exceptions, such as DllNotFoundException, escape the constructor.
        /// </summary>
        public SeldeLor()
        {
            try
            {
                init();
            }
            catch (System.Runtime.InteropServices.SEHException ex)
            {
                WriteToLog("Error initializing ElyMRTD.net: " + ex.Message);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Connects to a smartcard reader
        /// </summary>
        /// <param name="reader_name">Name of the smartcard to connect to</param>
        /// <exception cref="System.Exception">If reader_name is null</exception>
        /// <exception cref="System.Exception">If a smart card isn't connected to a reader</exception>
        /// <returns></returns>
        public int connect(string reader_name)
        {
            // Returns the native int status unchanged; its values are defined by the native
            // library, not by this class.
            try
            {
                // Only null is rejected. An empty string is not checked and goes to the native
                // side as given.
                if (reader_name != null)
                    return _connect(reader_name);
                else
                    throw new System.Exception("Can't connect to the reader: Please connect an GARSAVO reader");
            }
            catch (System.Exception ex)
            {
                // Rethrows whatever was caught, either the null-name exception or a marshalling
                // error. Unlike the other session wrappers, this method writes nothing to the log.
                throw ex;
            }
        }
        /// <summary>
        /// Given credentials used to generate an authentication key, establishes an authenticated link with a Machine Readable Travel Document (eMRTD).
        /// All previous card accesses through SSK-based PACE (i.e. when bMrzPwdAsRaw = 0) must be erased first.
        /// </summary>
        /// <param name="mrz_infos">MRZ data of a travel document (concatenation of document number, date of birth and date of expiry and all the corresponding check digits)</param>
        /// <returns>true if the session is established, false otherwise</returns>
        public bool establishBAC(string mrz_infos)
        {
            // Starts as false, so a null or empty MRZ string and any caught exception both return
            // false.
            bool result = false;

            try
            {
                // Null and empty input are logged and rejected without a native call.
                // Whitespace-only or wrongly sized MRZ strings are not checked and reach the
                // native side.
                if ((mrz_infos != null) && (!mrz_infos.Equals("")))
                {
                    // The native result is returned as is. A false from here looks the same to the
                    // caller as a false from the checks above; only the log file tells them apart.
                    result = _establishBAC(mrz_infos);
                }
                else
                {
                    WriteToLog("Error establishing BAC: mrz_infos is NULL or Empty");
                }
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error establishing BAC: " + ex.Message);
            }

            return result;
        }
        /// <summary>
        /// Given credentials used to generate an authentication key, establish an authenticated link with a Machine Readable Travel Document (eMRTD).
        /// </summary>
        /// <param name="pwd">Password used to perform PACE</param>
        /// <param name="pwdType">(1:MRZ, 2:CAN, 3:PIN, 4:PUK)</param>
        /// <returns>true if the session is established, false otherwise</returns>
        public bool establishPACE(string pwd, int pwdType)
        {
            bool result = false;

            try
            {
                // Unlike establishBAC, pwd is not checked for null or empty here. Only a managed
                // exception raised by the call is caught and logged.
                result = _establishPACE(pwd, pwdType);
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error establishing PACE: " + ex.Message);
            }

            return result;
        }
        /// <summary>
        /// Authentication using PIN is separate from card access and is IDL-specific.
        /// It is also used to require cryptographic services from the chip but without revealing any written file.
        /// </summary>
        /// <param name="pwd">Password used to perform PACE</param>
        /// <param name="pwdType">(1:MRZ, 2:CAN, 3:PIN, 4:PUK)</param>
        /// <returns>true authentication successfull, false otherwise</returns>
        public bool establishAccessControl(string pwd, int pwdType)
        {
            bool result = false;

            try
            {
                // Same handling as establishPACE: no argument checks, a managed exception becomes
                // a logged false, and a native false is returned unchanged.
                result = _establishAccessControl(pwd, pwdType);
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error establishing access control: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Use MRZ data as a password directly according to BAC (ICAO 9303 has a subtle difference between BAC and PACE MRZ usage).
        /// </summary>
        /// <param name="bIsTrue">True (default for BAC):y false (default for PACE).</param>
        public void useMrzPwdAsRaw(bool bIsTrue)
        {
            // The import takes a uint rather than a bool, so true is sent as 1u and false as 0u.
            _useMrzPwdAsRaw((bIsTrue == true) ? 1u : 0u);
        }

        /// <summary>
        /// Retrieves the applet type that is currently selected
        /// </summary>
        /// <returns> 0: BAC applet, 1: PACE applet, 2 : IDL 1.0 applet, 3: IDL EU applet</returns>
        public int getAppletType()
        {
            // No try/catch here, unlike the read wrappers. Cast APPLET_TYPES members to int before
            // comparing them with the result.
            return _getAppletType();
        }
        /// <summary>
        /// Closes the connection and ends all sessions
        /// </summary>
        public void disconnect()
        {
            // Ends the native session only. m_hContext is unaffected, and ListReaders has already
            // released that context itself.
            _disconnect();
        }
        /// <summary>
        /// Establishes the resource manager context (the scope of the resource manager context is the client context).
        /// </summary>
        /// <param name="dwScope">The scope of the resource manager context: User, Terminal or System</param>
        private void EstablishContext(SCOPE dwScope)
        {
            // Starts as IntPtr.Zero so the finally block can call FreeHGlobal even if the
            // allocation itself throws; FreeHGlobal does nothing for IntPtr.Zero.
            IntPtr phContext = IntPtr.Zero;

            try
            {
                //Allocation of memory
                phContext = Marshal.AllocHGlobal(Marshal.SizeOf(m_hContext));

                // The slot allocated above is Marshal.SizeOf(m_hContext) bytes, the size of an
                // IntPtr: 4 in a 32-bit process and 8 in a 64-bit one. The native call writes the
                // new context handle there. The two reserved arguments are passed as null
                // pointers.
                m_nLastError = _SCardEstablishContext((UInt32)dwScope, System.IntPtr.Zero, System.IntPtr.Zero, phContext);
                // On a nonzero status the method throws with the code. The finally block still
                // frees the slot, and m_hContext keeps its earlier value because the read below is
                // skipped.
                if (m_nLastError != 0)
                    throw new SCardException("SCardEstablishContext error: " + m_nLastError, m_nLastError);

                // The handle is pointer-sized, as SCARDCONTEXT is.
                m_hContext = Marshal.ReadIntPtr(phContext);
            }
            catch
            {
                // A bare throw rethrows the exception unchanged, so this block behaves as if there
                // were no catch; the cleanup is in finally.
                throw;
            }
            finally
            {
                //Free memory
                Marshal.FreeHGlobal(phContext);
            }
        }
        /// <summary>
        /// Retrieves all smart card readers
        /// </summary>
        /// <returns>List of available readers</returns>
        public string[] ListReaders()
        {
            // Stays null if the second SCardListReaders call fails, and that null is what the
            // method returns.
            string[] mszReaders = null;
            // Zero on entry, so the first call only reports the size needed in characters; the
            // reported size includes the terminating NULs.
            uint pcchReaders = 0;
            // A zero buffer pointer makes SCardListReaders report the size instead of writing
            // names.
            IntPtr pmszReaders = IntPtr.Zero;
            // Every call establishes a new user-scope context and overwrites m_hContext, which
            // both SCardListReaders calls then use, and releases it at the end.
            EstablishContext(SCOPE.User);

            // First pass: a size query against the handle that EstablishContext has just stored.
            m_nLastError = _SCardListReaders(m_hContext, IntPtr.Zero, pmszReaders, ref pcchReaders);

            // On failure the context is released here, because the try/finally below, which
            // normally releases it, has not been entered yet.
            if (m_nLastError != 0)
            {
                _SCardReleaseContext(m_hContext);
                throw new SCardException("SCardListReaders error: ", (long)m_nLastError);
            }

            try
            {
                // Allocates two bytes per reported character; a reported size of 20 gives 40
                // bytes. The (Int32) cast assumes the size fits in an int.
                pmszReaders = Marshal.AllocHGlobal((Int32)pcchReaders * 2);
                // Second pass writes the multi-string into the buffer. pcchReaders is passed by
                // ref, and the call sets it to the count actually written.
                m_nLastError = _SCardListReaders(m_hContext, IntPtr.Zero, pmszReaders, ref pcchReaders);

                if (m_nLastError == 0)
                {
                    // The multi-string separates names with a NUL and ends with one extra NUL.
                    // Reading pcchReaders - 2 characters drops the last name's terminator and the
                    // final NUL, so Split yields no empty trailing entries. Example: "A\0B\0\0"
                    // has size 5; reading 3 characters gives "A\0B", which splits into "A" and
                    // "B".
                    string v_strRdr2Process = Marshal.PtrToStringAnsi(pmszReaders, (Int32)pcchReaders - 2);
                    mszReaders = v_strRdr2Process.Split(new char[] { Convert.ToChar(0x00) });
                    // Sorts with the default culture-sensitive string comparison, so the order can
                    // differ from the order WinSCard reported.
                    Array.Sort<string>(mszReaders);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs whether the second call succeeded or not: it frees the buffer and releases
                // the context. m_hContext still holds the released handle afterwards, until the
                // next EstablishContext call overwrites it.
                Marshal.FreeHGlobal(pmszReaders);
                _SCardReleaseContext(m_hContext);
            }

            return mszReaders;
        }
        /// <summary>
        /// Reads DG1 of the eMRTD chip
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG1()
        {
            try
            {
                // Only managed exceptions raised during the call are caught. The native int
                // status, including the library's own error codes, passes through untouched.
                return _readDg1();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG1: " + ex.Message);
                // -1 equals DG_READ_ERROR, so a caught exception and a native read error look the
                // same to the caller; only the log entry differs.
                return -1;
            }
        }
        /// <summary>
        /// Reads DG2 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG2()
        {
            try
            {
                // Same pattern as readDG1: the native status is returned as is, and a managed
                // exception is logged and turned into -1.
                return _readDg2();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG2: " + ex.Message);
                return -1;
            }

        }
        /// <summary>
        /// Reads DG3 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG3()
        {
            try
            {
                return _readDg3();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG3: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG4 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG4()
        {
            try
            {
                return _readDg4();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG4: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG5 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG5()
        {
            try
            {
                return _readDg5();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG5: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG6 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG6()
        {
            try
            {
                return _readDg6();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG6: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG7 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG7()
        {
            try
            {
                return _readDg7();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG7: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG8 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG8()
        {
            try
            {
                return _readDg8();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG8: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG9 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG9()
        {
            try
            {
                return _readDg9();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG9: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG10 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG10()
        {
            try
            {
                return _readDg10();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG10: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG11 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG11()
        {
            try
            {
                return _readDg11();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG11: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG12 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG12()
        {
            try
            {
                return _readDg12();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG12: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG13 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG13()
        {
            try
            {
                return _readDg13();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG13: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG14 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG14()
        {
            try
            {
                return _readDg14();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG14: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG15 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG15()
        {
            try
            {
                return _readDg15();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG15: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG16 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG16()
        {
            try
            {
                return _readDg16();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG16: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG32 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG32()
        {
            try
            {
                // DG32 to DG34 return the same codes. Each log message names its data group, so
                // failures can be told apart in the shared log file.
                return _readDg32();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG32: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG33 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG33()
        {
            try
            {
                return _readDg33();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG33: " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Reads DG34 of the eMRTD document
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <listheader><description>RETURN</description><description>Type</description><description>Description</description></listheader>
        /// <item><term>HASH_VERIFIED</term><description>0x00</description><description>DGi read and hash OK</description></item>
        /// <item><term>HASH_INCORRECT</term><description>0x01</description><description>DGi read but hash ckeck not OK</description></item>
        /// <item><term>HASH_NOT_VERIFIED</term><description>0x02</description><description>DGi not read, hash check not OK</description></item>
        /// <item><term>DG_READ_ERROR</term><description>(-1)</description><description>Error while reading DGi</description></item>
        /// </list>
        /// </returns>
        public int readDG34()
        {
            try
            {
                return _readDg34();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading DG34: " + ex.Message);
                return -1;
            }
        }
        public bool readEF_ATR()
        {
            try
            {
                // Returns the native bool. A caught managed exception is logged and turned into
                // false, which looks the same as a native failure; the other readEF wrappers below
                // work the same way.
                return _readEF_ATR();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading EF.ATR: " + ex.Message);
                return false;
            }
        }
        public bool readEF_DIR()
        {
            try
            {
                return _readEF_DIR();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading EF.DIR: " + ex.Message);
                return false;
            }
        }
        public bool readEF_CardAccess()
        {
            try
            {
                return _readEF_CardAccess();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading EF.CardAccess: " + ex.Message);
                return false;
            }
        }
        public bool readEF_CardSecurity()
        {
            try
            {
                return _readEF_CardSecurity();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading EF.CardSecurity: " + ex.Message);
                return false;
            }
        }
        public bool readEF_COM()
        {
            try
            {
                // The import behind this wrapper reads a one-byte bool, whereas readEF_ATR and
                // most of its neighbours read a four-byte BOOL.
                return _readEF_COM();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading EF.COM: " + ex.Message);
                return false;
            }
        }
        public bool readEF_CVCA()
        {
            try
            {
                return _readEF_CVCA();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading EF.CVCA: " + ex.Message);
                return false;
            }
        }
        public bool readEF_SOd()
        {
            try
            {
                return _readEF_SOd();
            }
            catch (System.Exception ex)
            {
                WriteToLog("Error reading EF.SOD: " + ex.Message);
                return false;
            }
        }
        public string getName()
        {
            UInt32 length = 0;

            // The first call passes a null builder, with length starting at 0, so the native side
            // only reports the size.
            _getName(null, ref length);

            // The reported size becomes the builder capacity in UTF-16 characters; a size of 0
            // gives an empty builder and an empty result. A size above int.MaxValue turns negative
            // in the unchecked (int) cast, and the StringBuilder constructor then throws
            // ArgumentOutOfRangeException.
            StringBuilder data = new StringBuilder((int)length);
            // The second call fills the builder. The marshaller copies back the characters up to
            // the first NUL, so ToString returns only the text before any terminator.
            _getName(data, ref length);

            return data.ToString();
        }
        public string getSurname()
        {
            UInt32 length = 0;

            // The text getters have no try/catch, unlike the read wrappers. Exceptions from the
            // native calls reach the caller and nothing is logged.
            _getSurname(null, ref length);

            StringBuilder data = new StringBuilder((int)length);
            _getSurname(data, ref length);

            return data.ToString();
        }
        public string getDocumentType()
        {
            UInt32 length = 0;

            _getDocumentType(null, ref length);

            StringBuilder data = new StringBuilder((int)length);
            _getDocumentType(data, ref length);

            return data.ToString();
        }
        public string getIssuingState()
        {
            UInt32 length = 0;

            _getIssuingState(null, ref length);

            StringBuilder data = new StringBuilder((int)length);
            _getIssuingState(data, ref length);

            return data.ToString();
        }
        public string getDocNum()
        {
            UInt32 length = 0;

            // No format or check digit is validated here; the text is returned exactly as the
            // native side supplies it.
            _getDocNum(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getDocNum(data, ref length);

            return data.ToString();
        }
        public string getNationality()
        {
            UInt32 length = 0;

            _getNationality(null, ref length);

            StringBuilder data = new StringBuilder((int)length);
            _getNationality(data, ref length);

            return data.ToString();
        }
        public string getBirthDate()
        {
            UInt32 length = 0;

            // The date text is not parsed here; its layout comes from the native side.
            // getFullBirthDate reads birth date text through a separate entry point.
            _getBirthDate(null, ref length);

            StringBuilder data = new StringBuilder((int)length);
            _getBirthDate(data, ref length);

            return data.ToString();
        }
        public string getSex()
        {
            UInt32 length = 0;

            _getSex(null, ref length);

            StringBuilder data = new StringBuilder((int)length);
            _getSex(data, ref length);

            return data.ToString();
        }
        public string getValidityDate()
        {
            UInt32 length = 0;

            _getValidityDate(null, ref length);

            StringBuilder data = new StringBuilder((int)length);
            _getValidityDate(data, ref length);

            return data.ToString();
        }
        public string getPersonalNumber()
        {
            UInt32 length = 0;

            // Same two-call sequence as getName; the text comes from the getPersonalNumber entry
            // point.
            _getPersonalNumber(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getPersonalNumber(data, ref length);

            return data.ToString();
        }
        public string getOptionalData()
        {
            UInt32 length = 0;

            _getOptionalData(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getOptionalData(data, ref length);

            return data.ToString();
        }

        //Data access methodes for IDL 1.0 ICAO datagroups
        //DG11
        public string getFullName()
        {
            UInt32 length = 0;

            _getFullName(null, ref length);

            StringBuilder data = new StringBuilder((int)length);
            _getFullName(data, ref length);

            return data.ToString();
        }
        public string getPersonalNumberDg11()
        {
            UInt32 length = 0;

            // Uses the separate getPersonalNumberDg11 entry point, not the one getPersonalNumber
            // calls; callers choose which of the two values to use.
            _getPersonalNumberDg11(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getPersonalNumberDg11(data, ref length);

            return data.ToString();
        }
        public string getFullBirthDate()
        {
            UInt32 length = 0;

            _getFullBirthDate(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getFullBirthDate(data, ref length);

            return data.ToString();
        }
        public string getBirthPlace()
        {
            UInt32 length = 0;

            _getBirthPlace(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getBirthPlace(data, ref length);

            return data.ToString();
        }
        public string getResidence()
        {
            UInt32 length = 0;

            _getResidence(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getResidence(data, ref length);

            return data.ToString();
        }
        public string getPhoneNumber()
        {
            UInt32 length = 0;

            _getPhoneNumber(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getPhoneNumber(data, ref length);

            return data.ToString();
        }
        public string getProfession()
        {
            UInt32 length = 0;

            _getProfession(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getProfession(data, ref length);

            return data.ToString();
        }
        public string getTitle()
        {
            // Declared as uint where the other getters write UInt32; the two are the same type.
            uint length = 0;

            _getTitle(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getTitle(data, ref length);

            return data.ToString();
        }
        public string getPersonalSummary()
        {
            UInt32 length = 0;

            _getPersonalSummary(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getPersonalSummary(data, ref length);

            return data.ToString();
        }
        public string getOtherValidTdNumbers()
        {
            UInt32 length = 0;

            _getOtherValidTdNumbers(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getOtherValidTdNumbers(data, ref length);

            return data.ToString();
        }
        public string getCustodyInfo()
        {
            UInt32 length = 0;

            _getCustodyInfo(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getCustodyInfo(data, ref length);

            return data.ToString();
        }
        public byte[] getProofOfCitizenshipData()
        {
            UInt32 length = 0;

            // A reported size of 0 gives an empty array, never null, so callers check Length to
            // see whether any bytes came back.
            _getProofOfCitizenshipData(null, ref length);

            // new byte[length] accepts the uint size directly, so no int cast is needed, unlike
            // the StringBuilder capacity in the text getters.
            byte[] data = new byte[length];
            _getProofOfCitizenshipData(data, ref length);

            return data;
        }
        public string getDeliveryDate()
        {
            UInt32 length = 0;

            _getDeliveryDate(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getDeliveryDate(data, ref length);

            return data.ToString();
        }
        public string getIssuingAuthority()
        {
            UInt32 length = 0;

            _getIssuingAuthority(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getIssuingAuthority(data, ref length);

            return data.ToString();
        }
        public string getEndorsementsAndObservations()
        {
            UInt32 length = 0;

            _getEndorsementsAndObservations(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getEndorsementsAndObservations(data, ref length);

            return data.ToString();
        }
        public string getTaxExitRequirements()
        {
            UInt32 length = 0;

            _getTaxExitRequirements(null, ref length);

            StringBuilder data = new StringBuilder((int)length);
            _getTaxExitRequirements(data, ref length);

            return data.ToString();
        }
        public byte[] getDocFrontImageData()
        {
            UInt32 length = 0;

            // The front image comes back as raw bytes without a format check; getDocRearImageData
            // below works the same way.
            _getDocFrontImageData(null, ref length);

            byte[] data = new byte[length];
            _getDocFrontImageData(data, ref length);

            return data;
        }
        public byte[] getDocRearImageData()
        {
            UInt32 length = 0;

            _getDocRearImageData(null, ref length);

            byte[] data = new byte[length];
            _getDocRearImageData(data, ref length);

            return data;
        }
        public string getDocPersoDateAndTime()
        {
            UInt32 length = 0;

            _getDocPersoDateAndTime(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getDocPersoDateAndTime(data, ref length);

            return data.ToString();
        }
        public string getSerNumOfPersoSystem()
        {
            UInt32 length = 0;

            _getSerNumOfPersoSystem(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getSerNumOfPersoSystem(data, ref length);

            return data.ToString();
        }
        public string getOptionalDetails()
        {
            UInt32 length = 0;

            _getOptionalDetails(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getOptionalDetails(data, ref length);

            return data.ToString();
        }
        public string getFamilyName()
        {
            UInt32 length = 0;

            _getFamilyName(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getFamilyName(data, ref length);

            return data.ToString();
        }
        public string getMRZString()
        {
            UInt32 length = 0;

            // The text is returned as the native side supplies it; nothing here splits it into
            // lines or checks its length.
            _getMRZString(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getMRZString(data, ref length);

            return data.ToString();
        }

        //Other access methodes
        public string getGivenNames()
        {
            UInt32 length = 0;

            _getGivenNames(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getGivenNames(data, ref length);

            return data.ToString();
        }
        public string getIssuingDate()
        {
            UInt32 length = 0;

            _getIssuingDate(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getIssuingDate(data, ref length);

            return data.ToString();
        }
        public string getExpiryDate()
        {
            UInt32 length = 0;

            _getExpiryDate(null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getExpiryDate(data, ref length);

            return data.ToString();
        }
        public string getIssuingCountry()
        {
            UInt32 length = 0;
            // Same two-call sizing as the other text getters, written without blank lines.
            _getIssuingCountry(null, ref length);
            StringBuilder data = new StringBuilder((int)length);
            _getIssuingCountry(data, ref length);
            return data.ToString();
        }
        public string getLicenceNumber()
        {
            UInt32 length = 0;
            _getLicenceNumber(null, ref length);
            StringBuilder data = new StringBuilder((int)length);
            _getLicenceNumber(data, ref length);
            return data.ToString();
        }
        public byte[] getPhoto()
        {
            UInt32 length = 0;
            // The photo bytes are sized by the first call and returned without decoding.
            _getPhoto(null, ref length);
            byte[] data = new byte[length];
            _getPhoto(data, ref length);
            return data;
        }
        /// <summary>
        /// Turns the category buffer into VehicleCategory objects. The buffer is a run of fields,
        /// each ended by a 0x3B byte (';'); six fields make one category: name, valid-from date,
        /// valid-to date, code, sign and value. Name and sign are decoded as text, and the other
        /// fields become upper-case hex.
        /// </summary>
        public VehicleCategory[] getCategories()
        {
            UInt32 length = 0;

            _getCategories(null, ref length);

            byte[] data = new byte[length];

            _getCategories(data, ref length);

            // Counts every 0x3B byte in the buffer as a field separator.
            int total_number_of_category_fields = Array.FindAll(data, byteEqualTo0x3B).Length;

            // Integer division: 12 separators give 2 categories, and 13 also give 2, so a trailing
            // partial category is dropped. An empty buffer gives 0 and an empty array.
            int number_of_categories = total_number_of_category_fields / 6;

            // decal is a running offset that the field loops advance. It is not reset between
            // categories.
            int decal = 0;

            VehicleCategory[] cat_list = new VehicleCategory[number_of_categories];

            for (int i = 0; i < number_of_categories; i++)
            {
                cat_list[i] = new VehicleCategory();

                /* CATEGORY FIELD */
                string category = "";
                // All field strings start empty for each category, so a field with no bytes before
                // its separator stays empty.
                string validFrom = "";
                string validTo = "";
                string code = "";
                string sign = "";
                string value = "";

                // Every index is i + decal because decal is not advanced past the separator of the
                // value field. Adding i covers those skipped separators: category 1 starts one
                // byte after the value separator of category 0, category 2 one byte after that of
                // category 1, and so on.
                for (; data[i + decal] != 0x3B; decal++)
                {
                    byte[] buf = { data[i + decal] };
                    // Each byte is decoded on its own as UTF-8. ASCII comes through as written,
                    // but a byte of 0x80 or above becomes a replacement character.
                    category += System.Text.Encoding.UTF8.GetString(buf);
                }

                cat_list[i].Category = category;

                // Steps over the separator that ended this field; a step like this follows every
                // field except the value field.
                decal++;

                /* VALIDITY FROM FIELD */
                for (; data[i + decal] != 0x3B; decal++)
                {
                    // Each byte becomes two upper-case hex digits, so dates stored as packed
                    // digits read as text: bytes 0x20 0x24 0x01 0x15 give "20240115".
                    validFrom += data[i + decal].ToString("X2");
                }

                // Asks the native side for the applet type again, once for each date field.
                if (getAppletType() == (int)APPLET_TYPES.IDL_EU)
                {
                    // IDL_EU dates are day, month, year: "15012024" becomes 2024/01/15 through
                    // Substring(4,4), (2,2) and (0,2). Hex strings of 7 characters or fewer are
                    // kept as read; a 3-byte date "150124" stays unformatted.
                    cat_list[i].ValidFrom = validFrom.Length > 7 ? validFrom.Substring(4, 4) + "/" + validFrom.Substring(2, 2) + "/" + validFrom.Substring(0, 2) : validFrom;
                }
                else
                {
                    // Other applets are year first: "20240115" becomes 2024/01/15. Hex strings
                    // always have an even length, so the > 7 test passes from 4 bytes up, and any
                    // bytes after the fourth are left out by the substrings.
                    cat_list[i].ValidFrom = validFrom.Length > 7 ? validFrom.Substring(0, 4) + "/" + validFrom.Substring(4, 2) + "/" + validFrom.Substring(6, 2) : validFrom;
                }

                decal++;

                /* VALIDITY TO FIELD */
                for (; data[i + decal] != 0x3B; decal++)
                {
                    validTo += data[i + decal].ToString("X2");
                }

                if (getAppletType() == (int)APPLET_TYPES.IDL_EU)
                {
                    // The valid-to date uses the same two layouts and the same length threshold as
                    // the valid-from date.
                    cat_list[i].ValidTo = validTo.Length > 7 ? validTo.Substring(4, 4) + "/" + validTo.Substring(2, 2) + "/" + validTo.Substring(0, 2) : validTo;
                }
                else
                {
                    cat_list[i].ValidTo = validTo.Length > 7 ? validTo.Substring(0, 4) + "/" + validTo.Substring(4, 2) + "/" + validTo.Substring(6, 2) : validTo;
                }

                decal++;

                /* CODE FIELD */
                for (; data[i + decal] != 0x3B; decal++)
                {
                    // Code bytes are kept as hex, not as text; 0x41 becomes "41" rather than "A".
                    code += data[i + decal].ToString("X2");
                }

                cat_list[i].Code = code;

                decal++;

                /* SIGN FIELD */
                for (; data[i + decal] != 0x3B; decal++)
                {
                    byte[] buf = { data[i + decal] };
                    // The sign is decoded one byte at a time, like the category name.
                    sign += System.Text.Encoding.UTF8.GetString(buf);
                }

                cat_list[i].Sign = sign;

                decal++;

                /* VALUE FIELD */
                for (; data[i + decal] != 0x3B; decal++)
                {
                    // Value bytes become hex, like the code.
                    value += (data[i + decal].ToString("X2"));
                }

                cat_list[i].Value = value;
            }

            // The array length comes from the separator count; every slot is filled by the loop
            // above.
            return cat_list;

        }
        public byte[] getSignature()
        {
            UInt32 length = 0;

            // Signature bytes are sized by the first call and returned raw.
            _getSignature(null, ref length);

            byte[] data = new byte[length];

            _getSignature(data, ref length);

            return data;
        }
        private static bool byteEqualTo0x3B(byte b)
        {
            // Predicate used by Array.FindAll in getCategories; 0x3B is the field separator.
            return b.Equals((byte)0x3B);
        }

        public byte[] getDG1()
        {
            UInt32 length = 0;
            // Raw DG1 bytes; a reported size of 0 returns an empty array. The other getDG methods
            // follow the same steps.
            _getDG1(null, ref length);
            byte[] data = new byte[length];
            _getDG1(data, ref length);
            return data;
        }
        public byte[] getDG2()
        {
            UInt32 length = 0;
            _getDG2(null, ref length);
            byte[] data = new byte[length];
            _getDG2(data, ref length);
            return data;
        }
        public byte[] getDG3()
        {
            UInt32 length = 0;
            _getDG3(null, ref length);
            byte[] data = new byte[length];
            _getDG3(data, ref length);
            return data;
        }
        public byte[] getDG4()
        {
            UInt32 length = 0;
            _getDG4(null, ref length);
            byte[] data = new byte[length];
            _getDG4(data, ref length);
            return data;
        }
        public byte[] getDG5()
        {
            UInt32 length = 0;
            _getDG5(null, ref length);
            byte[] data = new byte[length];
            _getDG5(data, ref length);
            return data;
        }
        public byte[] getDG6()
        {
            UInt32 length = 0;
            _getDG6(null, ref length);
            byte[] data = new byte[length];
            _getDG6(data, ref length);
            return data;
        }
        public byte[] getDG7()
        {
            UInt32 length = 0;
            _getDG7(null, ref length);
            byte[] data = new byte[length];
            _getDG7(data, ref length);
            return data;
        }
        public byte[] getDG8()
        {
            UInt32 length = 0;
            _getDG8(null, ref length);
            byte[] data = new byte[length];
            _getDG8(data, ref length);
            return data;
        }
        public byte[] getDG9()
        {
            UInt32 length = 0;
            _getDG9(null, ref length);
            byte[] data = new byte[length];
            _getDG9(data, ref length);
            return data;
        }
        public byte[] getDG10()
        {
            UInt32 length = 0;
            _getDG10(null, ref length);
            byte[] data = new byte[length];
            _getDG10(data, ref length);
            return data;
        }
        public byte[] getDG11()
        {
            UInt32 length = 0;
            _getDG11(null, ref length);
            byte[] data = new byte[length];
            _getDG11(data, ref length);
            return data;
        }
        public byte[] getDG12()
        {
            UInt32 length = 0;
            _getDG12(null, ref length);
            byte[] data = new byte[length];
            _getDG12(data, ref length);
            return data;
        }
        public byte[] getDG13()
        {
            UInt32 length = 0;
            _getDG13(null, ref length);
            byte[] data = new byte[length];
            _getDG13(data, ref length);
            return data;
        }
        public byte[] getDG14()
        {
            UInt32 length = 0;
            _getDG14(null, ref length);
            byte[] data = new byte[length];
            _getDG14(data, ref length);
            return data;
        }
        public byte[] getDG15()
        {
            UInt32 length = 0;
            _getDG15(null, ref length);
            byte[] data = new byte[length];
            _getDG15(data, ref length);
            return data;
        }
        public byte[] getDG16()
        {
            UInt32 length = 0;
            _getDG16(null, ref length);
            byte[] data = new byte[length];
            _getDG16(data, ref length);
            return data;
        }
        public byte[] getDG32()
        {
            UInt32 length = 0;
            _getDG32(null, ref length);
            byte[] data = new byte[length];
            _getDG32(data, ref length);
            return data;
        }
        public byte[] getDG33()
        {
            UInt32 length = 0;
            _getDG33(null, ref length);
            byte[] data = new byte[length];
            _getDG33(data, ref length);
            return data;
        }
        public byte[] getDG34()
        {
            UInt32 length = 0;
            _getDG34(null, ref length);
            byte[] data = new byte[length];
            _getDG34(data, ref length);
            return data;
        }

        public void setDG1(byte[] DG1)
        {
            // Passes the array as is. Nothing is checked here, so a null array reaches the native
            // side as a null pointer.
            _setDG1(DG1);
        }
        public void setDG2(byte[] DG2)
        {
            // The length comes from the array, so a null DG2 throws NullReferenceException before
            // the native call.
            _setDG2(DG2, (UInt32)DG2.Length);
        }
        public int passiveAuthentication()
        {
            // Returns a PA_RETURN_CODES value as an int. There is no exception handling here or in
            // the other two overloads.
            return _passiveAuthentication();
        }

        public int passiveAuthentication(string cscaFileName, string dscaFileName)
        {
            // Both file names are passed as ANSI strings; this wrapper does not check that the
            // files exist.
            return _passiveAuthentication(cscaFileName, dscaFileName);
        }
        public int passiveAuthentication(string cscaFileName)
        {
            // Takes only the cscaFileName and binds the passiveAuthenticationWithCSCA entry point.
            return _passiveAuthentication(cscaFileName);
        }
        public Boolean activeAuthentication()
        {
            // Returns the native active authentication result as a one-byte bool; exceptions
            // propagate.
            return _activeAuthentication();
        }
        public Boolean chipAuthentication()
        {
            return _chipAuthentication();
        }
        /// <summary>
        /// Performs the Terminal Authentication for a defined sector in IDL v1.0
        /// Note : This function should be called after having applied the accessControl with the PIN
        /// </summary>
        /// <param name="dvFileName"></param>
        /// <param name="isFileName"></param>
        /// <param name="ispkFileName"></param>
        ///  <returns> True in case of success, False else </returns>
        public Boolean terminalAuthentication(string dvFileName, string isFileName, string ispkFileName)
        {
            // The three file names are passed unchanged. This wrapper does not enforce that access
            // control runs first.
            return _terminalAuthentication(dvFileName, isFileName, ispkFileName);
        }
        public bool setDvCertificate(byte[] DV_Certificate)
        {
            // A null certificate throws NullReferenceException at .Length before any native call;
            // setTerminalCertificate behaves the same way.
            return _setDvCertificate(DV_Certificate, (UInt32)DV_Certificate.Length);
        }
        public bool setTerminalCertificate(byte[] Terminal_Certificate)
        {
            return _setTerminalCertificate(Terminal_Certificate, (UInt32)Terminal_Certificate.Length);
        }
        public bool verifyCertificateChain()
        {
            // Takes no arguments; it works only on state held by the native library.
            return _verifyCertificateChain();
        }
        public byte[] getEFAtr()
        {
            UInt32 length = 0;

            // EF.ATR bytes use the same two-call sizing; the other EF getters below repeat it.
            _getEFAtr(null, ref length);

            byte[] data = new byte[length];
            _getEFAtr(data, ref length);

            return data;
        }
        public byte[] getEFDir()
        {
            UInt32 length = 0;

            _getEFDir(null, ref length);

            byte[] data = new byte[length];
            _getEFDir(data, ref length);

            return data;
        }
        public byte[] getEFCardAccess()
        {
            UInt32 length = 0;

            _getEFCardAccess(null, ref length);

            byte[] data = new byte[length];
            _getEFCardAccess(data, ref length);

            return data;
        }
        public byte[] getEFCardSecurity()
        {
            UInt32 length = 0;

            _getEFCardSecurity(null, ref length);

            byte[] data = new byte[length];
            _getEFCardSecurity(data, ref length);


            return data;
        }

        /// <summary>
        ///  Get the current message that has to be signed by the terminal for performing the external Terminal Authentication
        ///  see externalTerminalSignature method
        /// </summary>
        /// <returns>Current message, null in case of failure </returns>
        public byte[] getTerminalDataToBeSigned()
        {
            UInt32 length = 0;

            // Both native calls return a bool, and this method discards both. The result is always
            // an array, empty when the first call reports size 0, and never null from this code.
            _getTerminalDataToBeSigned(null, ref length);

            byte[] data = new byte[length];
            _getTerminalDataToBeSigned(data, ref length);

            return data;
        }
        /// <summary>
        /// Performs the external Terminal Authentication
        /// getTerminalDataTobeSigned should be called before this function to get the message, sign it using SHA256 and ECDSA
        /// with the IS private key, and provide the signature in this method
        /// </summary>
        /// <param name="signatureData"> The ECDSA output raw signature </param>
        /// <returns> True/False: success/failure </returns>
        public bool externalTerminalAuthentication(byte[] signatureData)
        {
            // The signature length comes from the array; a null argument throws before the native
            // call.
            return _externalTerminalAuthentication(signatureData, (UInt32)signatureData.Length);
        }
        public byte[] test_getsigned_data(byte[] plainData, string ispkFileName)
        {
            UInt32 length = 0;

            // The plain data and key file are sent on both calls; the first call only reports the
            // output size.
            _test_getsigned_data(plainData, (UInt32)plainData.Length, ispkFileName, null, ref length);
            byte[] data = new byte[length];
            _test_getsigned_data(plainData, (UInt32)plainData.Length, ispkFileName, data, ref length);
            return data;
        }
        public byte[] getEFCom()
        {
            UInt32 length = 0;

            _getEFCom(null, ref length);

            byte[] data = new byte[length];
            _getEFCom(data, ref length);

            return data;
        }
        public byte[] getEFCVCA()
        {
            UInt32 length = 0;
            _getEFCVCA(null, ref length);
            byte[] data = new byte[length];
            _getEFCVCA(data, ref length);
            return data;
        }
        public byte[] getEFSOd()
        {
            UInt32 length = 0;

            _getEFSOd(null, ref length);

            byte[] data = new byte[length];
            _getEFSOd(data, ref length);

            return data;
        }
        // Get emrtd doc signer certificate from EF.SOD file
        public byte[] getEFSodDocSignerCert()
        {
            UInt32 length = 0;

            // Certificate bytes are returned exactly as received; nothing here parses the
            // certificate.
            _getEFSodDocSignerCertf(null, ref length);

            byte[] data = new byte[length];
            _getEFSodDocSignerCertf(data, ref length);

            return data;
        }
        // Get emrtd doc signer certificate issuer name from EF.SOD file
        public byte[] getEFSodDocSignerCertIssuerName()
        {
            UInt32 length = 0;

            _getEFSodDocSignerCertfIssuerName(null, ref length);

            byte[] data = new byte[length];
            _getEFSodDocSignerCertfIssuerName(data, ref length);

            return data;
        }
        // Get emrtd doc signer certificate issuer unique id from EF.SOD file
        public byte[] getEFSodDocSignerCertIssuerUniqueId()
        {
            UInt32 length = 0;

            _getEFSodDocSignerCertfIssuerUniqueId(null, ref length);

            byte[] data = new byte[length];
            _getEFSodDocSignerCertfIssuerUniqueId(data, ref length);

            return data;
        }
        // Get emrtd doc signer certificate serial number from EF.SOD file
        public byte[] getEFSodDocSignerCertSerialNumber()
        {
            UInt32 length = 0;

            _getEFSodDocSignerCertfSerialNumber(null, ref length);

            byte[] data = new byte[length];
            _getEFSodDocSignerCertfSerialNumber(data, ref length);

            return data;
        }
        public void setApduFormat(uint type)
        {
            // The uint goes through unchanged; cast an APDU_TYPES member to produce it.
            _setApduFormat(type);
        }
        /// <summary>
        /// Collects finger templates in three stages: the count, the template pointers, then header
        /// and data bytes for each pointer, each of these with its own two-call sizing.
        /// </summary>
        public BiometricTemplate[] getFingersBiometricsTemplates() {
            BiometricTemplate[] templates;

            UInt32 nb_templates = 0;

            // The first call, with a null array, asks only for the count.
            _getFingersBiometricsTemplates(null, ref nb_templates);

            IntPtr[] bioTemplates = new IntPtr[nb_templates];
            templates = new BiometricTemplate[nb_templates];

            // The second call fills the pointer array. It may also update nb_templates, and the
            // loop below uses the updated value.
            _getFingersBiometricsTemplates(bioTemplates, ref nb_templates);

            // i counts down while index counts up, so the loop runs nb_templates times: with 3, i
            // goes 3, 2, 1 as index goes 0, 1, 2, and the test 0 > 0 ends it.
            for (int i = (int)nb_templates, index = 0; i-- > 0; index++)
            {
                UInt32 headerLength = 0;
                // Header size query; the same pointer then fills a header array of that size.
                _getBiometricTemplateHeader(bioTemplates[index], null, ref headerLength);
                byte[] header = new byte[headerLength];
                _getBiometricTemplateHeader(bioTemplates[index], header, ref headerLength);

                UInt32 dataLength = 0;
                _getBiometricTemplateData(bioTemplates[index], null, ref dataLength);
                byte[] data = new byte[dataLength];
                _getBiometricTemplateData(bioTemplates[index], data, ref dataLength);

                // Each template keeps its own managed copies of the header and data bytes.
                templates[index] = new BiometricTemplate(header, data);
            }

            return templates;
        }
        /// <summary>
        /// Same steps as getFingersBiometricsTemplates, using the iris template query.
        /// </summary>
        public BiometricTemplate[] getIrisBiometricsTemplates() {
            BiometricTemplate[] templates;

            UInt32 nb_templates = 0;

            _getIrisBiometricsTemplates(null, ref nb_templates);

            IntPtr[] bioTemplates = new IntPtr[nb_templates];
            templates = new BiometricTemplate[nb_templates];

            _getIrisBiometricsTemplates(bioTemplates, ref nb_templates);

            for (int i = (int)nb_templates, index = 0; i-- > 0; index++)
            {
                UInt32 headerLength = 0;
                _getBiometricTemplateHeader(bioTemplates[index], null, ref headerLength);
                byte[] header = new byte[headerLength];
                _getBiometricTemplateHeader(bioTemplates[index], header, ref headerLength);

                UInt32 dataLength = 0;
                _getBiometricTemplateData(bioTemplates[index], null, ref dataLength);
                byte[] data = new byte[dataLength];
                _getBiometricTemplateData(bioTemplates[index], data, ref dataLength);

                templates[index] = new BiometricTemplate(header, data);
            }

            return templates;
        }
        /// <summary>
        /// Same steps again, using the facial template query.
        /// </summary>
        public BiometricTemplate[] getFacialTemplates() {
            BiometricTemplate[] templates;

            UInt32 nb_templates = 0;

            _getFacialTemplates(null, ref nb_templates);

            IntPtr[] bioTemplates = new IntPtr[nb_templates];
            templates = new BiometricTemplate[nb_templates];

            _getFacialTemplates(bioTemplates, ref nb_templates);

            for (int i = (int)nb_templates, index = 0; i-- > 0; index++)
            {
                UInt32 headerLength = 0;
                _getBiometricTemplateHeader(bioTemplates[index], null, ref headerLength);
                byte[] header = new byte[headerLength];
                _getBiometricTemplateHeader(bioTemplates[index], header, ref headerLength);

                UInt32 dataLength = 0;
                _getBiometricTemplateData(bioTemplates[index], null, ref dataLength);
                byte[] data = new byte[dataLength];
                _getBiometricTemplateData(bioTemplates[index], data, ref dataLength);

                templates[index] = new BiometricTemplate(header, data);
            }

            return templates;
        }
        public static Boolean calculateChecksum(string data)
        {
            // Static, so it runs without an instance and without the constructor's init call.
            return _calculateChecksum(data);
        }
        public string getCountryName(string code)
        {
            uint length = 0;

            // Converts the code to ASCII bytes by way of UTF-16, and any non-ASCII character
            // becomes '?'. "FRA" gives the bytes 0x46 0x52 0x41 with no terminating zero added. A
            // null code throws ArgumentNullException from GetBytes.
            byte[] tempdata = Encoding.Convert(Encoding.Unicode, Encoding.ASCII, Encoding.Unicode.GetBytes(code));

            // Size query; the same code bytes are sent again with the filled call.
            _getCountryName(tempdata, null, ref length);

            StringBuilder data = new StringBuilder((int)length);

            _getCountryName(tempdata, data, ref length);

            return data.ToString();
        }

        public byte[] getSelectAntenna()
        {
            UInt32 length = 0;

            // Null-then-buffer form: the size first, then the filled array.
            _getSelectAntenna(null, ref length);

            byte[] data = new byte[length];
            _getSelectAntenna(data, ref length);

            return data;
        }
        public byte[] getSelectAntenna(byte[] data, uint length)
        {

            // The caller supplies both the buffer and its size. length is a local copy, so any
            // size the native side writes back is lost, and the same array is returned.
            _getSelectAntenna(data, ref length);

            return data;
        }
        public void logDisable()
        {
            // The log switches only forward to the native library; they do not affect WriteToLog.
            _logDisable();
        }
        public void logEnable()
        {
            _logEnable();
        }
        public void logInit()
        {
            _logInit();
        }
        public void logEnd()
        {
            _logEnd();
        }
        /// <summary>
        /// Stores an emrtd test PDO made of a class and a subclass
        /// </summary>
        /// <param name="cls"></param>
        /// <param name="subCls"></param>
        public static void storeEmrtdTestPdo(byte cls, byte subCls)
        {
            // Builds the two-byte PDO, class first and subclass second:
            // CLASS_OPTICAL_READING_FAILURE with SUBCLASS_WRONG_CHECK_DIGIT_DOB gives {0x01,
            // 0x02}.
            byte[] pdoArray = { cls, subCls };
            // This wrapper always passes a length of 2.
            _storeEmrtdTestPdo(pdoArray, (UInt32)pdoArray.Length);
        }
        /// <summary>
        /// Retrieves the current emrtd test PDO as a hexadecimal string
        /// </summary>
        /// <returns></returns>
        public static string getEmrtdTestPdo()
        {
            UInt32 length = 0;
            // Static, and sized by a first call like the instance getters.
            _getEmrtdTestPdo(null, ref length);
            byte[] data = new byte[length];
            _getEmrtdTestPdo(data, ref length);

            StringBuilder ans = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // Each byte becomes two lower-case hex digits, so {0x01, 0x02} gives "0102" and an
                // empty PDO gives an empty string.
                ans.Append(data[i].ToString("x2"));
            }
            return ans.ToString();
        }

        #endregion

        /// <summary>
        /// Appends one timestamped line per call to a text file in a fixed subfolder of the user's
        /// personal (Documents) folder, creating the folder on first use.
        /// </summary>
        void WriteToLog(string msg)
        {
            String folder_path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "GARSAVO");
            // CreateDirectory also succeeds when the folder already exists, so two writers
            // creating it at once do not fail here.
            if (!Directory.Exists(folder_path))
                Directory.CreateDirectory(folder_path);
            // The file is opened in append mode on every call. The path uses a Windows backslash.
            // If opening or writing throws, the exception reaches the caller, including from the
            // catch blocks that log, and then replaces their false or -1 result.
            StreamWriter LogFile = new StreamWriter(folder_path + @"\logsSeldeLor.txt", true);
            // DateTime.Now.ToString() uses the current culture, so the timestamp format follows
            // the machine settings; a tab separates it from the message.
            String strLog = System.DateTime.Now.ToString() + "\t" + msg;
            LogFile.WriteLine(strLog);
            LogFile.Flush();
            LogFile.Close();
        }
    }
}
