/*
 * Wraps the native RDNID card-reader library in static methods that share one set of static state:
 * the latest result in ErrorCode, the reader handle mCard, and the selection and connection flags.
 * Callers first open the library, then list readers filtered by the GL_SCR white list, select a
 * reader to get mCard, and connect before reading the number, text, photo or signed text, each of
 * which passes mCard to the native call. Strings cross the native boundary as code page 874 bytes:
 * String2Byte encodes names and paths, while ByteToString and ByteToString_NIDText decode
 * zero-terminated replies from fixed-size buffers. Most methods overwrite ErrorCode, so it
 * reflects only the latest call.
 */
using System;
using RDNIDWRAPPER;

namespace RDNIDLib
{
    internal class RDDll
    {

        /// <summary>
        /// Result of the most recent wrapped call; the reader-listing methods store the count of
        /// white-listed readers here, and selectReader stores the handle value cast to int.
        /// </summary>
        public static int ErrorCode;
        /// <summary>
        /// Handle from selectReaderRD, passed to every card call; it keeps its last value after
        /// deselectReader, and after a failed selection it holds the failure value.
        /// </summary>
        public static IntPtr mCard;
        /// <summary>
        /// Compared in selectReader to skip re-selecting the same reader; deselectReader sets it to
        /// "".
        /// </summary>
        public static string readername_Selected { get; set; }
        public static bool Reader_Selected { get; set; }
        public static bool connect_card { get; set; }

        #region Method

        /// <summary>
        /// Counts bytes up to the first 0, decodes the whole buffer, then cuts the string at that
        /// count, which lines up because code page 874 maps each byte to one character. The buffer
        /// must contain a 0 byte for the scan to stop.
        /// </summary>
        private static string ByteToString(byte[] b)
        {
            System.Text.Encoding encode = System.Text.Encoding.GetEncoding(874);
            int length = 0;
            while (b[length] != 0)
            {
                length++;
            }
            string s = encode.GetString(b);
            s = s.Substring(0, length);
            return s;
        }

        /// <summary>
        /// Converts the UTF-16 bytes of the string to code page 874; null passes through as null.
        /// </summary>
        private static byte[] String2Byte(string s)
        {
            if (s == null)
            {
                return null;
            }
            System.Text.Encoding thai = System.Text.Encoding.GetEncoding(874);
            System.Text.Encoding unicode = System.Text.Encoding.Unicode; // Unicode
            byte[] unicodeBytes = unicode.GetBytes(s);
            byte[] thaiBytes = System.Text.Encoding.Convert(unicode, thai, unicodeBytes);
            return thaiBytes;
        }

