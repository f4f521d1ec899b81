/*
 * Checks TypeConversion's datapoint conversions with worked values: two-byte floats decoded and
 * round-tripped, time of day with weekday, date, 14-character text and percent to byte. Byte
 * arrays are given low byte first, as the bus bytes reversed.
 */
using System;
using ConversionCollection;
using Xunit;

namespace Tests.Libraries
{
    /// <summary>014_ConversionCollection: KNX datapoint conversions (bytes in TypeConversion's order, low byte first).</summary>
    public class ConversionCollectionTests
    {
        [Fact]
        public void TwoByteFloatIsDecodedAndEncoded()
        {
            // 21.00 as the bus sends it (0x0C1A) and -1.00 (0x879C).
            Assert.Equal(21.0, TypeConversion.dByteArrayEIS5ToDouble(new byte[] { 0x1A, 0x0C }), 2);
            // The last argument compares to two decimal places; the round trip below also covers a
            // negative value and zero.
            Assert.Equal(-1.0, TypeConversion.dByteArrayEIS5ToDouble(new byte[] { 0x9C, 0x87 }), 2);
            foreach (double dValue in new[] { 21.5, -12.34, 0.0 })
            {
                Assert.Equal(dValue, TypeConversion.dByteArrayEIS5ToDouble(TypeConversion.abDoubleToByteArrayEIS5(dValue)), 2);
            }
        }

        [Fact]
        public void TimeAndDateAreConverted()
        {
            // Tuesday 14:05:30; the day of week lands in the top three bits.
            DateTime stTime = new DateTime(2026, 12, 15, 14, 5, 30);
            byte[] abTime = TypeConversion.abDateTimeToDPT10(stTime);
            // Seconds 30 and minutes 5 come first; the last byte holds hour 14 (0x0E) with Tuesday
            // as 2 in the top three bits, 2 << 5 = 0x40, giving 0x4E.
            Assert.Equal(new byte[] { 30, 5, 0x4E }, abTime);
            DateTime stBack = TypeConversion.stDPT10ToDateTime(abTime);
            // Only the time of day and the weekday come back; the date part is not compared.
            Assert.Equal(stTime.TimeOfDay, stBack.TimeOfDay);
            Assert.Equal(DayOfWeek.Tuesday, stBack.DayOfWeek);

            // Day, month and two-digit year: 15, 12, 26.
            Assert.Equal(new byte[] { 15, 12, 26 }, TypeConversion.abDateTimeToDPT11(stTime.Date));
            // A two-digit year of 95 is read as 1995.
            Assert.Equal(new DateTime(1995, 3, 1), TypeConversion.stDPT11ToDateTime(new byte[] { 1, 3, 95 }));
        }

        [Fact]
        public void StringAndPercentAreConverted()
        {
            // Text is cut to 14 bytes, so a 21-character name keeps only its first 14 characters.
            byte[] abText = TypeConversion.abStringToDPT16("Living room 1st floor");
            Assert.Equal(14, abText.Length);
            Assert.Equal("Living room 1s", TypeConversion.strDPT16ToString(abText));
            Assert.Equal("Hall", TypeConversion.strDPT16ToString(TypeConversion.abStringToDPT16("Hall")));

            // 25% of 255 is 63.75, stored as 64; 64 back is about 25.1 by plain division, yet
            // exactly 25.0 is expected.
            Assert.Equal(new byte[] { 64 }, TypeConversion.abPercentToByteArray(25));
            Assert.Equal(25.0, TypeConversion.dByteToPercent(64));
            // 120% is held to the top byte, which reads back as 100.
            Assert.Equal(100.0, TypeConversion.dByteToPercent(TypeConversion.abPercentToByteArray(120)[0]));
        }
    }
}
