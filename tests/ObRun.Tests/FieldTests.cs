/*
 * Checks the runtime field types on their own: integer arithmetic and comparison, the empty state
 * and how it compares, fixed-decimal division, parsing under a comma-decimal culture, date
 * construction, and the values of fields built without data. The test that changes the thread's
 * culture restores it in finally.
 */
using System;
using System.Globalization;
using System.Threading;
using ObRun.ObRTTypes;
using Xunit;

namespace ObRun.Tests
{
    public class FieldTests
    {
        [Fact]
        public void IntegerArithmeticAndComparison()
        {
            // The result of add is held as ObField, so only the base-class comparison methods are
            // called on it.
            ObField sum = new ObIntFld(40).add(new ObIntFld(2));
            Assert.True(sum.isEqual(new ObIntFld(42)));
            Assert.True(sum.isGreaterThan(new ObIntFld(41)));
        }

        [Fact]
        public void EmptyStateIsKeptAndCleared()
        {
            ObIntFld f = new ObIntFld(5);
            Assert.False(f.isEmpty());
            f.setEmpty();
            Assert.True(f.isEmpty());
        }

        [Fact]
        public void StatedAndPlainFieldsWithTheSameValueAreEqualAndNotUnequal()
        {
            ObIntFld empty = new ObIntFld(5);
            empty.setEmpty();
            // Each pair holds a field marked empty and a plain one: an emptied ObIntFld(5) must
            // compare equal to 0, like an ObDblFld built with ObField.EMPTY against a plain 0.
            ObField[][] pairs = { new ObField[] { empty, new ObIntFld(0) }, new ObField[] { new ObDblFld(0, ObField.EMPTY), new ObDblFld(0) } };
            foreach (ObField[] pair in pairs)
            {
                Assert.True(pair[0].isEqual(pair[1]));
                Assert.False(pair[0].isNotEqual(pair[1]));
            }
        }

        [Fact]
        public void FixedDecimalDividesToMoreThanSevenAndReadsCommaCultureText()
        {
            // 100 / 4 = 25 at 10 digits and 2 decimals, compared exactly.
            Assert.True(new ObFixedDecFld("100", 10, 2).divide(new ObFixedDecFld("4", 10, 2)).isEqual(new ObFixedDecFld("25", 10, 2)));

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses the comma as its decimal separator, so "12,5" must parse as 12.5. The old
            // culture comes back in finally so later tests on this thread are unaffected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                ObFixedDecFld f = new ObFixedDecFld("0", 10, 2);
                f.fromString("12,5");
                Assert.Equal(12.5m, f.Value);
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void DateFromYearMonthDayComparesAndEmpties()
        {
            ObDateFld date = new ObDateFld(2026, 12, 14);
            Assert.True(date.isEqual(new ObDateFld(new DateTime(2026, 12, 14))));
            date.setEmpty();
            Assert.True(date.isEmpty());
        }

        [Fact]
        public void FieldsWithoutDataGiveTextAndDatabaseValues()
        {
            Assert.Equal("", new ObBlobFld("").ToString());
            // The database value of a time field built without data is the date 1970-01-01, not
            // DBNull.
            Assert.Equal(new DateTime(1970, 1, 1), new ObTimeFld().DataForOLEDB);
        }
    }
}
