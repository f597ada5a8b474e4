/*
 * Splits raw machine-readable zone text into lines, picks a format parser by line count and
 * leading characters, and exposes the resulting Customer through getters that fall back to null or
 * sentinel values. Parse runs the steps in a fixed order. FetchNumLines fills line1 to line3 and
 * nblines, and a TD1, TD2, TD3 or NID parser fills m_customer. extractMRZInfo then reads both the
 * raw lines and the parsed values to build the access key in mrzPwd and the check-digit flags.
 * setEmrtdTestPdoForMRZ records each failed check through SeldeLor.storeEmrtdTestPdo.
 */
using System;
using System.Collections.Generic;

namespace SeldeLor
{
    public class CyviraMrzParser
    {
        /// <summary>
        /// Set by Parse from the chosen format parser; stays null until a Parse call gets non-null
        /// input, which is why every getter below checks it first.
        /// </summary>
        private Customer m_customer = null;
        private string m_mrzLines = "";
        private string line1;
        private string line2;
        private string line3;
        /// <summary>
        /// Built by extractMRZInfo from the document number, birth date and expiry date, each with
        /// its check digit; stays "" when the line-length guards in extractMRZInfo fail.
        /// </summary>
        private string mrzPwd = "";
        /// <summary>
        /// 0 before the first Parse with non-null input, then 1, 2 or 3 as set by FetchNumLines;
        /// extractMRZInfo and the format choice in Parse both branch on it.
        /// </summary>
        private int nblines = 0;
        /// <summary>
        /// Reset to false at the start of each Parse and set only by extractMRZInfo, so a branch
        /// that skips a flag leaves it false.
        /// </summary>
        private bool checksumOfOverAllMrz;
        private bool checksumOfOptionalData;
        private bool checksumOfDoc;
        private bool checksumOfDob;
        private bool checksumOfDoe;

        public CyviraMrzParser()
        {
            m_customer = null;
            m_mrzLines = "";
            mrzPwd = "";
        }

        /// <summary>
        /// Returns null until a Parse call with non-null input has run FetchNumLines.
        /// </summary>
        public String Line1()
        {
            return line1;
        }

        public String Line2()
        {
            return line2;
        }

        public String Line3()
        {
            return line3;
        }

        public bool IsCheckDigitOfOverAllMrzValid()
        {
            return checksumOfOverAllMrz;
        }

        public bool IsCheckDigitOfDocNumValid()
        {
            return checksumOfDoc;
        }

        public bool IsCheckDigitOfDobValid()
        {
            return checksumOfDob;
        }

        public bool IsCheckDigitOfDoeValid()
        {
            return checksumOfDoe;
        }

        public bool IsCheckDigitOfOptionalDataValid()
        {
            return checksumOfOptionalData;
        }

