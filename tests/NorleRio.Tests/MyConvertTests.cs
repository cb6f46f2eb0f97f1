/*
 * Checks myConvert's lenient conversions: null and DBNull fall back to a default, out-of-range
 * doubles clamp, DateTime values map to numbers and back, and time text is read in several
 * formats.
 */
using System;
using System.Data;
using NorleRio;
using Xunit;

namespace NorleRio.Tests
{
    public class MyConvertTests
    {
        static readonly DateTime When = new DateTime(2026, 5, 4, 13, 45, 0);

        [Fact]
        public void ToStringGivesDefaultForNullAndDBNull()
        {
            Assert.Equal(string.Empty, myConvert.ToString(null));
            Assert.Equal("none", myConvert.ToString(DBNull.Value, "none"));
            Assert.Equal("42", myConvert.ToString(42));
        }

        [Fact]
        public void ToBooleanReadsOneAndZero()
        {
            Assert.True(myConvert.ToBoolean("1"));
            Assert.False(myConvert.ToBoolean('0', true));
            // Surrounding spaces and letter case do not stop "true" from being read.
            Assert.True(myConvert.ToBoolean(" TRUE "));
            Assert.True(myConvert.ToBoolean("yes", true));
            // "2" is neither one nor zero and gives false.
            Assert.False(myConvert.ToBoolean("2"));
            // DBNull gives the supplied default.
            Assert.True(myConvert.ToBoolean(DBNull.Value, true));
            // A nonzero number reads as true.
            Assert.True(myConvert.ToBoolean(7));
            Assert.True(myConvert.ToBoolean(When, true));
        }

        [Fact]
        public void ToInt32ClampsDoublesAndRejectsDecimalText()
        {
            // Doubles beyond the Int32 range clamp to its limits instead of overflowing.
            Assert.Equal(Int32.MaxValue, myConvert.ToInt32(3e9));
            Assert.Equal(Int32.MinValue, myConvert.ToInt32(-3e9));
            // 2.5 gives 2 while 3.5 gives 4, which matches rounding half to even.
            Assert.Equal(2, myConvert.ToInt32(2.5));
            Assert.Equal(4, myConvert.ToInt(3.5));
            // Text with a decimal point is not parsed, so the default -1 comes back.
            Assert.Equal(-1, myConvert.ToInt32("12.5", -1));
            Assert.Equal(1, myConvert.ToInt32(true));
            Assert.Equal(9, myConvert.ToInt(null, 9));
            // Unlike the double 3e9 above, the float 5e9 does not clamp and gives the default -1.
            Assert.Equal(-1, myConvert.ToInt32(5e9f, -1));
        }

        [Fact]
        public void ToInt64ClampsDoubles()
        {
            Assert.Equal(Int64.MaxValue, myConvert.ToInt64(1e19));
            Assert.Equal(Int64.MinValue, myConvert.ToInt64(-1e19));
            Assert.Equal(7L, myConvert.ToInt64(DBNull.Value, 7));
            Assert.Equal(123L, myConvert.ToInt64("123"));
        }

        [Fact]
        public void DateTimeGoesToMinutesOrMillisecondsAndBack()
        {
            // A DateTime becomes whole minutes since 1 January of year one: its ticks divided by
            // TicksPerMinute.
            Assert.Equal(When.Ticks / TimeSpan.TicksPerMinute, myConvert.ToInt64(When));
            // The Int32 and double forms both convert back to the same instant; When has zero
            // seconds.
            Assert.Equal(When, myConvert.ToDateTime(myConvert.ToInt32(When)));
            Assert.Equal(When, myConvert.ToDateTime(myConvert.ToDouble(When)));
            // The decimal form counts milliseconds since DateTime.MinValue: one second gives 1000.
            Assert.Equal(1000m, myConvert.ToDecimal(DateTime.MinValue.AddSeconds(1)));
            Assert.Equal(2.5m, myConvert.ToDecimal(null, 2.5m));
            Assert.Equal(When, myConvert.ToDateTime(DBNull.Value, When));
            // A time-only format leaves the date at 1 January of year one.
            Assert.Equal(new DateTime(1, 1, 1, 7, 5, 0), myConvert.StrToDate("0705", "HHmm"));
            Assert.Equal(When, myConvert.ToDateTime("nonsense", When));
        }

        [Fact]
        public void ToTimeReadsItsFormats()
        {
            DateTime day = new DateTime(2026, 2, 3, 22, 0, 0);
            // The date comes from day, and its 22:00 time is replaced; a single-digit hour is
            // accepted.
            Assert.Equal(new DateTime(2026, 2, 3, 7, 5, 0), myConvert.ToTime("7:05", day));
            Assert.Equal(new DateTime(2026, 2, 3, 12, 30, 15), myConvert.ToTime("12:30:15", day));
            // The six digits give 12:30 with zero seconds, not 20:12:30.
            Assert.Equal(new DateTime(2026, 2, 3, 12, 30, 0), myConvert.ToTime("201230", day));
            // Unreadable text gives midnight on day's date.
            Assert.Equal(new DateTime(2026, 2, 3), myConvert.ToTime("ab", day));
        }

        [Fact]
        public void AsciiToIntPacksThreeCharacters()
        {
            // The first character goes into bits 16 to 23 and the second into bits 8 to 15: 65 ×
            // 65536 + 66 × 256 = 4276736, with a zero low byte for the missing third character.
            Assert.Equal(65 * 65536 + 66 * 256, myConvert.AsciiToInt("AB"));
            // Characters after the third are ignored.
            Assert.Equal(myConvert.AsciiToInt("ABC"), myConvert.AsciiToInt("ABCD"));
            Assert.Equal(myConvert.AsciiToInt("A\0\0"), myConvert.AsciiToInt('A'));
            Assert.Equal(0, myConvert.AsciiToInt(string.Empty));
            // An int is not packed; the default comes back.
            Assert.Equal(5, myConvert.AsciiToInt(12, 5));
        }

        [Fact]
        public void DataTableToStringArrayStartsWithColumnNames()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("name", typeof(string));
            dt.Rows.Add(1, "one");
            dt.Rows.Add(2, DBNull.Value);
            string[][] res = myConvert.DataTableToStringArray(dt);
            // The first row holds the column names; values come back as text, and DBNull becomes
            // the empty string.
            Assert.Equal(new[] { new[] { "id", "name" }, new[] { "1", "one" }, new[] { "2", "" } }, res);
            Assert.Empty(myConvert.DataTableToStringArray(null));
        }
    }
}
