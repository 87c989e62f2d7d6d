/*
 * Checks ObveTia's Tools and MITools helpers: reading dates from QDateTime text and compact digit
 * strings, 17-digit timestamps, converting between gon and degrees, the fixed 32-bit string hash,
 * pulling the first number out of text, and padding on the left.
 */
using System;
using ObveTia;
using Xunit;

namespace Tests.ObveTia
{
    public class ToolsTests
    {
        [Fact]
        public void DatesAreReadFromQtAndTableValues()
        {
            // The components come in order as year, month, day, hour, minute, second, and the time
            // part may be left out.
            Assert.Equal(new DateTime(2020, 5, 1, 14, 30, 5), Tools.DateFromQT("QDateTime(2020,5,1,14,30,5)"));
            Assert.Equal(new DateTime(2020, 5, 1), Tools.DateFromQT("QDateTime(2020,5,1)"));
            // The digits read as yyyyMMddHHmmss, or as yyyyMMdd alone.
            Assert.Equal(new DateTime(2020, 5, 1, 14, 30, 5), Tools.DateFromMIValue("20200501143005"));
            Assert.Equal(new DateTime(2020, 5, 1), Tools.DateFromMIValue("20200501"));
            // Text that is not a date gives DateTime.MinValue rather than an exception.
            Assert.Equal(DateTime.MinValue, Tools.DateFromMIValue("no date"));
        }

        [Fact]
        public void DateTimeStampsTellMorningFromEvening()
        {
            // Field type "38" gives yyyyMMddHHmmss followed by three millisecond digits, with
            // 24-hour hours: 8:15 gives 08 and 20:15 gives 20.
            Assert.Equal("20090422081541000", MITools.GetDateValueForFieldType("38", 0, new DateTime(2009, 4, 22, 8, 15, 41)));
            Assert.Equal("20090422201541000", MITools.GetDateValueForFieldType("38", 0, new DateTime(2009, 4, 22, 20, 15, 41)));
        }

        [Fact]
        public void GonBearingsAndDegreesConvertBothWaysWithinTheirRange()
        {
            // A full circle is 400 gon, so 100 gon is 90 degrees and 300 gon is 270 degrees.
            Assert.Equal(90, Tools.grad2deg(100), 9);
            Assert.Equal(270, Tools.grad2deg(300), 9);
            Assert.Equal(100, Tools.deg2grad(90), 9);
            Assert.Equal(300, Tools.deg2grad(270), 9);
        }

        [Fact]
        public void HashIsTheFixed32BitStringHash()
        {
            // The 32-bit string hash of the framework gives this value for the empty string.
            Assert.Equal(757602046, Tools.GetHashCode32(""));
            // The same text always hashes to the same value, and texts that differ in their last
            // character hash apart.
            Assert.Equal(Tools.GetHashCode32("Oak tree"), Tools.GetHashCode32("Oak tree"));
            Assert.NotEqual(Tools.GetHashCode32("ab"), Tools.GetHashCode32("ac"));
            Assert.NotEqual(Tools.GetHashCode32("abc"), Tools.GetHashCode32("abd"));
        }

        [Fact]
        public void ParseTakesTheFirstNumberInTheText()
        {
            // A comma counts as the decimal point, and the text after the number is ignored.
            Assert.Equal(12.5, Tools.MyParse("12,5 m"));
            Assert.Equal(-3.25, Tools.MyParse("height -3.25"));
            // Empty text, or text with no number in it, gives 0.
            Assert.Equal(0, Tools.MyParse(""));
            Assert.Equal(0, Tools.MyParse("none"));
        }

        [Fact]
        public void ParseSkipsAPeriodBeforeTheNumber()
        {
            // The period in "ca." is not taken as the start of a number.
            Assert.Equal(12.5, Tools.MyParse("ca. 12,5 m"));
        }

        [Fact]
        public void PaddingFillsOnTheLeft()
        {
            // The fill is added on the left up to the width, and a longer text is left as it is.
            Assert.Equal("007", Tools.LeftPad("7", "0", 3));
            Assert.Equal("1234", Tools.LeftPad("1234", "0", 3));
            // BBRHusnummer pads the number to three digits and upper-cases the letter: "28a"
            // becomes "028A".
            Assert.Equal("028A", Tools.BBRHusnummer("28a"));
        }
    }
}
