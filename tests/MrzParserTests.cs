/*
 * Checks the SeldeLor MRZ parsers against specimen zones, each stored as its lines joined with no
 * separator. Parse returns a Customer whose IsValid and ValidationMessage report format faults,
 * and whose fields hold the split-out holder and document data. CheckDigit is tested on its own.
 * CreateMRZ is tested by parsing its output again, and the Nationalities table by exact code
 * lookup.
 */
using System;
using SeldeLor;
using Xunit;

namespace Tests
{
    public class MrzParserTests
    {
        // ICAO 9303 specimens (parts 4, 5 and 6) and a French national ID card.
        internal const string TD3 = "P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<" + "L898902C36UTO7408122F1204159ZE184226B<<<<<10";
        /// <summary>
        /// TD3 is two 44-character lines (88 in all) and TD2 two 36-character lines (72).
        /// </summary>
        internal const string TD2 = "I<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<" + "D231458907UTO7408122F1204159<<<<<<<6";
        /// <summary>
        /// Three 30-character lines, 90 in all.
        /// </summary>
        internal const string TD1 = "I<UTOD231458907<<<<<<<<<<<<<<<" + "7408122F1204159UTO<<<<<<<<<<<6" + "ERIKSSON<<ANNA<MARIA<<<<<<<<<<";
        /// <summary>
        /// Two 36-character lines; the second begins with the 12-character document number.
        /// </summary>
        internal const string NID = "IDFRADOUEL<<<<<<<<<<<<<<<<<<<<932013" + "0506932020438CHRISTIANE<<NI2906209F3";

        [Fact]
        public void Td3ZoneGivesTheHolderAndDocument()
        {
            // Each field is followed by its check digit: document number L898902C3 by 6, birth
            // date 740812 by 2, expiry 120415 by 9 and optional data ZE184226B by 1. The final 0
            // covers the composite.
            Customer c = new TD3MRZParser().Parse(TD3);
            Assert.True(c.IsValid, c.ValidationMessage);
            Assert.Equal("P", c.DocumentType);
            Assert.Equal("Passport", c.DocumentTypeDescription);
            Assert.Equal("ERIKSSON", c.LastName);
            Assert.Equal("ANNA MARIA", c.FirstName);
            Assert.Equal("L898902C3", c.DocumentNumber);
            Assert.Equal("6", c.DocumentNumberCheckDigit);
            Assert.Equal("UTO", c.NationalityIso);
            Assert.Equal(new DateTime(1974, 8, 12), c.DateOfBirth);
            Assert.Equal("2", c.DateOfBirthCheckDigit);
            Assert.Equal("F", c.Gender);
            Assert.Equal(new DateTime(2012, 4, 15), c.ExpiryDate);
            Assert.Equal("9", c.ExpiryDateCheckDigit);
            // The filler characters after the optional data are dropped from the array.
            Assert.Equal(new[] { "ZE184226B" }, c.OptionalData);
            Assert.Equal("1", c.OptionalDataCheckDigit);
            Assert.Equal("0", c.OverAllMrzCheckDigit);
        }

        [Fact]
        public void Td1ZoneReadsItsThreeLines()
        {
            // TD1 puts the document number on line one, dates and nationality on line two, and the
            // name on line three.
            Customer c = new TD1MRZParser().Parse(TD1);
            Assert.True(c.IsValid, c.ValidationMessage);
            Assert.Equal("I", c.DocumentType);
            Assert.Equal("UTO", c.IssuingCountryIso);
            Assert.Equal("D23145890", c.DocumentNumber);
            Assert.Equal("7", c.DocumentNumberCheckDigit);
            Assert.Equal("ERIKSSON", c.LastName);
            Assert.Equal("ANNA MARIA", c.FirstName);
            Assert.Equal(new DateTime(1974, 8, 12), c.DateOfBirth);
            Assert.Equal(new DateTime(2012, 4, 15), c.ExpiryDate);
            Assert.Equal("6", c.OverAllMrzCheckDigit);
        }

        [Fact]
        public void Td2ZoneReadsItsTwoLines()
        {
            Customer c = new TD2MRZParser().Parse(TD2);
            Assert.True(c.IsValid, c.ValidationMessage);
            Assert.Equal("ERIKSSON", c.LastName);
            Assert.Equal("ANNA MARIA", c.FirstName);
            Assert.Equal("D23145890", c.DocumentNumber);
            Assert.Equal("F", c.Gender);
            Assert.Equal("9", c.ExpiryDateCheckDigit);
            Assert.Equal("6", c.OverAllMrzCheckDigit);
        }