        public bool isNIDMRZDetected()
        {
            return (nblines == 2 && line1.Length == 36 && line2.Length == 36 && line1.Substring(0, 2).Equals("ID") && line1.Substring(2, 3).Equals("FRA") && !System.Text.RegularExpressions.Regex.IsMatch(line1.Substring(5, 25), "[0-9]") && !System.Text.RegularExpressions.Regex.IsMatch(line2.Substring(13, 14), "[0-9]") && System.Text.RegularExpressions.Regex.IsMatch(line2.Substring(34, 1), "[MF<]{1}"));
        }
        /// <summary>
        /// Reads m_customer through the getters, so it must run after the format parser has filled
        /// it. Each string passed to SeldeLor.calculateChecksum is a field followed by its check
        /// digit.
        /// </summary>
        private void extractMRZInfo(int nblines)
        {

            string data = "";
            if (nblines == 3)
            {
                string documentNumberCheckDigit;
                String documentNumber;
                if (line1.Length > 29 && line2.Length > 29)
                {
                    documentNumber = (this.DocumentNumber().Length < 9 ? line1.Substring(5, 9) : this.DocumentNumber());
                    documentNumberCheckDigit = documentNumber + this.DocumentNumberCheckDigit();
                    mrzPwd = documentNumberCheckDigit + line2.Substring(0, 7) + line2.Substring(8, 7);
                    data = line1.Substring(5, 25) + line2.Substring(0, 7) + line2.Substring(8, 7) + line2.Substring(18, 11) + line2.Substring(29,1);
                    checksumOfOverAllMrz = SeldeLor.calculateChecksum(data);
                    checksumOfDoc = SeldeLor.calculateChecksum(documentNumberCheckDigit);
                    checksumOfDob = SeldeLor.calculateChecksum(line2.Substring(0, 7));
                    checksumOfDoe = SeldeLor.calculateChecksum(line2.Substring(8, 7));
                    
                }
            }
            else if (nblines == 2)
            {
                // The NID layout is tested before the generic two-line branch, so a 36-character
                // French ID line pair never reaches the TD2 positions below.
                if (isNIDMRZDetected())
                {
                    // Built from parsed values rather than raw substrings, the dates as YYMMDD.
                    mrzPwd = (this.DocumentNumber() + this.DocumentNumberCheckDigit() + this.DateOfBirth().ToString("yyMMdd") + this.DateOfBirthCheckDigit() + this.ExpiryDate().ToString("yyMMdd") + this.ExpiryDateCheckDigit());
                    checksumOfOverAllMrz = SeldeLor.calculateChecksum(line1+line2);
                    checksumOfDoc = SeldeLor.calculateChecksum(line2.Substring(0, 13));
                    checksumOfDob = SeldeLor.calculateChecksum(line2.Substring(27, 7));
                    // The NID branch computes no separate expiry check, so this flag is set to
                    // pass.
                    checksumOfDoe = true;

                } else if (line2.Length > (line1.StartsWith("P") ? 43 : 35))
                {
                    String strDocNumField;
                    if (line1.StartsWith("P"))
                    {
                        // Passport: the 9-character number and its check, taken raw.
                        strDocNumField = line2.Substring(0, 10);
                        // Only this branch sets the optional-data flag; for other layouts it stays
                        // false, and setEmrtdTestPdoForMRZ checks it only for document type "P".
                        checksumOfOptionalData = SeldeLor.calculateChecksum(line2.Substring(28, 15));
                        // Composite input for the 44-character layout: number and check, birth
                        // date and check, characters 21-42 covering expiry and optional data, then
                        // the overall check digit at 43.
                        data = line2.Substring(0, 10) + line2.Substring(13, 7) + line2.Substring(21, 22) + line2.Substring(43, 1);
                    }
                    else
                    {
                        strDocNumField = (this.DocumentNumber().Length < 9 ? line2.Substring(0, 9) : this.DocumentNumber());
                        strDocNumField = strDocNumField + this.DocumentNumberCheckDigit();
                        // Same pattern for 36-character lines, with the overall check digit at
                        // position 35.
                        data = line2.Substring(0, 10) + line2.Substring(13, 7) + line2.Substring(21, 14) + line2.Substring(35, 1);
                    }
                    mrzPwd = strDocNumField + line2.Substring(13, 7) + line2.Substring(21, 7);
                    checksumOfOverAllMrz = SeldeLor.calculateChecksum(data);
                    checksumOfDoc = SeldeLor.calculateChecksum(line2.Substring(0, 10));
                    checksumOfDob = SeldeLor.calculateChecksum(line2.Substring(13, 7));
                    checksumOfDoe = SeldeLor.calculateChecksum(line2.Substring(21, 7));
                }
            } else if (line1.Length > 29)
            {
                // Single line: the key is characters 1-28, and the whole line is checked as one
                // field. It holds no separate number, birth or expiry check, so those pass.
                mrzPwd = line1.Substring(1, 28);
                checksumOfOverAllMrz = SeldeLor.calculateChecksum(line1);
                checksumOfDoc = checksumOfDob = checksumOfDoe = true;
            }
        }

