/*
 * Checks that the SCardException classes of AldaTo and SeldeLor build identical messages. A known
 * code gives its text, and a caller's text comes first with the code's text after CRLF. An unknown
 * code gives its decimal value.
 */
using Xunit;

namespace Tests
{
    public class SCardExceptionTests
    {
        const long NoSmartcard = unchecked((int)0x8010000C);
        const string NoSmartcardText = "The operation requires a Smart Card, but no Smart Card is currently in the device.";

        [Fact]
        public void AldaToMessageNamesTheCodeAndAppendsItUnderACallersText()
        {
            Assert.Equal(NoSmartcardText, new AldaTo.SCardException(NoSmartcard).Message);
            Assert.Equal("connect\r\n" + NoSmartcardText, new AldaTo.SCardException("connect", NoSmartcard).Message);
            // The bare literal is the positive 2148532236, not the negative -2146435060 held in
            // NoSmartcard, so no text is found and only the caller's text remains.
            Assert.Equal("connect", new AldaTo.SCardException("connect", 0x8010000C).Message);
            Assert.Equal("Error code: -2146435022", new AldaTo.SCardException(unchecked((int)0x80100032)).Message);
        }

        [Fact]
        public void SeldeLorMessageFollowsTheSameRules()
        {
            Assert.Equal(NoSmartcardText, new SeldeLor.SCardException(NoSmartcard).Message);
            Assert.Equal("connect\r\n" + NoSmartcardText, new SeldeLor.SCardException("connect", NoSmartcard).Message);
            Assert.Equal("connect", new SeldeLor.SCardException("connect", 0x8010000C).Message);
            Assert.Equal("Error code: -2146435022", new SeldeLor.SCardException(unchecked((int)0x80100032)).Message);
        }
    }
}
