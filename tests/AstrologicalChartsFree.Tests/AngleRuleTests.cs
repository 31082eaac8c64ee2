using System;
using System.Globalization;
using System.Threading;
using AstrologicalChartsFree;
using SQLite;
using Xunit;

namespace AstrologicalChartsFree.Tests
{
    /// <summary>
    /// The angle, time and text rules every chart, table and date search rests on.
    /// </summary>
    public class AngleRuleTests
    {
        [Fact]
        public void AnglesWrapIntoTheCircleAndDifferencesIntoHalfTurns()
        {
            // The circle is half-open: -10 wraps to 350, and a full 360 comes back as 0.
            Assert.Equal(350, StaticAstroData.ToAngle360(-10.0), 9);
            Assert.Equal(0, StaticAstroData.ToAngle360(360.0), 9);
            Assert.Equal(10.5, (370.5).ToAngle360(), 9);
            // In float, 360 − 0.00001 rounds to 360 (one step there is about 0.00003), so the wrap
            // must still land below 360.
            Assert.InRange((-0.00001f).ToAngle360(), 0f, 359.99999f);

            // Differences fall in (-180, 180]: 350 is -10, and an exact half turn of -180 comes
            // out as +180.
            Assert.Equal(-10f, StaticAstroData.ToDelta360(350.0), 4);
            Assert.Equal(10f, (-350f).ToDelta360(), 4);
            Assert.Equal(180f, StaticAstroData.ToDelta360(-180.0), 4);

            // The vertex is turned when it falls east of the MC, whatever side of 0° the two are.
            Assert.True(StaticAstroData.IsLeftToLine(20, 350));
            Assert.False(StaticAstroData.IsLeftToLine(300, 10));
        }

        [Fact]
        public void MidpointsAndInterpolationTakeTheShortArcAcrossZero()
        {
            Assert.Equal(0, StaticAstroData.GetMidpoint(350.0, 10.0), 6);
            // A plain average would give 175; the short arc from 340 to 10 passes through 355.
            Assert.Equal(355f, StaticAstroData.GetMidpoint(10f, 340f), 3);
            Assert.Equal(0f, StaticAstroData.GetAngleBetween(350f, 10f, 0.5f), 3);
            // Times wrap on the 24-hour clock, so halfway from 23:30 to 00:30 is 0, not 12.
            Assert.Equal(0f, StaticAstroData.GetTimeBetween(23.5f, 0.5f, 0.5f), 3);

            // The composite chart's angles are the midpoints of the two charts' angles.
            var h1 = new Houses(0, 350, 80, 110, 140, 290, 320, 170);
            var h2 = new Houses(0, 10, 100, 130, 160, 310, 340, 190);
            var mid = new Houses(h1, h2);
            Assert.Equal(0, mid.Mc, 6);
            Assert.Equal(90, mid.Asc, 6);
            Assert.Equal(0, mid.Ax, 6);
        }

        [Fact]
        public void AntisciaMirrorAcrossTheSolsticeAndEquinoxAxes()
        {
            // Mirroring across 90 gives 180 − x: 10 becomes 170, and 280 becomes -100, wrapped to
            // 260.
            Assert.Equal(170, StaticAstroData.GetAntis(10, 90), 9);
            Assert.Equal(260, StaticAstroData.GetAntis(280, 90), 9);
            Assert.Equal(350, StaticAstroData.GetAntis(10, 0), 9);
            Assert.Equal(0, StaticAstroData.GetAntis(0, 0), 9);
        }

        [Fact]
        public void DegreeTextCutsRatherThanRoundsAndOffsetsKeepTheirSign()
        {
            // 3.999° is 3°59.94', shown as 59' and not rounded up to 4°00'.
            Assert.Equal("3°59'", StaticAstroData.ToDegreeMinute(3.999));
            // A whole minute kept as a float, as a city's coordinate (44°47' is 44.78333282).
            Assert.Equal("44°47'E", StaticAstroData.ToLngString(44 + 47 / 60f));
            Assert.Equal("12°30'00\"", StaticAstroData.ToDegreeMinuteSecond(12.5));
            // 0.9856° is 59.136', so 59' and 8.16", cut to 08"; the sign stays even with 0 whole
            // degrees.
            Assert.Equal("-0°59'08\"", StaticAstroData.ToPlusMinusDegreeMinuteSecond(-0.9856));
            // Degrees within the sign: 245.5 − 240 = 5.5.
            Assert.Equal("5°30'", StaticAstroData.ToDegreeMinuteShort(245.5));
            Assert.Equal("-5:30", StaticAstroData.ToStringGmt(-5.5));
            Assert.Equal("+3:00", StaticAstroData.ToStringGmt(3));
            Assert.Equal(0.75f, StaticAstroData.ToTimeNumber(TimeSpan.FromHours(18)), 6);
        }

        [Fact]
        public void SqlDatesAreInvariantTextThatSqliteDatetimeReads()
        {
            // The thread's culture is put back in finally, so later tests on the thread keep their
            // own.
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                // A culture with another calendar and other digits must not leak into the SQL.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("fa-IR");
                var dt = new DateTime(2000, 1, 5, 7, 8, 9);
                string text = StaticAstroData.ToDateSqlite(dt);
                Assert.Equal("2000-01-05 07:08:09", text);
                using (var con = new SQLiteConnection(":memory:", false))
                {
                    // SQLite's datetime() gives NULL for text it cannot read, so getting the same
                    // text back shows the format is one it accepts.
                    Assert.Equal(text, con.ExecuteScalar<string>("SELECT datetime(?)", text));
                    Assert.Equal(StaticAstroData.ToDateTimeSqlite(dt), con.ExecuteScalar<string>("SELECT datetime(?)", StaticAstroData.ToDateTimeSqlite(dt)));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