        /// <summary>
        /// Records one format failure when the parse failed or gave no document type. Otherwise it
        /// records one entry per failed check in the order birth, number, expiry, optional data
        /// (type "P" only), composite, so one parse can store several entries.
        /// </summary>
        private void setEmrtdTestPdoForMRZ()
        {
            if (!IsParseSuccess() || this.DocumentType() == null)
            {
                SeldeLor.storeEmrtdTestPdo((int)SeldeLor.EMRTD_TEST_CLASS.CLASS_OPTICAL_READING_FAILURE, (int)eMRZCheckDigitTestEnum.MRZ_CHECKDIGIT_FORMAT);
            }
            else
            {
                if (!IsCheckDigitOfDobValid())
                {
                    SeldeLor.storeEmrtdTestPdo((int)SeldeLor.EMRTD_TEST_CLASS.CLASS_OPTICAL_READING_FAILURE, (int)eMRZCheckDigitTestEnum.MRZ_CHECKDIGIT_DOB);

                }
                if (!IsCheckDigitOfDocNumValid())
                {
                    SeldeLor.storeEmrtdTestPdo((int)SeldeLor.EMRTD_TEST_CLASS.CLASS_OPTICAL_READING_FAILURE, (int)eMRZCheckDigitTestEnum.MRZ_CHECKDIGIT_DOC);
                }

                if (!IsCheckDigitOfDoeValid())
                {
                    SeldeLor.storeEmrtdTestPdo((int)SeldeLor.EMRTD_TEST_CLASS.CLASS_OPTICAL_READING_FAILURE, (int)eMRZCheckDigitTestEnum.MRZ_CHECKDIGIT_DOE);
                }
                // Reached only when IsParseSuccess holds and DocumentType is non-null, so
                // m_customer and its DocumentType are set here.
                if (m_customer.DocumentType.Equals("P") && !IsCheckDigitOfOptionalDataValid())
                {
                    SeldeLor.storeEmrtdTestPdo((int)SeldeLor.EMRTD_TEST_CLASS.CLASS_OPTICAL_READING_FAILURE, (int)eMRZCheckDigitTestEnum.MRZ_CHECKDIGIT_OPTIONALDATA);

                }
                if (!IsCheckDigitOfOverAllMrzValid())
                {
                    SeldeLor.storeEmrtdTestPdo((int)SeldeLor.EMRTD_TEST_CLASS.CLASS_OPTICAL_READING_FAILURE, (int)eMRZCheckDigitTestEnum.MRZ_CHECKDIGIT_OVERALLMRZ);

                }
            }
        }
        /// <summary>
        /// Returns false on null input after recording a format failure. The flags and mrzPwd are
        /// cleared first, so nothing is kept from an earlier parse.
        /// </summary>
        public bool Parse(String mrzLines)
        {
            // The input is stored before the null test so that m_mrzLines reflects this call.
            m_mrzLines = mrzLines;
            mrzPwd = "";
            checksumOfOverAllMrz = checksumOfOptionalData = checksumOfDoc = checksumOfDob = checksumOfDoe = false;

            if (m_mrzLines == null)
            {
                setEmrtdTestPdoForMRZ();
                return false;
            }

            // Must run before the dispatch below, which reads nblines and, through
            // isNIDMRZDetected, line1 and line2.
            FetchNumLines();
            
            // Removes the "\r\n" pairs, so the lines are joined into a single string for the
            // format parsers.
            String temp = m_mrzLines.Replace("\r\n", string.Empty);
            // Two lines: a leading "P" selects TD3, then the NID layout test, and anything else
            // falls to TD2.
            if (nblines == 2)
            {
                if (m_mrzLines.StartsWith("P"))
                {
                    TD3MRZParser td3MrzParser = new TD3MRZParser();
                    m_customer = td3MrzParser.Parse(temp);
                }
                else if (isNIDMRZDetected())
                {
                    NIDMRZParser nidMrzParser = new NIDMRZParser();
                    m_customer = nidMrzParser.Parse(temp);
                }
                else
                {
                    TD2MRZParser td2MrzParser = new TD2MRZParser();
                    m_customer = td2MrzParser.Parse(temp);
                }
            }
            else if (nblines == 3)
            {
                TD1MRZParser td1MrzParser = new TD1MRZParser();
                m_customer = td1MrzParser.Parse(temp);
            } else if (nblines == 1)
            {
                // A single line gets no format parser; a valid Customer with type "D" is built
                // here, and extractMRZInfo supplies its checks.
                m_customer = new Customer();
                m_customer.IsValid = true;
                m_customer.ValidationMessage = "";
                m_customer.DocumentType = "D";
            }

            // Runs after m_customer is set because extractMRZInfo reads parsed values; the
            // reporting step then reads the flags it wrote.
            FetchMrzPwd();
            setEmrtdTestPdoForMRZ();
            return m_customer.IsValid;
        }

