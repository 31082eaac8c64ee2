using System;
using System.IO;
using System.Linq;
using AstrologicalChartsFree;
using Xunit;

// The app keeps its state in statics (settings, data contexts, the charts), so test classes that
// touch it must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AstrologicalChartsFree.Tests
{
    /// <summary>
    /// Rules of the chart itself, run in-process against the app's classes and the generated
    /// databases: signs, houses, exact aspects and mirror points, and one whole chart.
    /// </summary>
    public class ChartRuleTests
    {
        /// <summary>
        /// The personal folder must hold the databases before the settings or a data context are
        /// first touched; the first test class that touches them fixes the folder for the process.
        /// </summary>
        static ChartRuleTests()
        {
            string home = Path.Combine(Path.GetTempPath(), "astro-logic-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            foreach (string db in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Assets")))
                File.Copy(db, Path.Combine(home, Path.GetFileName(db)));
            if (Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR") == null)
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", home);
            }
        }

        [Fact]
        public void SignsChangeEveryThirtyDegreesAndPositionsAreGivenWithinTheSign()
        {
            Assert.Equal(Zod.Ari, StaticAstroData.GetZodiac(0).Zodiak);
            Assert.Equal(Zod.Ari, StaticAstroData.GetZodiac(29.999).Zodiak);
            Assert.Equal(Zod.Tau, StaticAstroData.GetZodiac(30).Zodiak);
            Assert.Equal(Zod.Psc, StaticAstroData.GetZodiac(359.999).Zodiak);
            Assert.Equal(Zod.Ari, StaticAstroData.GetZodiac(360).Zodiak);
            Assert.Equal(Zod.Psc, StaticAstroData.GetZodiac(-0.5).Zodiak);

            InfoResult end = 29.999.ToDegreeMinuteZod();
            Assert.Equal("29°59'", end.Value);
            Assert.Equal(Zod.Ari, end.Zod.Zodiak);
            InfoResult start = (330f).ToDegreeMinuteZod();
            Assert.Equal("0°00'", start.Value);
            Assert.Equal(Zod.Psc, start.Zod.Zodiak);
        }

        [Fact]
        public void EachHouseRunsFromItsCuspToTheNextAcrossZeroAries()
        {
            HomesBase hb = HomesBase.GetInstance(0);
            hb.SetHousesFrom(new Houses(0, 260, 350, 20, 50, 290, 320, 170));

            Assert.Equal(new double[] { 350, 20, 50, 80, 110, 140, 170, 200, 230, 260, 290, 320 }, hb.AllHoses);
            Assert.Equal(House.Asc, hb.GetHouseSetting(350).Home);
            Assert.Equal(House.Asc, hb.GetHouseSetting(5).Home);
            Assert.Equal(House.IIhome, hb.GetHouseSetting(20).Home);
            Assert.Equal(House.XIIhome, hb.GetHouseSetting(349.9).Home);
            Assert.Equal("I", hb.GetHouseName(359.9));
        }

        [Fact]
        public void ExactAspectsAreFoundAcrossZeroAndMirrorPointsAcrossTheAxes()
        {
            Aspect conjunction = Aspect.ListAspect.First(a => a.Type == AspectType.Asp0);
            Aspect antiscion = Aspect.ListAspect.First(a => a.Type == AspectType.Antis);
            Aspect contraAntiscion = Aspect.ListAspect.First(a => a.Type == AspectType.ContrAntis);

            // Two planets passing each other at 0° Aries meet halfway through the day.
            AspectDelta meet = conjunction.IsAspectingExactly(359, 1, 1, 359);
            Assert.True(meet.IsMidle);
            Assert.Equal(0.5, meet.Part, 6);
            // Opposite planets whose difference wraps at ±180° do not meet.
            Assert.False(conjunction.IsAspectingExactly(0, 180.5, 0, 179.5).IsMidle);
            Assert.True(conjunction.IsAspectingExactly(10, 8, 11).IsMidle);

            // 10° Aries mirrors to 20° Virgo across the solstices and to 20° Pisces across the
            // equinoxes; a planet moving over those points makes the aspect exact.
            Assert.True(antiscion.IsAspectingExactly(10, 169, 171).IsMidle);
            Assert.False(antiscion.IsAspectingExactly(10, 349, 351).IsMidle);
            Assert.True(contraAntiscion.IsAspectingExactly(10, 349, 351).IsMidle);
        }

        [Fact]
        public void ChartOfNoonFirstOfJanuary2000AtGreenwich()
        {
            var natal = new Natal
            {
                Name = "J2000", DateTimeValue = new DateTime(2000, 1, 1, 12, 0, 0), GmtValue = 0, CityId = 1, CatalogId = 1
            };
            StaticAstroData.Ndc.InsertNatal(natal);
            StaticAstroData.SetNatal1(natal);
            StaticAstroData.IsNatal = true;
            StaticAstroData.ChartTypes = 0;

            Assert.False(StaticAstroData.IsDualChart);
            // Saved with the Sun's signs in both zodiacs.
            Assert.Equal(270, natal.ZodTrop);
            Assert.Equal(240, natal.ZodSid);

            EphemeridesMidle eph = StaticAstroData.Eph;
            Assert.Equal(280.37, eph.Sun, 1);
            Assert.Equal(Zod.Cap, StaticAstroData.GetZodiac(eph.Sun).Zodiak);
            Assert.Equal(223.3, eph.Moon, 1);
            Assert.Equal(Zod.Sco, StaticAstroData.GetZodiac(eph.Moon).Zodiak);

            HomesBase hb = StaticAstroData.Hb;
            Assert.Equal(279.6, hb.HousesGroup.Mc, 1);
            Assert.Equal(24.3, hb.HousesGroup.Asc, 1);
            SkyInstance sun = SkyInstance.DictInst[Planet.Sun];
            Assert.Equal(eph.Sun, sun.Value);
            Assert.Equal(House.Mc, hb.GetHouseSetting(sun.Value).Home);

            // The Sun and the Moon, 57° apart, make a sextile.
            Assert.Contains(StaticAstroData.ListAspectInfo.OfType<AspectInfoPlanetNatal>(), a =>
                a.AspectPart.AspectWork.Type == AspectType.Asp60 && a.IsEqualInstances(sun)
                && a.IsEqualInstances(SkyInstance.DictInst[Planet.Moon]));

            // The solar return in force in June 2010 came on 31 December 2009 (about 22h UT): the
            // second chart has the Sun back on its natal longitude.
            StaticAstroData.CurrentDateTime = new DateTime(2010, 6, 1, 12, 0, 0);
            StaticAstroData.SetCicleDates(9);
            try
            {
                StaticAstroData.ChartTypes = 9;
                Assert.True(StaticAstroData.IsDualChart);
                Assert.Equal(new DateTime(2009, 12, 31), StaticAstroData.Eph2.DateId.Date);
                Assert.Equal(eph.Sun, StaticAstroData.Eph2.Sun, 1);
            }
            finally
            {
                StaticAstroData.ChartTypes = 0;
            }
        }
    }
}