        [Fact]
        public void NationalIdZoneHasNoExpiryAndTakesTheIssueFromTheNumber()
        {
            Customer c = new NIDMRZParser().Parse(NID);
            Assert.True(c.IsValid, c.ValidationMessage);
            Assert.Equal("ID", c.DocumentType);
            Assert.Equal("DOUEL", c.LastName);
            Assert.Equal("CHRISTIANE NI", c.FirstName);
            // The first four digits, 0506, give the issue date as year 2005, month 6, with the day
            // set to 1.
            Assert.Equal("050693202043", c.DocumentNumber);
            Assert.Equal("8", c.DocumentNumberCheckDigit);
            Assert.Equal("FRA", c.NationalityIso);
            Assert.Equal("France", c.NationalityName);
            // 290620 is read as 1929, not 2029.
            Assert.Equal(new DateTime(1929, 6, 20), c.DateOfBirth);
            Assert.Equal(new DateTime(2005, 6, 1), c.IssueDate);
            // This layout has no expiry field, so the date stays DateTime.MinValue and its check
            // digit is empty.
            Assert.Equal(DateTime.MinValue, c.ExpiryDate);
            Assert.Equal("", c.ExpiryDateCheckDigit);
        }

        [Fact]
        public void FormatFaultsMakeTheZoneInvalid()
        {
            // Each variant breaks one rule. Dropping the first character leaves 87 characters,
            // 741340 has month 13, and lower-case letters are outside the MRZ alphabet.
            Assert.False(new TD3MRZParser().Parse(TD3.Substring(1)).IsValid);
            Assert.False(new TD3MRZParser().Parse(TD3.Replace("740812", "741340")).IsValid);
            Assert.False(new TD2MRZParser().Parse(TD2.Replace("ANNA", "anna")).IsValid);
        }

        [Fact]
        public void CheckDigitFollowsIcaoWorkedExamples()
        {
            // Weights 7, 3, 1 repeat over the characters, digits count as themselves, letters from
            // 10 upward and < as 0. For 740812: 49 + 12 + 0 + 56 + 3 + 2 = 122, so the digit is 2.
            Assert.Equal("6", BaseMRZParser.CheckDigit("L898902C3"));
            Assert.Equal("2", BaseMRZParser.CheckDigit("740812"));
            Assert.Equal("9", BaseMRZParser.CheckDigit("120415"));
            Assert.Equal("1", BaseMRZParser.CheckDigit("ZE184226B<<<<<"));
            // The composite runs over document number, birth date, and expiry with optional data,
            // each with its own check digit. Nationality and sex are left out.
            Assert.Equal("0", BaseMRZParser.CheckDigit("L898902C36" + "7408122" + "1204159ZE184226B<<<<<1"));
        }

        [Fact]
        public void CreatedTd3ZoneReadsBackThroughItsParser()
        {
            TD3MRZParser parser = new TD3MRZParser();
            Customer original = parser.Parse(TD3);
            string created = parser.CreateMRZ(original);
            Assert.Equal(88, created.Length);
            Customer read = parser.Parse(created);
            Assert.True(read.IsValid, read.ValidationMessage);
            Assert.Equal(original.FullName, read.FullName);
            Assert.Equal(original.DocumentNumber, read.DocumentNumber);
            Assert.Equal(original.DateOfBirth, read.DateOfBirth);
            Assert.Equal(original.ExpiryDate, read.ExpiryDate);
            // On the second line, offsets 44–53 hold the document number, 57–63 the birth date and
            // 65–86 the expiry plus optional data, each with its digit. This is the composite that
            // the final character checks.
            Assert.Equal(BaseMRZParser.CheckDigit(created.Substring(44, 10) + created.Substring(57, 7) + created.Substring(65, 22)), read.OverAllMrzCheckDigit);
            // An empty Customer gives an empty string, not a zone of fillers.
            Assert.Equal(string.Empty, parser.CreateMRZ(new Customer()));
        }

        [Fact]
        public void NationalityByCodeFindsKnownCodesOnly()
        {
            Nationalities table = new Nationalities();
            Assert.Equal("Thailand", table.NationalitybyCode("THA").Name);
            // Lookup is case-sensitive and an unknown code gives null.
            Assert.Null(table.NationalitybyCode("tha"));
            Assert.Null(table.NationalitybyCode("XXX"));
            Assert.Equal("Dominica", table.NationalitybyCode("DMA").Name);
            Assert.Equal("British Virgin Islands", table.NationalitybyCode("VGB").Name);
            // A '?' in an Arabic name would show characters lost when the text was converted.
            foreach (string code in new[] { "COD", "ZWE" })
                Assert.DoesNotContain("?", table.NationalitybyCode(code).ArabicName);
        }
    }
}
