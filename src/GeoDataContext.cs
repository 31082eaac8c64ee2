using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.IO;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Holds three SQLite connections: GeoData for the built-in cities and countries, TzData for
    /// time zones, and NatalData for the user's own towns. City and country names are loaded in
    /// Russian or English, depending on NamedInstance.IsRus.
    /// </summary>
    public class GeoDataContext : IDisposable
    {
        private SQLiteConnection geoCon;
        private SQLiteConnection natalCon;
        private SQLiteConnection tzCon;

        private List<Cities> cities;
        /// <summary>
        /// User-added towns read from NatalData. They are also merged into cities, so both lists
        /// must be changed together.
        /// </summary>
        private List<Cities> towns;
        private List<Countries> countries;
        private List<TimeZones> timeZones;

        #region свойства
        public List<Cities> ListCities
        {
            get { return cities; }
        }

        public List<Countries> ListCountries
        {
            get { return countries; }
        }

        public List<TimeZones> ListTimeZones
        {
            get { return timeZones; }
        }
        #endregion

        private string queryCountry;
        private string queryCity;

        private string dbPath;

        /// <summary>
        /// All lookups are loaded here once, so ListCities, ListCountries and ListTimeZones only
        /// see later changes made through this class.
        /// </summary>
        public GeoDataContext()
        {
            if (NamedInstance.IsRus)
            {
                queryCity = "SELECT IdCity, CountryId, NameRus as Name, Lat, Lng, TimeZoneId FROM Cities";
                queryCountry = "SELECT IdCountry, NameRus as Name FROM Countries";
            }
            else
            {
                queryCity = "SELECT IdCity, CountryId, NameEng as Name, Lat, Lng, TimeZoneId FROM Cities";
                queryCountry = "SELECT IdCountry, NameEng as Name FROM Countries";
            }
            dbPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            geoCon = new SQLiteConnection(Path.Combine(dbPath, "GeoData"), true);
            tzCon = new SQLiteConnection(Path.Combine(dbPath, "TzData"), false);
            natalCon = new SQLiteConnection(Path.Combine(dbPath, "NatalData"), true);
            // Creates the Cities table in NatalData before the user towns are queried, so the
            // query also works on a fresh database.
            natalCon.CreateTable<Cities>();
            cities = GetCities();
            countries = GetCountries().OrderBy(o => o.Name).ToList();
            timeZones = GetTimeZones();
        }

        #region запросы

        private List<Countries> GetCountries()
        {
            return geoCon.Query<Countries>(queryCountry);
        }

        public IEnumerable<Cities> GetCities(int idCountry)
        {
            // Id 200 acts as a group that collects every city whose CountryId is greater than 200.
            if (idCountry == 200)
                return cities.Where(c => c.CountryId > 200).OrderBy(o => o.Name);
            else
                return cities.Where(c => c.CountryId == idCountry).OrderBy(o => o.Name);
        }

        private List<Cities> GetCities()
        {
            List<Cities> lst =  geoCon.Query<Cities>(queryCity);
            towns = natalCon.Query<Cities>(queryCity);
            if (towns.Any())
            {
                lst.AddRange(towns);
            }
            return lst;
        }

        /// <summary>
        /// The new id is one past the highest id among built-in and user cities together, so it
        /// cannot clash with either. This throws if the list is empty.
        /// </summary>
        public void InsertCity(Cities city)
        {
            int maxId = cities.Max(c => c.IdCity);
            city.IdCity = (maxId + 1);
            natalCon.Insert(city);
            cities.Add(city);
            towns.Add(city);
        }

        public void UpdateCity(Cities city)
        {
            // Cities with an id of 99400 or less are not written back.
            if (city.IdCity <= 99400) //нет в БД
                return;

            // User towns live in NatalData and all others in GeoData, so the update goes to the
            // file the city came from.
            if (towns.Any(c => c.IdCity == city.IdCity))
            {
                natalCon.Update(city);
            }
            else
            {
                geoCon.Update(city);
            }
        }

        private List<TimeZones> GetTimeZones()
        {
            List<TimeZones> tzVie = tzCon.Query<TimeZones>("SELECT IdTimeZone, TimeZoneName FROM TimeZones ORDER BY TimeZoneName");
            string n = NamedInstance.IsRus ? "Текущая" : "Local";
            // Id 0 is the "Local" entry. It is added only to the list and has no row in TzData.
            tzVie.Add(new TimeZones { IdTimeZone = 0, TimeZoneName = n });
            return tzVie;
        }

        public double GetTimeZoneGmt(int id, DateTime dt)
        {
            // Ids from 588 up are fixed-offset zones whose offset is read from the name. Lower ids
            // have dated offset histories in TimeZoneValues.
            if (id >= 588)
            {
                TimeZones tz = tzCon.Query<TimeZones>("SELECT IdTimeZone, TimeZoneName FROM TimeZones WHERE IdTimeZone=?", id).FirstOrDefault();
                if (tz != null)
                {
                    try
                    {
                        // Skips the first three characters of the name and splits the rest at ':'.
                        // For example, a tail of "-03:30" gives hh=-3 and mm=30, so the offset is
                        // -3.5. A name that will not parse falls back to the device's local
                        // offset.
                        string[] sp = tz.TimeZoneName.Substring(3).Split(':');
                        if (sp.Length > 0)
                        {
                            int hh = Convert.ToInt32(sp[0]);
                            if (sp.Length > 1)
                            {
                                int mm = Convert.ToInt32(sp[1]);
                                // The minutes take the sign of the hours. A zero hour with minutes
                                // always comes out negative.
                                if (hh > 0)
                                {
                                    return hh + (0.0 + mm) / 60;
                                }
                                else
                                    return hh - (0.0 + mm) / 60;
                            }
                            else
                                return hh;
                        }
                        else
                            return StaticAstroData.GetGmtLocal(dt);
                    }
                    catch
                    {
                        return StaticAstroData.GetGmtLocal(dt);
                    }
                }
                else
                    return StaticAstroData.GetGmtLocal(dt);
            }
            else
            {
                if (id == 0)
                    return StaticAstroData.GetGmtLocal(dt);

                // Takes the latest offset that started strictly before dt. If none exists, the
                // local offset is used instead.
                TimeZoneValues tzV = tzCon.Query<TimeZoneValues>("SELECT IdValue, TimeZoneId, DateTimeSince, GmtValue FROM TimeZoneValues WHERE TimeZoneId=? AND DateTimeSince<datetime(?) ORDER BY DateTimeSince", id, StaticAstroData.ToDateTimeSqlite(dt)).LastOrDefault();
                if (tzV != null)
                    return tzV.GmtValue;
                else
                    return StaticAstroData.GetGmtLocal(dt);
            }
        }

        /// <summary>
        /// Returns null for the Local zone (id 0). Otherwise the first item is the offset already
        /// in force at dt1, followed by every change in [dt1, dt2). Fixed zones return one item
        /// that uses the current GMT, not the zone's own offset.
        /// </summary>
        public List<TimeZoneValues> GetTimeZonesList(int id, DateTime dt1, DateTime dt2)
        {
            if (id == 0)
                return null;

            List<TimeZoneValues> tzVal = new List<TimeZoneValues>();
            if (id < 588)
            {
                TimeZoneValues tzV = tzCon.Query<TimeZoneValues>("SELECT IdValue, TimeZoneId, DateTimeSince, GmtValue FROM TimeZoneValues WHERE TimeZoneId=? AND DateTimeSince<datetime(?) ORDER BY DateTimeSince", id, StaticAstroData.ToDateTimeSqlite(dt1)).LastOrDefault();
                if (tzV != null)
                    tzVal.Add(tzV);

                tzVal.AddRange(tzCon.Query<TimeZoneValues>("SELECT IdValue, TimeZoneId, DateTimeSince, GmtValue FROM TimeZoneValues WHERE TimeZoneId=? AND DateTimeSince>=datetime(?) AND DateTimeSince<datetime(?)", id, StaticAstroData.ToDateTimeSqlite(dt1), StaticAstroData.ToDateTimeSqlite(dt2)));
            }
            else
            {
                tzVal.Add(new TimeZoneValues { DateTimeSince = dt1, GmtValue = (float)StaticAstroData.CurrentGmt });
            }
            return tzVal;
        }

        #endregion

        #region закрытие

        public void Dispose()
        {
            geoCon.Dispose();
            tzCon.Dispose();
            natalCon.Dispose();
        }

        /// <summary>
        /// Opens a new NatalData connection without closing the one it replaces.
        /// </summary>
        public void InitNatalOnly()
        {
            natalCon = new SQLiteConnection(Path.Combine(dbPath, "NatalData"), true);
        }

        public void DisposeNatal()
        {
            natalCon.Close();
            natalCon.Dispose();
        }
        #endregion

        #region загрузка пользовательских городов
        /// <summary>
        /// Reopens NatalData and swaps the previously merged user towns for a fresh read. The old
        /// towns must be removed first, or the cities list would hold duplicates.
        /// </summary>
        public void InitNatalTowns()
        {
            natalCon = new SQLiteConnection(Path.Combine(dbPath, "NatalData"), true);
            if (towns.Any())
            {
                foreach (Cities c in towns)
                {
                    cities.Remove(c);
                }
            }
            towns = natalCon.Query<Cities>(queryCity);
            if (towns.Any())
            {
                cities.AddRange(towns);
            }
        }
        #endregion загрузка пользовательских городов
    }
}