        /// <summary>
        /// Decodes like ByteToString but collapses runs of spaces (byte 32) while copying: the
        /// first space of a run is kept and later ones are dropped, and when a run reaches its
        /// third space the kept space is removed again. Example: "A  B" (two spaces) gives "A B",
        /// while "A   B" (three spaces) gives A at index 0, a space at index 1, then index drops
        /// back to 1 and B overwrites it, giving "AB".
        /// </summary>
        private static string ByteToString_NIDText(byte[] b)
        {
            System.Text.Encoding encode = System.Text.Encoding.GetEncoding(874);
            int length = 0;
            int index = 0;
            int count_space = 0;
            // Same length as the input, so index can never run past it; bytes after index stay 0
            // and are cut off by the Substring below.
            byte[] myBytes = new byte[b.Length];
            for (length = 0; b[length] != 0; length++)
            {
                bool is_add_b = true;
                if (b[length] == 32)
                {
                    if (count_space > 0) is_add_b = false;
                    count_space++;
                }
                else
                {
                    count_space = 0;
                    is_add_b = true;
                }
                if (is_add_b)
                {
                    myBytes[index] = b[length];
                    index++;
                }
                else if (!is_add_b && count_space == 3)
                {
                    if (index != 0)
                    {
                        index--;
                    }
                }
            }
            string s = encode.GetString(myBytes);
            s = s.Substring(0, index);
            return s;
        }
        #endregion
        public RDDll()
        {

        }
        /// <summary>
        /// Closes the native library when an instance is collected; every member is static, so this
        /// runs only for instances some caller creates.
        /// </summary>
        ~RDDll()
        {
            RDNID.closeNIDLibRD();
        }
        /// <summary>
        /// เรียกใช้ ล็อบและ license
        /// </summary>
        /// <param name="LICfile">LICfile = ชื่อไฟร์ Libary</param>
        public static int OpenNIDLib(string LICfile)
        {
            byte[] bLICfile = String2Byte(LICfile);
            int intError = RDNID.openNIDLibRD(bLICfile);
            System.Console.WriteLine("***********openNIDLibRD : " + intError);
            // The result of openNIDLibRD is only logged; it is overwritten here and again by
            // attachLibZD when GL_SCR.ZDDll_Exists is set, so the method returns the code of the
            // last native call.
            intError = RDNID.getNIDLibHandleDD(ref mNIDLibHandle);
            if (RENBEVO.GL_SCR.ZDDll_Exists)
            {
                intError = RDNID.attachLibZD(mNIDLibHandle);
            }
            ErrorCode = intError;
            return intError;
        }
        /// <summary>
        /// ปิดล็อบข้อมูล RDNID Lib 
        /// </summary>
        public static int CloseNIDLib()
        {
            int x = RDNID.closeNIDLibRD();
            System.Console.WriteLine("***********closeNIDLibRD : " + x);
            ErrorCode = x;
            return x;
        }
        /// <summary>
        /// ดึงรายการ readername ออกมา
        /// </summary>
        public static string[] getReaderListRD()
        {
            // A result of zero or less is stored in ErrorCode and null is returned; the names come
            // back ';'-separated.
            byte[] b = new byte[2048];
            int bsize = b.Length;
            int white_line = 0;
            int atext = RDNID.getReaderListRD(b, bsize);
            if (atext <= 0)
            {
                ErrorCode = atext;
                return null;
            }
            string readerlist = ByteToString(b);
            string[] split = readerlist.Split(new Char[] { ';' });
            string[] split2 = new string[split.Length];
            // An exception inside the loop is swallowed, and the readers matched before it are
            // still returned.
            try
            {
                for (int i = 0; i < split.Length; i++)
                {
                    // A name that matches several white-list entries is added once, at its first
                    // match.
                    foreach (string item in RENBEVO.GL_SCR.WhiteList)
                    {
                        // Only the reader name is lowercased, so white-list entries match only if
                        // they are themselves lowercase.
                        if (split[i].ToLower().Contains(item))
                        {
                            split2[white_line] = split[i];
                            white_line++;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            // Trims the oversized array to the matched count, which also becomes ErrorCode.
            string[] s = new string[white_line];
            Array.Copy(split2, s, white_line);
            ErrorCode = white_line;
            return s;
        }


        /// <summary>
        /// ดึงรายการ readername ออกมา มีการMap ข้อมูลให้สวยงามขึ้น
        /// </summary>
        public static string[][] getReaderListMAPRD()
        {
            // Each listing clears Reader_Selected, which makes GetReaderInfo look up the interface
            // type again.
            Reader_Selected = false;
            byte[] b = new byte[2048];
            int bsize = b.Length;
            int white_line = 0;
            int atext = RDNID.getReaderListRD(b, bsize);
            if (atext <= 0)
            {
                // On failure the three per-reader GL_SCR arrays are nulled so later code sees no
                // readers.
                RENBEVO.GL_SCR.LaststatusCard = null;
                RENBEVO.GL_SCR.LastReaderNameCard = null;
                RENBEVO.GL_SCR.ReaderName_selectedII = null;
                ErrorCode = atext;
                return null;
            }
            string readerlist = ByteToString(b);
            string[] split = readerlist.Split(new Char[] { ';' });
            // Three parallel rows indexed alike: row 0 the raw name, row 1 the display label from
            // MapReadName, row 2 the model from MapReadName_INFO.
            string[][] split2 = new string[3][];
            split2[0] = new string[split.Length];
            split2[1] = new string[split.Length];
            split2[2] = new string[split.Length];
            // These arrays are sized by the native return value while the loop below runs over the
            // split names, so it relies on the split giving no more names than atext.
            RENBEVO.GL_SCR.LaststatusCard = new int[atext];
            RENBEVO.GL_SCR.LastReaderNameCard = new string[atext];
            RENBEVO.GL_SCR.ReaderName_selectedII = new string[atext];

            for (int i = 0; i < split.Length; i++)
            {
                // Every slot starts as 0 or "", which lets Mem_ReaderSelect find a free slot by
                // searching for "".
                RENBEVO.GL_SCR.LaststatusCard[i] = 0;
                RENBEVO.GL_SCR.LastReaderNameCard[i] = "";
                RENBEVO.GL_SCR.ReaderName_selectedII[i] = "";
            }
            try
            {
                for (int i = 0; i < split.Length; i++)
                {
                    foreach (string item in RENBEVO.GL_SCR.WhiteList)
                    {
                        if (split[i].ToLower().Contains(item))
                        {
                            split2[0][white_line] = split[i];
                            split2[1][white_line] = MapReadName(split[i]);
                            split2[2][white_line] = MapReadName_INFO(split[i]);
                            white_line++;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            string[][] s = new string[3][];
            s[0] = new string[white_line];
            s[1] = new string[white_line];
            s[2] = new string[white_line];

            Array.Copy(split2[0], s[0], white_line);
            Array.Copy(split2[1], s[1], white_line);
            Array.Copy(split2[2], s[2], white_line);
            ErrorCode = white_line;
            // No white-listed reader gives null rather than empty rows, with ErrorCode left at 0.
            if (white_line == 0)
            {
                return null;
            }
            return s;
        }

        /// <summary>
        /// Adds a reader name to GL_SCR.ReaderName_selectedII unless it is already there. The loop
        /// runs one step past the end; reaching i == Length means no match, so the name goes into
        /// the first "" slot. Example: ["R1","",""] with "R2" becomes ["R1","R2",""], while "R1"
        /// leaves it unchanged. A free "" slot must remain for the write to succeed.
        /// </summary>
        public static void Mem_ReaderSelect(string ReaderName)
        {
            for (int i = 0; i <= RENBEVO.GL_SCR.ReaderName_selectedII.Length; i++)
            {
                if (i == RENBEVO.GL_SCR.ReaderName_selectedII.Length)
                {
                    int index = Array.IndexOf(RENBEVO.GL_SCR.ReaderName_selectedII, "");
                    RENBEVO.GL_SCR.ReaderName_selectedII[index] = ReaderName;
                }
                else
                {
                    if (ReaderName == RENBEVO.GL_SCR.ReaderName_selectedII[i])
                    {
                        RENBEVO.GL_SCR.ReaderName_selectedII[i] = ReaderName;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a display label of a model name plus the name's last character. The checks run in
        /// sequence and later matches overwrite earlier ones, so a name containing "CNT" (any case)
        /// wins over all others, then WhiteList[3], [2], [4], [1] and [0]. WhiteList needs at least
        /// five entries. Example: "X CNT S1 0" gives "PDW_CNT" + " " + " S1" + " " + "0", that is
        /// "PDW_CNT  S1 0".
        /// </summary>
        public static string MapReadName(string readername)
        {
            string finalString = readername;
            // The name must be non-empty to take its last character.
            string LastBit = readername.Substring(readername.Length - 1, 1);
            if (readername.ToLower().Contains(RENBEVO.GL_SCR.WhiteList[0]))
            {
                finalString = "TDKW2700Rx " + LastBit;
            }
            if (readername.ToLower().Contains(RENBEVO.GL_SCR.WhiteList[1]))
            {
                finalString = "TDKW2700Rx " + LastBit;
            }
            if (readername.ToLower().Contains(RENBEVO.GL_SCR.WhiteList[4]))
            {
                finalString = "TDW3310C2 " + LastBit;
            }
            if (readername.ToLower().Contains(RENBEVO.GL_SCR.WhiteList[2]))
            {
                finalString = "TDW2900R " + LastBit;
            }
            if (readername.ToLower().Contains(RENBEVO.GL_SCR.WhiteList[3]))
            {
                finalString = "TDW2920R " + LastBit;
            }
            if (readername.ToUpper().Contains("CNT"))
            {
                finalString = "PDW_CNT " + Addserial(readername) + " " + LastBit;
            }
            return finalString;
        }

        /// <summary>
        /// Uses the same precedence as MapReadName but gives the model alone, with no trailing
        /// character and no space before the serial: "X CNT S1 0" gives "PDW_CNT S1".
        /// </summary>
        public static string MapReadName_INFO(string readername)
        {
            string finalString = readername;
            if (readername.ToLower().Contains(RENBEVO.GL_SCR.WhiteList[0]))
            {
                finalString = "TDKW2700Rx";
            }
            if (readername.ToLower().Contains(RENBEVO.GL_SCR.WhiteList[1]))
            {
                finalString = "TDKW2700Rx";
            }
            if (readername.ToLower().Contains(RENBEVO.GL_SCR.WhiteList[4]))
            {
                finalString = "TDW3310C2";
            }
            if (readername.ToLower().Contains(RENBEVO.GL_SCR.WhiteList[2]))
            {
                finalString = "TDW2900R";
            }
            if (readername.ToLower().Contains(RENBEVO.GL_SCR.WhiteList[3]))
            {
                finalString = "TDW2920R";
            }
            if (readername.ToUpper().Contains("CNT"))
            {
                finalString = "PDW_CNT" + Addserial(readername);
            }
            return finalString;
        }

        /// <summary>
        /// Scans backwards for spaces: c ends at the last space and b at the one before it, and the
        /// result is the text between them including its leading space. Example: in "X CNT S1 0"
        /// the spaces are at 1, 5 and 8, so c = 8, b = 5 and Substring(5, 3) is " S1". With only
        /// one space b stays 0, and the result runs from the start up to that space. Index 0 is
        /// never checked.
        /// </summary>
        private static string Addserial(string stringinput)
        {
            int a = 0;
            int b = 0;
            int c = 0;
            for (int i = stringinput.Length - 1; i > 0; i--)
            {
                if (stringinput.Substring(i, 1) == " ") //ตรวจว่ามันมี_ไหม
                {
                    if (a == 0)
                    {
                        c = i;//ช่องว่างที่ 2 นับจากท้าย
                    }
                    if (a == 1)
                    {
                        b = i;//ช่องว่างที่ 1 นับจากท้าย
                    }
                    a++;
                }
            }
            string serial = stringinput.Substring(b, c - b);
            // A token containing "reader" yields no serial.
            if (serial.Contains("reader"))
            {
                return "";
            }
            return serial;
        }
        /// <summary>
        /// ดึงรายการ readername ออกมา แบบไม่ใส่ Header
        /// </summary>
        public static string getReaderListRD2()
        {
            byte[] b = new byte[2048];
            int bsize = b.Length;
            int atext = RDNID.getReaderListRD(b, bsize);
            ErrorCode = atext;
            if (atext <= 0)
            {
                return "";
            }
            string readerlist = ByteToString(b);
            return readerlist;
        }
        /// <summary>
        /// ดึงข้อมูลชนิดการเชื่อมต่อและสถานะใบอนุญาตของเครื่องอ่าน
        /// </summary>
        public static string GetReaderInfo()
        {
            string interfacetype = string.Empty;
            if (!Reader_Selected)
            {
                if (RENBEVO.GL_SCR.ScardReaderList == null)
                {
                    return "";
                }
                int index = Array.IndexOf(RENBEVO.GL_SCR.ScardReaderList[1], RENBEVO.GL_SCR.ReaderName_selected);
                if (index == -1)
                {
                    return "";
                }
                interfacetype = RENBEVO.GL_SCR.ScardReaderList[2][index];
            }
            int check_ssee = 0;
            byte[] b = new byte[16];
            check_ssee = RDNID.getRidDD(mCard, b);
            string TData_1 = "";
            if (check_ssee == 16)
            {
                TData_1 = "FL";
            }
            if (check_ssee == -2)
            {
                TData_1 = "NL";
            }
            return "USB#" + TData_1 + "#" + interfacetype;
        }
        /// <summary>
        /// เลือก Reader Name ขึ้นมาทำงาน เพื่อส่งต่อไปการทำงานของ Card
        /// </summary>
        /// <param name="readername"></param>
        public static IntPtr selectReader(string readername)
        {
            // Order matters: any connected card is disconnected first, then a different previously
            // selected reader is deselected, and only then is the new one selected.
            System.Console.WriteLine("***********selectReader(" + readername + ")");
            if (connect_card)
            {
                disconnectCard();
            }
            if (Reader_Selected && readername_Selected != readername)
            {
                deselectReader();
            }
            // After deselectReader this name is "", so a new reader always passes; selecting the
            // name already held skips the native call and returns the current mCard.
            if (readername_Selected != readername)
            {
                byte[] breadername = String2Byte(readername);
                mCard = RDNID.selectReaderRD(breadername);
                System.Console.WriteLine("***********selectReader: " + mCard + " Readername:" + readername + "><><><><><><><");
                ErrorCode = (int)mCard;
                // A positive handle value counts as success; otherwise the flags and the held name
                // stay unchanged.
                if (ErrorCode > 0)
                {
                    Reader_Selected = true;
                    readername_Selected = readername;
                }
            }
            return mCard;
        }
        /// <summary>
        /// DeSelectReaderRD function is used to Deselect reader for access to card. 
        /// If this function is successfully Reader_Selected = false, any further access to card will not be performed.
        /// </summary>
        public static int deselectReader()
        {
            int intError = RDNID.deselectReaderRD(mCard);
            System.Console.WriteLine("***********DeselectReader: " + mCard + " intdeselect:" + intError + "<><><><><><><>");
            // The name is cleared even when the native call fails, while Reader_Selected is
            // cleared only on 0.
            readername_Selected = "";
            ErrorCode = intError;
            if (ErrorCode == 0)
            {
                Reader_Selected = false;
            }
            return intError;
        }

        /// <summary>
        /// ConnectCardRD function is used to connect to the card in card reader.
        /// If this function is successfully connect_card = true, the access to card is possible.
        /// </summary>
        public static int connectCard()
        {
            System.Console.WriteLine("***********connectCard()");
            // Requires a handle from selectReader; connect_card is set only on result 0.
            int intError = RDNID.connectCardRD(mCard);
            System.Console.WriteLine("***********connectCard: " + intError + " objSelectreader:" + mCard);
            ErrorCode = intError;
            if (ErrorCode == 0)
            {
                connect_card = true;
            }
            return intError;
        }
        /// <summary>
        /// DisconnectCardRD function is used to disconnect from the card in card reader.
        /// If this function is successfully connect_card = false , after this time any access to card will not be performed.
        /// </summary>
        public static int disconnectCard()
        {
            System.Console.WriteLine("***********disconnectCard()");
            // Unlike the other calls this leaves ErrorCode untouched, so it still holds the
            // previous call's code.
            int intError = RDNID.disconnectCardRD(mCard);
            System.Console.WriteLine("***********disconnectCard: " + intError + " objSelectreader:" + mCard);
            if (intError == 0)
            {
                connect_card = false;
            }
            return intError;
        }

        /// <summary>
        ///  getNIDNumberRD function is used to get the NID of pooled customer from card.
        /// </summary>
        /// <returns>The NID number read from the card.</returns>
        public static string getNIDNumber()
        {
            System.Console.WriteLine("***********getNIDNumber()");
            // The 30-byte reply is decoded up to its first 0 whatever the native result.
            byte[] aNIDNum = new byte[30];
            int intError = RDNID.getNIDNumberRD(mCard, aNIDNum);
            ErrorCode = intError;
            string NIDNum = ByteToString(aNIDNum);
            System.Console.WriteLine("***********getNIDNumberRD: " + intError + " objSelectreader:" + mCard + " NIDNum:" + NIDNum);
            return NIDNum;
        }

        /// <summary>
        /// getNIDTextRD function is used to getNIDTextRD of  the pooled customer from card.
        /// </summary>
        /// <returns>The NID text read from the card.</returns>
        public static string GetNIDData()
        {
            System.Console.WriteLine("***********GetNIDData()");
            // The raw, uncollapsed buffer is kept in GL_SCR.NIDData; GetAText writes the same
            // field, so it holds whichever of the two ran last.
            byte[] aNidTxt = new byte[1024];
            int intError = RDNID.getNIDTextRD(mCard, aNidTxt, aNidTxt.Length);
            ErrorCode = intError;
            string NidTxt = ByteToString_NIDText(aNidTxt);

            RENBEVO.GL_SCR.NIDData = aNidTxt;
            System.Console.WriteLine("***********getNIDTextRD: " + intError + " objSelectreader:" + mCard + " getNIDText:" + NidTxt);
            return NidTxt;
        }

        /// <summary>
        /// getATextDD function is used to getATextDD of  the pooled customer from card.
        /// </summary>
        public static string GetAText()
        {
            System.Console.WriteLine("***********GetAText()");
            byte[] aATxt = new byte[1024];
            int intError = RDNID.getATextDD(mCard, aATxt, aATxt.Length);
            ErrorCode = intError;
            string ATxt = ByteToString_NIDText(aATxt);
            System.Console.WriteLine("***********getATextDD: " + intError + " objSelectreader:" + mCard + " AText:" + ATxt);
            RENBEVO.GL_SCR.NIDData = aATxt;
            return ATxt;
        }

        /// <summary>
        /// NIDPhotoRD function is used to get the NID Photo of pooled customer from CARDRD CID.
        /// </summary>
        public static byte[] GetNIDPicture()
        {
            System.Console.WriteLine("***********GetNIDPicture()");
            // The whole 5120-byte buffer is returned; the size reported in intimgsize is only
            // logged, and callers do not get a slice of that length.
            byte[] aNIDPhoto = new byte[5120];
            int intimgsize = aNIDPhoto.Length;
            int intError = RDNID.getNIDPhotoRD(mCard, aNIDPhoto, out intimgsize);
            System.Console.WriteLine("***********getNIDPhotoRD: " + intError + " objSelectreader:" + mCard + " imgsize:" + intimgsize);
            ErrorCode = intError;
            return aNIDPhoto;
        }
        /// <summary>
        /// GetSoftwareInfoRD function is used to get the version information of Library.
        /// </summary>
        public static string GetSoftwareInfoRD()
        {
            // Decoded regardless of the native result.
            byte[] aSoftwareInfo = new byte[1024];
            int intError = RDNID.getSoftwareInfoRD(aSoftwareInfo);
            string DSoftwareInfo = ByteToString(aSoftwareInfo);
            ErrorCode = intError;
            return DSoftwareInfo;
        }
        /// <summary>
        /// GetLicenseInfoRD function is used to get the license information of Library.
        /// </summary>
        public static string GetLicenseInfoRD()
        {
            byte[] aLicenseInfo = new byte[1024];
            int intError = RDNID.getLicenseInfoRD(aLicenseInfo);
            string DLicenseInfo = ByteToString(aLicenseInfo);
            ErrorCode = intError;
            return DLicenseInfo;
        }

        /// <summary>
        /// updateLicenseFileRD function is used to update LicenseInfo of Library.
        /// </summary>
        public static int Getlicensefile(string pathfile)
        {
            // The license path is encoded to code page 874 before the native update.
            byte[] fulllicensefile = String2Byte(pathfile);
            int intError = RDNID.updateLicenseFileRD(fulllicensefile);
            ErrorCode = intError;
            return intError;
        }
        /// <summary>
        /// GetRidDD function is used to get the ID of reader.
        /// </summary>
        public static string GetRidDD()
        {
            // Disconnects a connected card first and leaves it disconnected afterwards.
            if (connect_card)
            {
                disconnectCard();
            }
            string aReaderInfo = "";
            byte[] aRid = new byte[16];
            int intError = RDNID.getRidDD(mCard, aRid);
            ErrorCode = intError;
            // The 16 bytes become 32 hex characters with the dashes removed.
            aReaderInfo = BitConverter.ToString(aRid).Replace("-", string.Empty);
            System.Console.WriteLine("***********getRidDD: " + intError + " objSelectreader:" + mCard + " Reader ID:" + aReaderInfo);
            // A result of -2 with every byte returned as 0 gives "" instead of the hex string.
            if (intError == -2 && aReaderInfo == "00000000000000000000000000000000")
            {
                aReaderInfo = "";
            }
            return aReaderInfo;
        }

        #region ZDDll

        /// <summary>
        /// Native library handle filled by OpenNIDLib and passed to attachLibZD; starts at zero.
        /// </summary>
        private static IntPtr mNIDLibHandle = (IntPtr)0;

        /// <summary>
        /// getSoftwareInfoZD function is used to get the signed software version of Library.
        /// </summary>
        public static string getSoftwareInfoZD()
        {
            byte[] aSoftwareInfo = new byte[1024];
            int intError = RDNID.getSoftwareInfoZD(aSoftwareInfo);
            ErrorCode = intError;
            string DSoftwareInfo = ByteToString(aSoftwareInfo);
            return DSoftwareInfo;
        }

        /// <summary>
        /// getSTextZD function is used to get the signed SText of the pooled customers from card.
        /// </summary>
        public static string GetSTextZD()
        {
            // The first 1024-byte allocation is replaced by the encoded "STextD" request; the
            // reply in bSText is decoded only on result 0, otherwise "" is returned.
            byte[] aNidTxt = new byte[1024];
            byte[] bSText = new byte[1024];
            string sText = "STextD";
            aNidTxt = String2Byte(sText);
            int intError = RDNID.getSTextZD(mCard, aNidTxt, bSText);
            ErrorCode = intError;
            string SText = "";
            if (intError == 0)
            {
                SText = ByteToString(bSText);
            }
            return SText;
        }



        #endregion
    }
}