        /// <summary>
        /// Trailing CR/LF runs are stripped, and the text is split on "\r" only, then each piece is
        /// trimmed of CR and LF. For example "AAA\r\nBBB\r\n" becomes "AAA\r\nBBB", then the pieces
        /// "AAA" and "\nBBB", so line2 is "BBB". Text separated only by "\n" stays one piece, and
        /// nblines becomes 1.
        /// </summary>
        private void FetchNumLines()
        {
            string[] stringSeparators = new string[] { "\r" };
            string[] lines = System.Text.RegularExpressions.Regex.Replace(m_mrzLines, "([\r\n]+)$", "").Split(stringSeparators, StringSplitOptions.None);

            line1 = lines[0].Trim('\r').Trim('\n');
            if (lines.Length > 1)
            {
                line2 = lines[1].Trim('\r').Trim('\n');
                if (line2 == null)
                {
                    line2 = string.Empty;
                }
            }
            else
            {
                line2 = string.Empty;
            }

            // The length test is on the untrimmed piece, still carrying its leading "\n". A
            // 30-character TD1 line measures 31 and passes, while a 36-character line gives
            // nblines 2, and any third piece is then dropped.
            if (lines.Length > 2 && lines[1].Length < 34)
            {
                nblines = 3;
                line3 = lines[2].Trim('\r').Trim('\n');
            }
            else if (lines.Length > 1)
            {
                nblines = 2;
                line3 = string.Empty;
            } else
            {
                nblines = 1;
                line2 = string.Empty;
                line3 = string.Empty;
            }
        }

        private void FetchMrzPwd()
        {
            extractMRZInfo(nblines);
        }

        /// <summary>
        /// False before any parse and whenever the chosen format parser marked the Customer
        /// invalid.
        /// </summary>
        public bool IsParseSuccess()
        {
            return (m_customer != null && m_customer.IsValid);
        }

        /// <summary>
        /// Returns "Parse is pending" only while no Customer exists.
        /// </summary>
        public String ValidationMessage()
        {
            if (m_customer != null)
            {
                return m_customer.ValidationMessage;
            }
            return "Parse is pending";
        }

        /// <summary>
        /// Returns "" before any parse, after null input, or when extractMRZInfo found the lines
        /// too short.
        /// </summary>
        public String GetMrzPwd()
        {
            return mrzPwd;
        }

        public String DocumentType()
        {
            if (m_customer != null)
            {
                return m_customer.DocumentType;
            }
            return null;
        }

        public String DocumentTypeDescription()
        {
            if (m_customer != null)
            {
                return m_customer.DocumentTypeDescription;
            }
            return null;
        }

