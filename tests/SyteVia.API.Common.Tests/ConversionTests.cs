/*
 * Pins down the lenient converters. SafeValue and DbSafeValue turn text, nulls and DBNull into
 * typed values, or into a default instead of throwing. StringUtility removes repeated words and
 * characters XML cannot hold, and checks for numbers.
 */
using System;
using Xunit;

namespace SyteVia.API.Common.Tests
{
    public class ConversionTests
    {
        [Fact]
        public void SafeValue_Bool_ReadsWordsAndNumbers()
        {
            // Words are read with surrounding spaces trimmed and case ignored; a number counts as
            // true unless it is zero, so "-2" is true.
            Assert.True(SafeValue.Bool(" yes "));
            Assert.False(SafeValue.Bool("No", true));
            Assert.True(SafeValue.Bool("OK"));
            Assert.False(SafeValue.Bool("cancel", true));
            Assert.True(SafeValue.Bool("-2"));
            Assert.False(SafeValue.Bool("0", true));
            // Text that is neither a known word nor a number gives the supplied default, here
            // true.
            Assert.True(SafeValue.Bool("maybe", true));
            Assert.Null(SafeValue.NullableBool(DBNull.Value));
        }

        [Fact]
        public void SafeValue_GivesTheDefaultForWhatItCannotConvert()
        {
            Assert.Equal(12, SafeValue.Integer("12"));
            // Without a supplied default, a failed conversion gives -1 for an integer, MinValue
            // for a time span, Empty for a Guid, and null for a Uri or Version.
            Assert.Equal(-1, SafeValue.Integer("twelve"));
            Assert.Equal(-1, SafeValue.Integer(null));
            Assert.Equal(new TimeSpan(1, 2, 3), SafeValue.TimeSpan("01:02:03"));
            Assert.Equal(TimeSpan.MinValue, SafeValue.TimeSpan("soon"));
            Assert.Equal(new Guid("6f9619ff-8b86-d011-b42d-00c04fc964ff"), SafeValue.Guid("6f9619ff-8b86-d011-b42d-00c04fc964ff"));
            Assert.Equal(Guid.Empty, SafeValue.Guid("not a guid"));
            Assert.Equal(new Uri("http://example.com/a"), SafeValue.Uri("http://example.com/a"));
            Assert.Null(SafeValue.Uri("not a uri"));
            Assert.Equal(new Version(1, 2, 3), SafeValue.Version("1.2.3"));
            Assert.Null(SafeValue.Version("one"));
            Assert.Equal(DayOfWeek.Monday, SafeValue.Enum<DayOfWeek>("monday"));
            Assert.Equal(DayOfWeek.Friday, SafeValue.Enum("someday", DayOfWeek.Friday));
        }

        [Fact]
        public void DbSafeValue_GivesTheDefaultForNullsAndHoldsSqlDatesInRange()
        {
            Guid fallback = Guid.NewGuid();

            Assert.Equal(0, DbSafeValue.Integer(DBNull.Value));
            Assert.Equal(7, DbSafeValue.Integer(null, 7));
            Assert.Equal(5, DbSafeValue.Integer("5"));
            Assert.Equal("", DbSafeValue.String(DBNull.Value));
            Assert.Equal(fallback, DbSafeValue.Guid(Guid.Empty, fallback));
            // Guid.Empty and DateTime.MinValue are taken as no value and become DBNull.
            Assert.Equal(DBNull.Value, DbSafeValue.NullableGuid(Guid.Empty));
            Assert.Equal(DBNull.Value, DbSafeValue.NullableDateTime(DateTime.MinValue));
            // SqlDateTime holds dates inside the SQL Server datetime range of 1753-01-01 to
            // 9999-12-31 23:59:59.997: an earlier date moves up to the lower bound, and the last
            // millisecond moves down to 997.
            Assert.Equal(new DateTime(1753, 1, 1), DbSafeValue.SqlDateTime(new DateTime(1500, 6, 1)));
            Assert.Equal(new DateTime(9999, 12, 31, 23, 59, 59, 997), DbSafeValue.SqlDateTime(new DateTime(9999, 12, 31, 23, 59, 59, 999)));
            Assert.Equal(new DateTime(2010, 5, 6), DbSafeValue.SqlDateTime(new DateTime(2010, 5, 6)));
            Assert.Equal(new DateTime(1753, 1, 1), DbSafeValue.SqlDateTime(null, DateTime.MinValue));
        }

        [Fact]
        public void StringUtility_CleansStrings()
        {
            Assert.Equal("the cat sat", StringUtility.RemoveDuplicateWords(" the The cat sat sat "));
            // The control character U+0001, the noncharacter U+FFFE and the lone surrogate U+D800
            // are removed, while tab and newline stay.
            Assert.Equal("a\tb\nc", StringUtility.RemoveInvalidXmlCharacters("a\u0001\t\uFFFEb\n\uD800c"));
            Assert.Equal("", StringUtility.RemoveInvalidXmlCharacters(null));
            Assert.True(StringUtility.IsNumericString("12.5"));
            Assert.False(StringUtility.IsNumericString("12a"));
            Assert.False(StringUtility.IsNumericString(""));
        }
    }
}
