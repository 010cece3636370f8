/*
 * Pins the conversion rules of StaticConvert: null, DBNull and "" all count as empty, and every As
 * method turns them into its type's empty value. German and English yes/no words read as 1 or 0,
 * and other text parses as a number or falls back to the empty value. The remaining tests cover
 * AsString's enum and length handling, AsDateTime on year one, and the string helpers Append and
 * LeftStr.
 */
using System;
using System.IO;
using Xunit;

namespace LordeTix.Server.Plugin.Tests
{
    public class StaticConvertTests
    {
        [Fact]
        public void NullDbNullAndEmptyStringGiveEmptyValue()
        {
            // Each of the three empty forms is run through every converter.
            foreach (object value in new object[] { null, DBNull.Value, "" })
            {
                Assert.True(StaticConvert.IsEmpty(value));
                Assert.Equal("", StaticConvert.AsString(value));
                Assert.Equal(0, StaticConvert.AsInteger(value));
                Assert.Null(StaticConvert.AsIntegerOrNull(value));
                Assert.Equal(0.0, StaticConvert.AsDouble(value));
                Assert.Equal(0m, StaticConvert.AsDecimal(value));
                Assert.Equal(0, StaticConvert.AsByte(value));
                // MinValue is the empty date and AsBinary gives null, not an empty array.
                Assert.Equal(DateTime.MinValue, StaticConvert.AsDateTime(value));
                Assert.False(StaticConvert.AsBoolean(value));
                Assert.Equal(0, StaticConvert.AsBit(value));
                Assert.Null(StaticConvert.AsBinary(value));
            }
            // Whitespace is not empty; only "" is.
            Assert.False(StaticConvert.IsEmpty(" "));
        }

        /// <summary>
        /// Mixed and upper case both match, so the word check ignores case.
        /// </summary>
        [Theory]
        [InlineData("Ja", 1)]
        [InlineData("WAHR", 1)]
        [InlineData("true", 1)]
        [InlineData("nein", 0)]
        [InlineData("Falsch", 0)]
        [InlineData("FALSE", 0)]
        public void YesNoWordsCountAsOneAndZero(string word, int expected)
        {
            Assert.Equal(expected, StaticConvert.AsInteger(word));
            // AsIntegerOrNull gives 1 or 0 for these words, not null.
            Assert.Equal(expected, StaticConvert.AsIntegerOrNull(word));
            Assert.Equal(expected == 1, StaticConvert.AsBoolean(word));
            Assert.Equal(expected, StaticConvert.AsBit(word));
        }

        [Fact]
        public void OtherTextConvertsAsNumberOrEmptyValue()
        {
            Assert.Equal(42, StaticConvert.AsInteger("42"));
            // "vielleicht" is neither a number nor a yes/no word: AsInteger gives 0,
            // AsIntegerOrNull null, AsBoolean false, while the number 2 reads as true.
            Assert.Equal(0, StaticConvert.AsInteger("vielleicht"));
            Assert.Null(StaticConvert.AsIntegerOrNull("vielleicht"));
            Assert.True(StaticConvert.AsBoolean("2"));
            Assert.False(StaticConvert.AsBoolean("vielleicht"));
        }

        [Fact]
        public void AsStringWritesEnumAsNumberAndCutsToMaximumLength()
        {
            // FileAccess.Write has the value 2, so an enum is written as its number, not its name.
            Assert.Equal("2", StaticConvert.AsString(FileAccess.Write));
            // A maximum length of 3 cuts to "abc", while 0 means no limit.
            Assert.Equal("abc", StaticConvert.AsString("abcdef", 3));
            Assert.Equal("abcdef", StaticConvert.AsString("abcdef", 0));
        }

        [Fact]
        public void AsDateTimeTurnsYearOneIntoMinValue()
        {
            // A time on 1 January of year one still becomes MinValue, losing its time of day,
            // while a real date keeps its time.
            Assert.Equal(DateTime.MinValue, StaticConvert.AsDateTime(new DateTime(1, 1, 1, 12, 0, 0)));
            Assert.Equal(new DateTime(2026, 1, 1, 12, 0, 0), StaticConvert.AsDateTime(new DateTime(2026, 1, 1, 12, 0, 0)));
        }

        [Fact]
        public void AppendUsesSeparatorOnlyBetweenParts()
        {
            // The default separator is CR LF, and a null or empty part adds no separator.
            Assert.Equal("a\r\nb", StaticConvert.Append("a", "b"));
            Assert.Equal("a;b", StaticConvert.Append("a", "b", ";"));
            Assert.Equal("b", StaticConvert.Append(null, "b"));
            Assert.Equal("a", StaticConvert.Append("a", ""));
        }

        [Fact]
        public void LeftStrCutsToLength()
        {
            // A string shorter than the length comes back whole, and null gives "".
            Assert.Equal("ab", StaticConvert.LeftStr("abc", 2));
            Assert.Equal("ab", StaticConvert.LeftStr("ab", 5));
            Assert.Equal("", StaticConvert.LeftStr(null, 2));
        }
    }
}
