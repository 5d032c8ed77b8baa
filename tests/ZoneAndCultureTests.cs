/*
 * xUnit tests for a reader of time-zone rule text, for parsing of zone times, for listing the
 * months of a date range, and for a culture manager with its language-keyed strings, expressions
 * and culture converter. The reader tests feed text through a StringReader into the reader's
 * constructor, so parsing and any error happen there. The culture tests build a manager through
 * CreateCultureManager and dispose it with using. The tests share no state besides the ZoneInfo
 * constant.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Privivan.Globalization;
using Xunit;

namespace ImagePrint.Tests
{
    public class ZoneAndCultureTests
    {
        /// <summary>
        /// Holds four Rule lines, two Zone lines, a Link and a Leap. Each Zone line ends in an
        /// until field, so it is followed by a continuation line that starts with tabs. A comment
        /// line and a blank line are included too.
        /// </summary>
        private const string ZoneInfo =
            "# Rule NAME FROM TO - IN ON AT SAVE LETTER/S\n" +
            "Rule\tEU\t1981\tmax\t-\tMar\tlastSun\t 1:00u\t1:00\tS\n" +
            "Rule\tEU\t1996\tmax\t-\tOct\tlastSun\t 1:00u\t0\t-\n" +
            "Rule\tJordan\t2014\t2021\t-\tMar\tlastThu\t24:00\t1:00\tS\n" +
            "Rule\tUS\t2007\tmax\t-\tMar\tSun>=8\t2:00\t1:00\tD\n" +
            "\n" +
            "Zone\tEurope/Berlin\t0:53:28 -\tLMT\t1893 Apr\n" +
            "\t\t\t1:00\tEU\tCE%sT\n" +
            "Zone America/New_York\t-4:56:02 -\tLMT\t1883 Nov 18 12:03:58\n" +
            "\t\t\t-5:00\tUS\tE%sT\n" +
            "Link\tEurope/Berlin\tEurope/Busingen\n" +
            "Leap\t2016\tDec\t31\t23:59:60\t+\tS\n";

        [Fact]
        public void ZoneInfoReaderReadsRulesZonesContinuationsLinksAndLeaps()
        {
            // The constructor reads the whole text at once.
            var objReader = new TzZoneAndRuleFileReader(new StringReader(ZoneInfo));

            Assert.Equal(4, objReader.Rules.Count);
            // Two zone lines, each with one continuation that keeps the zone's name.
            Assert.Equal(new[] { "Europe/Berlin", "Europe/Berlin", "America/New_York", "America/New_York" }, objReader.Zones.Select(o => o.ZoneName));
            Assert.Equal("Europe/Busingen", Assert.Single(objReader.Links).To);
            // The Leap entry is the twelfth line of ZoneInfo once the comment line and the blank
            // line are counted, so line numbers start at 1 and count every line.
            Assert.Equal(12, Assert.Single(objReader.Leaps).LineNumber);
        }

        [Theory]
        [InlineData("Rule EU 1981 max - Mar lastSun 1:00u 1:00\n")]              // a field short
        [InlineData("Rule EU 1981 max - Mar Sun<8 1:00u 1:00 S\n")]              // "<" without "="
        [InlineData("Rule EU 1990 1981 - Mar lastSun 1:00u 1:00 S\n")]           // from after to
        [InlineData("Zone Europe/Berlin 0:53:28 - LMT \"1893\n")]                // open quote
        public void ZoneInfoReaderRefusesMalformedLines(string strText)
        {
            // ThrowsAny also accepts derived exception types, so the four cases need not fail with
            // the same exception type.
            Assert.ThrowsAny<Exception>(() => new TzZoneAndRuleFileReader(new StringReader(strText)));
        }

        [Fact]
        public void ZoneInfoReaderRefusesARuleWhileAZoneAwaitsItsContinuation()
        {
            // The Zone line has an until field, so the reader waits for a continuation. The
            // comment line between them does not end that wait, and the Rule line must throw
            // exactly ApplicationException.
            const string strText = "Zone Europe/Berlin 0:53:28 - LMT 1893 Apr\n# comment\nRule EU 1981 max - Mar lastSun 1:00u 1:00 S\n";

            Assert.Throws<ApplicationException>(() => new TzZoneAndRuleFileReader(new StringReader(strText)));
        }

        [Fact]
        public void ZoneInfoTimesMayLeaveOutPartsAndPassMidnight()
        {
            // MinimumOptionalDigits lets the minutes and seconds be left out, as the "2" case
            // below shows.
            const ETimeFormatOptions intOptions = ETimeFormatOptions.HoursMinutesSeconds | ETimeFormatOptions.MinimumOptionalDigits;

            Assert.Equal(TimeSpan.FromHours(2), TimeUtility.ParseTimeSpan("2", CultureInfo.InvariantCulture, intOptions));
            // 24:00 is accepted even though it is a full day. The Jordan rule in ZoneInfo uses it
            // as its AT time.
            Assert.Equal(TimeSpan.FromHours(24), TimeUtility.ParseTimeSpan("24:00", CultureInfo.InvariantCulture, intOptions));
            // The sign applies to every part, so "-0:25:21" gives minus 25 minutes and minus 21
            // seconds.
            Assert.Equal(new TimeSpan(0, -25, -21), TimeUtility.ParseTimeSpan("-0:25:21", CultureInfo.InvariantCulture, intOptions | ETimeFormatOptions.Intervals));
            // Without the Intervals flag, a negative time gives null rather than an exception.
            Assert.Null(TimeUtility.ParseTimeSpan("-1:00", CultureInfo.InvariantCulture, intOptions));
            // A minutes value of 60 is out of range and gives null.
            Assert.Null(TimeUtility.ParseTimeSpan("2:60", CultureInfo.InvariantCulture, intOptions));
        }

        [Fact]
        public void MonthsOfARangeAndTheIntervalOfAMonth()
        {
            var objCalendar = new GregorianCalendar();

            // Partial months at both ends count, so 15 January to 3 March gives January, February
            // and March.
            var arrMonths = DateTimeUtility.GetMonths(objCalendar, new DateTime(2024, 1, 15), new DateTime(2024, 3, 3)).ToArray();
            DateTimeInterval objFebruary = arrMonths[1].GetInterval();

            Assert.Equal(new[] { 1, 2, 3 }, arrMonths.Select(objMonth => objMonth.Month).ToArray());
            Assert.Equal(new DateTime(2024, 2, 1), objFebruary.Start);
            // 2024 is a leap year, so February ends on the 29th. Finish is the last whole second
            // of that day, not the next midnight.
            Assert.Equal(new DateTime(2024, 2, 29, 23, 59, 59), objFebruary.Finish);
            // The months are Gregorian whatever calendar is given (a Hijri month has 29 or 30 days).
            Assert.Equal(new DateTime(2024, 1, 31, 23, 59, 59), DateTimeUtility.GetMonths(new HijriCalendar(), new DateTime(2024, 1, 15), new DateTime(2024, 1, 20)).Single().LastDay);
        }

        /// <summary>
        /// en-US is both the first supported culture and the neutral culture.
        /// </summary>
        private static CultureManager CreateCultureManager()
        {
            var objManager = new CultureManager();
            objManager.SupportedCultures.Add(CultureInfo.GetCultureInfo("en-US"));
            objManager.SupportedCultures.Add(CultureInfo.GetCultureInfo("de-DE"));
            objManager.NeutralCulture = CultureInfo.GetCultureInfo("en-US");
            return objManager;
        }

        [Fact]
        public void CultureManagerFallsBackToTheFirstSupportedCultureAndFindsCulturesByName()
        {
            using (CultureManager objManager = CreateCultureManager())
            {
                // No culture has been set yet. Because the first supported culture and the neutral
                // culture are both en-US, this line cannot tell those two fallbacks apart.
                Assert.Equal("en-US", objManager.CurrentCulture.Name);
                // With the Name option the match ignores case, so "DE-de" finds de-DE.
                Assert.True(objManager.SupportedCultures.TryGetItem("DE-de", ECultureInfoFindOptions.Name, out CultureInfo objFound));
                Assert.Equal("de-DE", objFound.Name);
                // With None, even an exact name finds nothing.
                Assert.False(objManager.SupportedCultures.TryGetItem("de-DE", ECultureInfoFindOptions.None, out CultureInfo objNone));

                // Clearing an explicit culture raises the event with no culture, which throws after
                // the field is cleared, so the fallback applies again.
                objManager.CurrentCulture = objFound;
                Assert.Throws<ArgumentNullException>(() => objManager.CurrentCulture = null);
                Assert.Equal("en-US", objManager.CurrentCulture.Name);
            }
        }

        [Fact]
        public void GlobalizedStringReadsTheCurrentLanguageElseTheNeutralOne()
        {
            using (CultureManager objManager = CreateCultureManager())
            {
                var objString = new GlobalizedString();
                // The current culture is still en-US here, so "Hello" is stored under en-US.
                objString.SetValue(objManager, "Hello");
                objManager.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");

                // de-DE has no text yet, so the neutral en-US text is returned.
                Assert.Equal("Hello", objString.GetValue(objManager));

                objString.SetValue(objManager, "Hallo");
                GlobalizedString objCopy = objString.Clone();
                // Values are keyed by the culture's LCID cast to ELocale.
                objCopy.Values[(ELocale)CultureInfo.GetCultureInfo("de-DE").LCID].Text = "Servus";

                // Changing the clone leaves the original's de-DE text as it was.
                Assert.Equal("Hallo", objString.GetValue(objManager));
                // One entry each for en-US and de-DE.
                Assert.Equal(2, objString.Values.Count);
                // fr-FR has no entry, so the default result is an empty string and the option
                // below turns it into null.
                Assert.Equal(string.Empty, objString.GetValue(CultureInfo.GetCultureInfo("fr-FR"), null));
                Assert.Null(objString.GetValue(CultureInfo.GetCultureInfo("fr-FR"), null, EGlobalizedStringGetValueOptions.ReturnNullIfNotExists));
            }
        }

        [Fact]
        public void GlobalizedExpressionSwitchesToAnExpressionOnALeadingEqualsSign()
        {
            using (CultureManager objManager = CreateCultureManager())
            {
                var objExpression = new GlobalizedExpression();
                // The leading "=" and the space after it are dropped. The "=" that follows is kept
                // as part of the expression text.
                objExpression.SetValue(objManager, "= =a+b");

                Assert.Equal(EValueType.Expression, objExpression.EvalType);
                Assert.Equal("=a+b", objExpression.GetValue(objManager));

                // Text without a leading "=" switches the type back to Text.
                objExpression.SetValue(objManager, "plain");
                Assert.Equal(EValueType.Text, objExpression.EvalType);
                Assert.Equal("plain", objExpression.GetValue(objManager));
            }
        }

        /// <summary>
        /// Answers only service requests for ICultureManager. Every other member returns null, true
        /// or does nothing.
        /// </summary>
        private sealed class CultureManagerContext : ITypeDescriptorContext
        {
            private readonly ICultureManager m_objManager;
            public CultureManagerContext(ICultureManager objManager) { m_objManager = objManager; }
            public IContainer Container { get { return null; } }
            public object Instance { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public object GetService(Type objServiceType) { return objServiceType == typeof(ICultureManager) ? m_objManager : null; }
        }

        [Fact]
        public void CultureConverterOffersOnlyTheSupportedCultures()
        {
            using (CultureManager objManager = CreateCultureManager())
            {
                var objConverter = new CultureManagerCultureInfoConverter();
                var objContext = new CultureManagerContext(objManager);

                var arrValues = objConverter.GetStandardValues(objContext).Cast<CultureInfo>().Select(objCulture => objCulture.Name).ToArray();

                // The values come back in the order the cultures were added.
                Assert.Equal(new[] { "en-US", "de-DE" }, arrValues);
                // True means only the listed cultures may be chosen.
                Assert.True(objConverter.GetStandardValuesExclusive(objContext));
                // Conversion ignores case, so "de-de" gives de-DE.
                Assert.Equal("de-DE", ((CultureInfo)objConverter.ConvertFrom(objContext, CultureInfo.InvariantCulture, "de-de")).Name);
            }
        }
    }
}
