/*
 * Carries the result of one MRZ parse as plain settable properties. BaseMRZParser.Parse sets every
 * one of them: empty strings for fields the layout lacks, DateTime.MinValue for dates it could not
 * read, and -1 for Age when the birth date is unreadable.
 */
using System;
using System.Collections.Generic;

namespace SeldeLor
{
    /// <summary>
    /// The holder and document fields that an MRZ parser reads out of one machine readable zone.
    /// IsValid tells whether the zone had the expected format; ValidationMessage says why not.
    /// </summary>
    public class Customer
    {
        public bool IsValid { get; set; }
        public String ValidationMessage { get; set; }
        public String DocumentType { get; set; }
        public String DocumentTypeDescription { get; set; }
        public String AdditionalDocumentType { get; set; }
        public String IssuingCountryIso { get; set; }
        public String IssuingCountryName { get; set; }
        public String FirstName { get; set; }
        public String LastName { get; set; }
        public String FullName { get; set; }
        public String DocumentNumber { get; set; }
        /// <summary>
        /// Each check digit property holds the character as printed in the zone, not a verdict;
        /// compare it with BaseMRZParser.CheckDigit of the matching field.
        /// </summary>
        public String DocumentNumberCheckDigit { get; set; }
        public String NationalityIso { get; set; }
        public String NationalityName { get; set; }
        public DateTime DateOfBirth { get; set; }
        public String DateOfBirthCheckDigit { get; set; }
        /// <summary>
        /// Whole years completed up to today; -1 means the birth date could not be read.
        /// </summary>
        public int Age { get; set; }
        public String Gender { get; set; }
        public DateTime ExpiryDate { get; set; }
        public String ExpiryDateCheckDigit { get; set; }
        public DateTime IssueDate { get; set; }
        public String IssuingAuthority { get; set; }
        public String PlaceOfBirth { get; set; }
        /// <summary>
        /// The filler-separated pieces of the optional data field; the list is empty when the field
        /// is blank or absent.
        /// </summary>
        public List<String> OptionalData { get; set; }
        public List<String> OptionalData2_TD1 { get; set; }
        public String OptionalDataCheckDigit { get; set; }
        public String OverAllMrzCheckDigit { get; set; }
    }
}
