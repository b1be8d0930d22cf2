/*
 * Feeds MSCONS interchanges through EdifactInterpreter and checks the object tree it builds:
 * transmission, messages, locations, items, and quantities with their time stamps. Each test
 * derives its input from the one sample interchange by plain string replacement, so any change to
 * the sample reaches every test. Read writes the text to a temporary file because the interpreter
 * takes a path, and it deletes the file whether or not interpreting throws.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Interpreter;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Messages.Mscons;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace XTool.Tests.Protocols
{
    /// <summary>
    /// MSCONS files read by <see cref="EdifactInterpreter"/>, one segment after the other.
    /// </summary>
    public class EdifactTests
    {
        /// <summary>
        /// The UNA advice sets ':' as component separator, '+' as element separator, '.' as decimal
        /// mark, '?' as release character and ''' as segment end. UNT+16 counts the segments from
        /// UNH to UNT inclusive. The message holds one LOC location, one LIN with its code in PIA,
        /// and one QTY with a start DTM 163 and an end DTM 164, both in format 203.
        /// </summary>
        private const string Sample1 = "UNA:+.? 'UNB+UNOC:3+9900000000001:500+9900000000002:500+240102:0815+REF00001'UNH+1+MSCONS:D:04B:UN:2.2e'BGM+7+MSI0001+9'DTM+137:202401020815?+01:303'NAD+MS+9900000000001::293'NAD+MR+9900000000002::293'UNS+D'NAD+DP'LOC+172+DE0000000000000000000000000000001'DTM+163:202401010000?+01:303'DTM+164:202401020000?+01:303'LIN+1'PIA+5+1-1?:1.8.1:SRW'QTY+220:12345.678:KWH'DTM+163:202401010000:203'DTM+164:202401020000:203'UNT+16+1'UNZ+1+REF00001'";

        private static EDITransmission Read(string text)
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, text);
                return (EDITransmission)new EdifactInterpreter().InterpreteData(path);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("\r\n")]
        public void MeterReadingGivesLocationObisValueAndPeriod(string after)
        {
            // With an empty suffix and with a line break after the last segment terminator, the
            // reading must come out the same.
            var transmission = Read(Sample1 + after);

            Assert.True(transmission.Validate());
            var message = Assert.Single(transmission.Messages);
            var location = Assert.Single(message.Values);
            Assert.Equal("DE0000000000000000000000000000001", location.Name);
            var item = Assert.Single(location.Items);
            Assert.Equal("1-1:1.8.1", item.Name);
            Assert.Equal("kWh", item.Unit);
            var quantity = Assert.Single(item.Values);
            Assert.Equal(12345.678, quantity.Value);
            Assert.Equal(new DateTime(2024, 1, 1), quantity.TimeStamp);
            Assert.Equal(new DateTime(2024, 1, 2), quantity.EndTimeStamp);
            Assert.Equal("DE0000000000000000000000000000001", transmission.GetSerialNumber());
            // OutputFormated may write a comma as the decimal mark, so commas are turned into
            // points before the search.
            Assert.Contains("12345.678", transmission.OutputFormated().Replace(',', '.'));
        }

        [Fact]
        public void ContactAndCommunicationGoToTheSendersParty()
        {
            // Inserts a CTA and a COM segment before the receiver's NAD and raises the segment
            // count from 16 to 18. The contact must land in the SG4 of the one SG2 party, which
            // also carries the receiver NAD.
            var transmission = Read(Sample1.Replace("NAD+MR", "CTA+IC+:Muster'COM+0301234:TE'NAD+MR").Replace("UNT+16", "UNT+18"));

            var party = Assert.Single(((Mscons)transmission.Messages.Single()).SG2);
            var contact = Assert.Single(party.SG4);
            Assert.NotNull(contact.Cta);
            Assert.NotNull(contact.Com);
            Assert.NotNull(party.Nad_Receiver);
        }

        [Fact]
        public void QuantitiesAreReadWithTheDecimalMarkOfUna()
        {
            // Switches the UNA decimal mark to ',' and splits the one QTY into two, so 12,5 and
            // 1234,567 must read as 12.5 and 1234.567.
            var transmission = Read(Sample1.Replace("UNA:+.", "UNA:+,").Replace("QTY+220:12345.678", "QTY+220:12,5:KWH'QTY+220:1234,567"));

            var item = transmission.Messages.Single().Values.Single().Items.Single();
            Assert.Equal(new object[] {12.5, 1234.567}, item.Values.Select(x => x.Value));
        }

        [Fact]
        public void MessagesOfFunctionalGroupsAreRead()
        {
            const string Group = "UNG+MSCONS+9900000000001:500+9900000000002:500+240102:0815+G{0}+UN+D:04B'";
            // Wraps the sample message in group G1 (UNG … UNE+1+G1) and appends a group G2 whose
            // message has only UNH and UNT, which gives segment counts of 16 and 2.
            var transmission = Read(Sample1.Replace("'UNH", "'" + string.Format(Group, 1) + "UNH")
                .Replace("'UNZ", "'UNE+1+G1'" + string.Format(Group, 2) + "UNH+2+MSCONS:D:04B:UN:2.2e'UNT+2+2'UNE+1+G2'UNZ"));

            Assert.True(transmission.Validate());
            Assert.Equal(new[] {16, 2}, transmission.Messages.Select(x => x.Segments.Count));
        }

        [Theory]
        [InlineData("DE?+01?+X", "DE+01+X")]
        [InlineData("DE01??", "DE01?")]
        [InlineData("DE01?'X", "DE01'X")]
        public void ReleasedCharactersAreData(string text, string name)
        {
            // In each pair the release character makes the following '+', '?' or ''' part of the
            // data instead of a separator.
            var transmission = Read(Sample1.Replace("LOC+172+DE0000000000000000000000000000001", "LOC+172+" + text));

            Assert.Equal(name, transmission.Messages.Single().Values.Single().Name);
        }

        [Fact]
        public void LinLoopWithoutPiaGivesAnItemWithoutCode()
        {
            // Without PIA the LIN gets an empty name, and its QTY is not attached to it.
            var transmission = Read(Sample1.Replace("PIA+5+1-1?:1.8.1:SRW'", string.Empty));

            var item = transmission.Messages.Single().Values.Single().Items.Single();
            Assert.Equal(string.Empty, item.Name);
            Assert.Empty(item.Values);
        }

        [Fact]
        public void UnreadableDateGivesNoTimeStamp()
        {
            // Only the start date is garbled while the end date stays readable, so one bad DTM
            // costs only its own value.
            var transmission = Read(Sample1.Replace("DTM+163:202401010000:203", "DTM+163:2024XX010000:203"));

            var quantity = transmission.Messages.Single().Values.Single().Items.Single().Values.Single();
            Assert.Null(quantity.TimeStamp);
            Assert.Equal(new DateTime(2024, 1, 2), quantity.EndTimeStamp);
        }

        [Theory]
        [InlineData("031125:3", "2025-03-11T00:00:00")]
        [InlineData("20250314081530?+01:304", "2025-03-14T07:15:30")]
        public void DateFormatsOfCodeList2379(string date, string time)
        {
            // Code 3 reads the six digits as MMDDYY, giving 11 March 2025. Code 304 adds seconds
            // and an offset: 08:15:30 at +01 is expected as 07:15:30, so the offset is taken off.
            var transmission = Read(Sample1.Replace("DTM+163:202401010000:203", "DTM+163:" + date));

            var quantity = transmission.Messages.Single().Values.Single().Items.Single().Values.Single();
            Assert.Equal(DateTime.Parse(time), quantity.TimeStamp);
        }

        [Theory]
        [InlineData("M1", "M2")]
        [InlineData("1", "2")]
        public void MessageWithOtherReferenceInTrailerInvalidatesTheTransmission(string header, string trailer)
        {
            // The header and trailer references differ (M1 against M2, or 1 against 2). The
            // message is still read, but Validate fails.
            var transmission = Read(Sample1.Replace("UNH+1+", "UNH+" + header + "+").Replace("UNT+16+1", "UNT+16+" + trailer));

            Assert.Single(transmission.Messages);
            Assert.False(transmission.Validate());
        }
    }
}