        public String AdditionalDocumentType()
        {
            if (m_customer != null)
            {
                return m_customer.AdditionalDocumentType;
            }
            return null;
        }

        public String IssuingCountryIso()
        {
            if (m_customer != null)
            {
                return m_customer.IssuingCountryIso;
            }
            return null;
        }

        public String IssuingCountryName()
        {
            if (m_customer != null)
            {
                return m_customer.IssuingCountryName;
            }
            return null;
        }

        public String FirstName()
        {
            if (m_customer != null)
            {
                return m_customer.FirstName;
            }
            return null;
        }

        public String LastName()
        {
            if (m_customer != null)
            {
                return m_customer.LastName;
            }
            return null;
        }

        public String FullName()
        {
            if (m_customer != null)
            {
                return m_customer.FullName;
            }
            return null;
        }

        public String DocumentNumber()
        {
            if (m_customer != null)
            {
                return m_customer.DocumentNumber;
            }
            return null;
        }
        public String DocumentNumberCheckDigit()
        {
            if (m_customer != null)
            {
                return m_customer.DocumentNumberCheckDigit;
            }
            return null;
        }

        public String NationalityIso()
        {
            if (m_customer != null)
            {
                return m_customer.NationalityIso;
            }
            return null;
        }

        public String NationalityName()
        {
            if (m_customer != null)
            {
                return m_customer.NationalityName;
            }
            return null;
        }

        /// <summary>
        /// Formats as day/month/two-digit year with a literal "/", so 2 January 2025 gives
        /// "02/01/25".
        /// </summary>
        public String DateToString(DateTime date)
        {
            return date.ToString("dd") + "/" + date.ToString("MM") + "/" + date.ToString("yy");
        }

        /// <summary>
        /// DateTime.MinValue stands for no parse, since DateTime cannot be null.
        /// </summary>
        public DateTime DateOfBirth()
        {
            if (m_customer != null)
            {
                return m_customer.DateOfBirth ;
            }
            return DateTime.MinValue;
        }

        public String DateOfBirthCheckDigit()
        {
            if (m_customer != null)
            {
                return m_customer.DateOfBirthCheckDigit;
            }
            return null;
        }

        /// <summary>
        /// Returns -1 while no Customer exists.
        /// </summary>
        public int Age()
        {
            if (m_customer != null)
            {
                return m_customer.Age;
            }
            return -1;
        }

        public String Gender()
        {
            if (m_customer != null)
            {
                return m_customer.Gender;
            }
            return null;
        }

        public DateTime ExpiryDate()
        {
            if (m_customer != null)
            {
                return m_customer.ExpiryDate;
            }
            return DateTime.MinValue;
        }
        public String ExpiryDateCheckDigit()
        {
            if (m_customer != null)
            {
                return m_customer.ExpiryDateCheckDigit;
            }
            return null;
        }

        public DateTime IssueDate()
        {
            if (m_customer != null)
            {
                return m_customer.IssueDate;
            }
            return DateTime.MinValue;
        }

        public String IssuingAuthority()
        {
            if (m_customer != null)
            {
                return m_customer.IssuingAuthority;
            }
            return null;
        }

        public String PlaceOfBirth()
        {
            if (m_customer != null)
            {
                return m_customer.PlaceOfBirth;
            }
            return null;
        }

        public List<String> OptionalData()
        {
            if (m_customer != null)
            {
                return m_customer.OptionalData;
            }
            return null;
        }

        public List<String> OptionalData2_TD1()
        {
            if (m_customer != null)
            {
                return m_customer.OptionalData2_TD1;
            }
            return null;
        }

        public String OptionalDataCheckDigit()
        {
            if (m_customer != null)
            {
                return m_customer.OptionalDataCheckDigit;
            }
            return null;
        }

        public String OverAllMrzCheckDigit()
        {
            if (m_customer != null)
            {
                return m_customer.OverAllMrzCheckDigit;
            }
            return null;
        }
    }
}
