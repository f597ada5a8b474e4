/*
 * Turns one machine readable zone, given as a single string, into a Customer. Each layout subclass
 * hands the constructor a table of (start, length) slices, an expected total length and the
 * document type names. Parse cuts every field out with those slices, turns filler into spaces or
 * list breaks, and reads the dates against today's year. A slice past the end of a short string
 * comes back empty rather than throwing, and the name and expiry steps run only once the string is
 * long enough. IsValid covers the length, the characters and the birth and expiry dates, never the
 * check digits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SeldeLor
{
    /// <summary>
    /// The fields a machine readable zone holds. Each parser maps every key to a (start, length)
    /// slice of the joined zone.
    /// </summary>
    internal enum DocumentFieldKey
    {
        DOCUMENT_TYPE,
        ISSUING_COUNTRY_ISO,
        FIRST_NAME,
        LAST_NAME,
        DOCUMENT_NUMBER,
        DOCUMENT_NUMBER_CHECK_DIGIT,
        NATIONALITY_ISO,
        DATE_OF_BIRTH,
        DATE_OF_BIRTH_CHECK_DIGIT,
        GENDER,
        EXPIRY_DATE,
        EXPIRY_DATE_CHECK_DIGIT,
        ISSUE_DATE,
        ISSUING_AUTHORITY,
        PLACE_OF_BIRTH,
        OPTIONAL_DATA,
        OPTIONAL_DATA_2,
        OPTIONAL_DATA_CHECK_DIGIT,
        OVERALL_CHECK_DIGIT
    }

    /// <summary>
    /// Subclasses of an optical reading failure stored in the test PDO; the values are those of
    /// SeldeLor.EMRTD_TEST_SUBCLASS.
    /// </summary>
    public enum eMRZCheckDigitTestEnum
    {
        MRZ_CHECKDIGIT_DOC = SeldeLor.EMRTD_TEST_SUBCLASS.SUBCLASS_WRONG_CHECK_DIGIT_DOCNUM,
        MRZ_CHECKDIGIT_DOB = SeldeLor.EMRTD_TEST_SUBCLASS.SUBCLASS_WRONG_CHECK_DIGIT_DOB,
        MRZ_CHECKDIGIT_DOE = SeldeLor.EMRTD_TEST_SUBCLASS.SUBCLASS_WRONG_CHECK_DIGIT_DOE,
        MRZ_CHECKDIGIT_OPTIONALDATA = SeldeLor.EMRTD_TEST_SUBCLASS.SUBCLASS_WRONG_CHECK_DIGIT_OPTIONAL_DATA,
        MRZ_CHECKDIGIT_OVERALLMRZ = SeldeLor.EMRTD_TEST_SUBCLASS.SUBCLASS_WRONG_CHECK_DIGIT_COMPOSITE,
        MRZ_CHECKDIGIT_FORMAT = SeldeLor.EMRTD_TEST_SUBCLASS.SUBCLASS_WRONG_CHARACTERS_IN_MRZ
    }

    /// <summary>
    /// Reads the fields of one MRZ layout from the zone joined into a single string (no line
    /// breaks). A slice of length 0 is a field the layout lacks, except for the name fields, where
    /// (start, 0) is the name zone from start to the end of its line: SURNAME&lt;&lt;GIVEN&lt;NAMES.
    /// IsValid is about the format only: the length, the characters and readable dates. The check
    /// digits are kept as printed and judged by the caller.
    /// </summary>
    internal abstract class BaseMRZParser
    {
        /// <summary>
        /// A single lookup table shared by every parser instance; CountryName turns an unknown code
        /// into an empty name rather than failing.
        /// </summary>
        private static readonly Nationalities _nationalities = new Nationalities();

        protected readonly Dictionary<DocumentFieldKey, Tuple<int, int>> _mrzFieldIdxMap;
        protected readonly Dictionary<string, string> _docTypeDescriptionDict;
        protected readonly int _mrzDataExpectedLength;

        /// <summary>
        /// The map is kept as given, not copied. Parse and the base name and expiry methods can
        /// look up all nineteen keys, so a layout must list each one, giving length 0 to a non-name
        /// field it lacks.
        /// </summary>
        protected BaseMRZParser(Dictionary<DocumentFieldKey, Tuple<int, int>> fieldIdxLUT, Dictionary<string, string> docTypeDescriptionDict, int expectedLength)
        {
            _mrzFieldIdxMap = fieldIdxLUT;
            _docTypeDescriptionDict = docTypeDescriptionDict;
            _mrzDataExpectedLength = expectedLength;
        }

        /// <summary>
        /// Keys are compared with the trimmed DOCUMENT_TYPE text, so the two-letter entry only
        /// matches layouts whose type slice is two characters long.
        /// </summary>
        protected static Dictionary<string, string> GetDefaultDocTypeDescriptionDict()
        {
            return new Dictionary<string, string>
            {
                { "P", "Passport" },
                { "I", "Identity card" },
                { "A", "Identity card" },
                { "C", "Identity card" },
                { "ID", "Identity card" },
                { "V", "Visa" }
            };
        }

        /// <summary>
        /// ICAO 9303 check digit: weights 7, 3, 1 repeated; digits count as themselves, A to Z as
        /// 10 to 35 and the filler '&lt;' as 0. Any other character gives "-".
        /// </summary>
        public static string CheckDigit(string data)
        {
            int[] weights = { 7, 3, 1 };
            int sum = 0;
            // Worked example: L898902C3 weighs to 147+24+9+56+27+0+14+36+3 = 316, which gives 6;
            // an empty string gives 0.
            for (int i = 0; i < data.Length; i++)
            {
                char c = data[i];
                int value;
                if (c >= '0' && c <= '9') value = c - '0';
                else if (c >= 'A' && c <= 'Z') value = c - 'A' + 10;
                else if (c == '<') value = 0;
                else return "-";
                sum += value * weights[i % 3];
            }
            return (sum % 10).ToString();
        }

        public Customer Parse(string mrz)
        {
            Customer customer = new Customer();
            // A null zone is treated as empty. It then fails the length check instead of throwing.
            if (mrz == null) mrz = string.Empty;

            customer.DocumentType = Text(Field(mrz, DocumentFieldKey.DOCUMENT_TYPE));
            int typeLength = _mrzFieldIdxMap[DocumentFieldKey.DOCUMENT_TYPE].Item2;
            customer.AdditionalDocumentType = typeLength < 2 ? Text(Slice(mrz, typeLength, 2 - typeLength)) : "";
            string description;
            customer.DocumentTypeDescription = _docTypeDescriptionDict.TryGetValue(customer.DocumentType, out description) ? description : "";
            customer.IssuingCountryIso = Text(Field(mrz, DocumentFieldKey.ISSUING_COUNTRY_ISO));
            customer.IssuingCountryName = CountryName(customer.IssuingCountryIso);
            // Names and expiry go through virtual methods a subclass may replace, so they are only
            // called on a zone at least as long as expected. Reads through Field need no guard,
            // because Slice returns an empty string for an out-of-range slice.
            customer.LastName = mrz.Length >= _mrzDataExpectedLength ? LastName(mrz) : "";
            customer.FirstName = mrz.Length >= _mrzDataExpectedLength ? FirstName(mrz) : "";
            customer.FullName = (customer.FirstName + " " + customer.LastName).Trim();
            customer.DocumentNumber = Text(Field(mrz, DocumentFieldKey.DOCUMENT_NUMBER));
            customer.DocumentNumberCheckDigit = Field(mrz, DocumentFieldKey.DOCUMENT_NUMBER_CHECK_DIGIT);
            customer.NationalityIso = Text(Field(mrz, DocumentFieldKey.NATIONALITY_ISO));
            customer.NationalityName = CountryName(customer.NationalityIso);
            DateTime? birth = ReadDate(Field(mrz, DocumentFieldKey.DATE_OF_BIRTH), false);
            customer.DateOfBirth = birth ?? DateTime.MinValue;
            customer.DateOfBirthCheckDigit = Field(mrz, DocumentFieldKey.DATE_OF_BIRTH_CHECK_DIGIT);
            // Age is -1 when the birth date could not be read; DateOfBirth then holds
            // DateTime.MinValue.
            customer.Age = birth.HasValue ? AgeAt(birth.Value, DateTime.Today) : -1;
            customer.Gender = Field(mrz, DocumentFieldKey.GENDER);
            DateTime? expiry = mrz.Length >= _mrzDataExpectedLength ? (DateTime?)ExpiryDate(mrz) : null;
            customer.ExpiryDate = expiry ?? DateTime.MinValue;
            customer.ExpiryDateCheckDigit = mrz.Length >= _mrzDataExpectedLength ? ExpiryDateCheckDigit(mrz) : "";
            customer.IssueDate = ReadDate(Field(mrz, DocumentFieldKey.ISSUE_DATE), false) ?? DateTime.MinValue;
            customer.IssuingAuthority = Text(Field(mrz, DocumentFieldKey.ISSUING_AUTHORITY));
            customer.PlaceOfBirth = Text(Field(mrz, DocumentFieldKey.PLACE_OF_BIRTH));
            customer.OptionalData = Parts(Field(mrz, DocumentFieldKey.OPTIONAL_DATA));
            customer.OptionalData2_TD1 = Parts(Field(mrz, DocumentFieldKey.OPTIONAL_DATA_2));
            customer.OptionalDataCheckDigit = Field(mrz, DocumentFieldKey.OPTIONAL_DATA_CHECK_DIGIT);
            customer.OverAllMrzCheckDigit = Field(mrz, DocumentFieldKey.OVERALL_CHECK_DIGIT);

            // Checks stop at the first failure, in this order: length, character set, birth date,
            // then expiry date. The expiry test applies only when the layout gives the expiry
            // field a nonzero length.
            if (mrz.Length != _mrzDataExpectedLength)
                customer.ValidationMessage = "The MRZ has " + mrz.Length + " characters; " + _mrzDataExpectedLength + " are expected.";
            else if (!Regex.IsMatch(mrz, "^[A-Z0-9<]*$"))
                customer.ValidationMessage = "The MRZ holds characters other than A-Z, 0-9 and <.";
            else if (!birth.HasValue)
                customer.ValidationMessage = "The date of birth is not a date.";
            else if (_mrzFieldIdxMap[DocumentFieldKey.EXPIRY_DATE].Item2 > 0 && customer.ExpiryDate == DateTime.MinValue)
                customer.ValidationMessage = "The expiry date is not a date.";
            else
                customer.ValidationMessage = "";
            customer.IsValid = customer.ValidationMessage.Length == 0;
            return customer;
        }

        public virtual String FirstName(string mrz)
        {
            // The given names are whatever follows the first double filler: ABC<<DE<FG<<< gives DE
            // FG. A zone with no double filler has no given names.
            string zone = NameZone(mrz, DocumentFieldKey.FIRST_NAME);
            int separator = zone.IndexOf("<<", StringComparison.Ordinal);
            return separator < 0 ? "" : Text(zone.Substring(separator + 2));
        }

        public virtual String LastName(string mrz)
        {
            // Everything before the first double filler is the surname, ABC for ABC<<DE<FG; a zone
            // with no double filler is taken whole as the surname.
            string zone = NameZone(mrz, DocumentFieldKey.LAST_NAME);
            int separator = zone.IndexOf("<<", StringComparison.Ordinal);
            return Text(separator < 0 ? zone : zone.Substring(0, separator));
        }

        public virtual DateTime ExpiryDate(string mrz)
        {
            return ReadDate(Field(mrz, DocumentFieldKey.EXPIRY_DATE), true) ?? DateTime.MinValue;
        }

        public virtual String ExpiryDateCheckDigit(string mrz)
        {
            return Field(mrz, DocumentFieldKey.EXPIRY_DATE_CHECK_DIGIT);
        }

        /// <summary>
        /// Only the TD3 layout writes a zone back; the others give an empty string.
        /// </summary>
        public virtual String CreateMRZ(Customer customer)
        {
            return string.Empty;
        }

        private string NameZone(string mrz, DocumentFieldKey key)
        {
            Tuple<int, int> idx = _mrzFieldIdxMap[key];
            if (idx.Item2 > 0) return Slice(mrz, idx.Item1, idx.Item2);
            // Lines are 30 characters long in a 90-character zone and half the total otherwise,
            // for example 44 for 88. A name field at (5, 0) in an 88-character zone therefore runs
            // to position 44 and takes 39 characters.
            int lineLength = _mrzDataExpectedLength / (_mrzDataExpectedLength == 90 ? 3 : 2);
            int lineEnd = (idx.Item1 / lineLength + 1) * lineLength;
            return Slice(mrz, idx.Item1, lineEnd - idx.Item1);
        }

        private string Field(string mrz, DocumentFieldKey key)
        {
            Tuple<int, int> idx = _mrzFieldIdxMap[key];
            return Slice(mrz, idx.Item1, idx.Item2);
        }

        private static string Slice(string mrz, int start, int length)
        {
            return start + length <= mrz.Length ? mrz.Substring(start, length) : "";
        }

        private static string Text(string field)
        {
            // Filler becomes a space, the ends are trimmed and runs of spaces collapse to one, so
            // AB<CD<<< gives AB CD.
            return Regex.Replace(field.Replace('<', ' ').Trim(), " +", " ");
        }

        private static List<String> Parts(string field)
        {
            // Splits on filler and drops empty pieces: AB<<CD<<< gives [AB, CD], and an all-filler
            // or empty field gives an empty list.
            return field.Split(new[] { '<' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        private static string CountryName(string code)
        {
            Nationality nationality = _nationalities.NationalitybyCode(code);
            return nationality != null ? nationality.Name : "";
        }

        /// <summary>
        /// Reads YYMMDD, or YYMM as the first of that month. A birth or issue date lies in the
        /// past, so a year after this one belongs to the last century; an expiry date may lie up to
        /// fifty years ahead.
        /// </summary>
        private static DateTime? ReadDate(string field, bool mayLieAhead)
        {
            // Only four or six digits are accepted; anything else, filler included, yields null.
            if (!Regex.IsMatch(field, "^[0-9]{4}([0-9]{2})?$")) return null;
            int yy = int.Parse(field.Substring(0, 2));
            int month = int.Parse(field.Substring(2, 2));
            int day = field.Length == 6 ? int.Parse(field.Substring(4, 2)) : 1;
            int year = 2000 + yy;
            // The year starts as 2000+yy and loses a century when it lies past the current year,
            // or, for an expiry date, more than fifty years past it. As a birth year, 74 becomes
            // 1974 whenever the current year is below 2074; as an expiry year, 12 stays 2012.
            if (year > DateTime.Today.Year + (mayLieAhead ? 50 : 0)) year -= 100;
            // DaysInMonth is called with the corrected year, so day 29 of month 02 passes only in
            // a leap year, and month 00 or 13 yields null.
            if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month)) return null;
            return new DateTime(year, month, day);
        }

        private static int AgeAt(DateTime birth, DateTime today)
        {
            int age = today.Year - birth.Year;
            // Takes one off when this year's birthday is still ahead. A 29 February birthday
            // counts as reached on 1 March in a common year, because AddYears lands on 28 February
            // there.
            if (birth.Date > today.AddYears(-age)) age--;
            return age;
        }
    }
}
