using System;
using Android.App;
using Android.Content;
using Android.Graphics;

namespace AstrologicalChartsFree
{
  /// <summary>
  /// A single shared instance over the preferences store. All writes go through the static setters.
  /// </summary>
  public class SettingsDataContext
  {
    private static SettingsDataContext settings;
    private static ISharedPreferences prefs;
    public static SettingsDataContext Sdc
    {
      get { return settings; }
    }
    /// <summary>
    /// Reads the raw stored object. A missing key throws instead of returning null, and the caller
    /// must cast to the type the key was written with.
    /// </summary>
    public Object this[string key]
    {
      get { return prefs.All[key]; }
    }
    /// <summary>
    /// True only once "LangId" has been written. This class never writes it, so it depends on a
    /// SetString, SetInt or similar call elsewhere.
    /// </summary>
    public static bool IsLanguageChanged()
    {
      return prefs.All.ContainsKey("LangId");
    }
    /// <summary>
    /// Each setter opens its own editor and commits at once, so the write is on disk before it
    /// returns. Writing a key with another type replaces the old value and its type. Later reads
    /// must use the new type.
    /// </summary>
    public static void SetInt(string key, int val)
    {
      ISharedPreferencesEditor prefsEditor = prefs.Edit();
      prefsEditor.PutInt(key, val);
      prefsEditor.Commit();
    }
    public static void SetBool(string key, bool val)
    {
      ISharedPreferencesEditor prefsEditor = prefs.Edit();
      prefsEditor.PutBoolean(key, val);
      prefsEditor.Commit();
    }
    public static void SetFloat(string key, float val)
    {
      ISharedPreferencesEditor prefsEditor = prefs.Edit();
      prefsEditor.PutFloat(key, val);
      prefsEditor.Commit();
    }
    public static void SetString(string key, string val)
    {
      ISharedPreferencesEditor prefsEditor = prefs.Edit();
      prefsEditor.PutString(key, val);
      prefsEditor.Commit();
    }

    /// <summary>
    /// Private, so the only instance is the one the static constructor builds.
    /// </summary>
    private SettingsDataContext()
    {

    }
    static SettingsDataContext()
    {
      settings = new SettingsDataContext();
      // The static constructor runs once, on the first touch of any member, so Application.Context
      // must already exist by then. Every key lives in the private "astropro" file; a renamed file
      // would look like a first run and reset all settings.
      prefs = Application.Context.GetSharedPreferences("astropro", FileCreationMode.Private);
      // An empty store is taken as a first run. Every key a later upgrade block checks is also
      // written here, so on a new install all the blocks below find their key and skip.
      if (prefs.All.Count == 0)
      {
        ISharedPreferencesEditor settingsDefault = prefs.Edit();
        const string Natal = "1",
                     Transit = "3",
                     SolarReturn = "4",
                     LunarReturn = "7";
        // Keys are built from enum names, so renaming an enum member orphans its stored value and
        // the default comes back. Enum.GetValues lists members by underlying value, so the cut-off
        // below means the members with values 0 to 9.
        foreach (Planet planet in Enum.GetValues(typeof(Planet)))
        {
          int val = 0;
          // Only these members get the four chart-type keys, for example the member name plus "1"
          // for natal. The rest get only the plain key, set to 0.
          if((int)planet < 10)
          {
            val = 3;
            // An enum plus a string concatenates the member's name, not its number.
            settingsDefault.PutInt(planet + Natal, val);
            settingsDefault.PutInt(planet + Transit, val);
            settingsDefault.PutInt(planet + SolarReturn, val);
            settingsDefault.PutInt(planet + LunarReturn, val);
          }
          settingsDefault.PutInt(planet.ToString(), val);
        }
        int i = 0;
        // The counter follows the order of underlying values. The first five aspects are switched
        // on (1) and all later ones are off (0).
        foreach (AspectType aspType in Enum.GetValues(typeof(AspectType)))
        {
          i++;
          int val = 0;
          if (i < 6)
            val = 1;
          settingsDefault.PutInt(aspType.ToString(), val);
        }
        // Orbis and Orbis2 are stored as floats, so they must be read back as floats. Reading a
        // float key as an int throws on Android.
        const string Orbis = "Orbis", Orbis2 = "Orbis2";
        settingsDefault.PutFloat(Orbis + AspectType.Asp0, 8);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp0, 4);
        settingsDefault.PutFloat(Orbis + AspectType.Asp180, 8);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp180, 4);
        settingsDefault.PutFloat(Orbis + AspectType.Asp60, 5);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp60, 2.5f);
        settingsDefault.PutFloat(Orbis + AspectType.Asp90, 5);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp90, 2.5f);
        settingsDefault.PutFloat(Orbis + AspectType.Asp120, 6);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp120, 3);
        settingsDefault.PutFloat(Orbis + AspectType.Asp30, 2);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp30, 1.5f);
        settingsDefault.PutFloat(Orbis + AspectType.Asp45, 2);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp45, 1.5f);
        settingsDefault.PutFloat(Orbis + AspectType.Asp150, 2);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp150, 1.5f);
        settingsDefault.PutFloat(Orbis + AspectType.Asp135, 2);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp135, 1.5f);
        settingsDefault.PutFloat(Orbis + AspectType.Asp40, 1);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp40, 1);
        settingsDefault.PutFloat(Orbis + AspectType.Asp80, 1);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp80, 1);
        settingsDefault.PutFloat(Orbis + AspectType.Asp20, 1);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp20, 1);
        settingsDefault.PutFloat(Orbis + AspectType.Asp100, 1);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp100, 1);
        settingsDefault.PutFloat(Orbis + AspectType.Asp160, 1);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp160, 1);
        settingsDefault.PutFloat(Orbis + AspectType.Asp36, 1);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp36, 1);
        settingsDefault.PutFloat(Orbis + AspectType.Asp72, 1);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp72, 1);
        settingsDefault.PutFloat(Orbis + AspectType.Asp108, 1);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp108, 1);
        settingsDefault.PutFloat(Orbis + AspectType.Asp144, 1);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp144, 1);
        settingsDefault.PutFloat(Orbis + AspectType.Asp51, 0.5f);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp51, 0.5f);
        settingsDefault.PutFloat(Orbis + AspectType.Asp102, 0.5f);
        settingsDefault.PutFloat(Orbis2 + AspectType.Asp102, 0.5f);
        settingsDefault.PutFloat(Orbis + AspectType.Antis, 2);
        settingsDefault.PutFloat(Orbis2 + AspectType.Antis, 1);
        settingsDefault.PutFloat(Orbis + AspectType.ContrAntis, 2);
        settingsDefault.PutFloat(Orbis2 + AspectType.ContrAntis, 1);
        settingsDefault.PutInt("Minus", 0);
        settingsDefault.PutInt("Plus", 0);
        settingsDefault.PutInt("InZnak", 0);
        settingsDefault.PutFloat("Lat", 0);
        settingsDefault.PutFloat("Lng", 0);
        settingsDefault.PutInt("City", 0);
        settingsDefault.PutInt("TimeZone", -1);
        settingsDefault.PutInt("HouseSystem", 0);
        settingsDefault.PutInt("Natal1", 0);
        settingsDefault.PutInt("Natal2", 0);
        settingsDefault.PutInt("CiclePlanet", 0);
        settingsDefault.PutInt("CirclePlanet", 0);
        settingsDefault.PutInt("AspectsBetween", 1);
        settingsDefault.PutInt("PredToBirthday", 0);
        settingsDefault.PutBoolean("UseGps", true);
        foreach (House house in Enum.GetValues(typeof(House)))
          settingsDefault.PutInt(house.ToString(), 0);
        settingsDefault.PutInt("FromOvna", 0);
        settingsDefault.PutBoolean("ByClock", false);
        const string Color = "Color";
        settingsDefault.PutInt(Color + AspectType.Asp0, 3);
        settingsDefault.PutInt(Color + AspectType.Asp180, 7);
        settingsDefault.PutInt(Color + AspectType.Asp90, 7);
        settingsDefault.PutInt(Color + AspectType.Asp60, 3);
        settingsDefault.PutInt(Color + AspectType.Asp120, 3);
        settingsDefault.PutInt(Color + AspectType.Asp30, 3);
        settingsDefault.PutInt(Color + AspectType.Asp150, 3);
        settingsDefault.PutInt(Color + AspectType.Asp45, 7);
        settingsDefault.PutInt(Color + AspectType.Asp135, 7);
        settingsDefault.PutInt(Color + AspectType.Asp72, 5);
        settingsDefault.PutInt(Color + AspectType.Asp144, 5);
        settingsDefault.PutInt(Color + AspectType.Asp108, 5);
        settingsDefault.PutInt(Color + AspectType.Asp36, 5);
        settingsDefault.PutInt(Color + AspectType.Asp40, 2);
        settingsDefault.PutInt(Color + AspectType.Asp80, 2);
        settingsDefault.PutInt(Color + AspectType.Asp100, 2);
        settingsDefault.PutInt(Color + AspectType.Asp160, 2);
        settingsDefault.PutInt(Color + AspectType.Asp20, 2);
        settingsDefault.PutInt(Color + AspectType.Asp51, 6);
        settingsDefault.PutInt(Color + AspectType.Asp102, 6);
        settingsDefault.PutInt(Color + AspectType.Antis, 7);
        settingsDefault.PutInt(Color + AspectType.ContrAntis, 7);
        settingsDefault.PutInt("Background", 0);
        settingsDefault.PutInt("PolarLat", 65);
        settingsDefault.PutInt("ZodLines", 1);
        settingsDefault.PutBoolean("ShowHouseLines", true);
        settingsDefault.PutBoolean("ShowHouseLines2", true);
        settingsDefault.PutBoolean("ShowAscMcLines", true);
        settingsDefault.PutBoolean("ShowAscMcLines2", true);
        settingsDefault.PutInt("HousesColor", 3);
        settingsDefault.PutInt("HousesColor2", 1);
        settingsDefault.PutInt("IsSidZod", 0);
        // The helpers take the open editor and write into the same batch, so their keys commit
        // together with the defaults at the Commit below.
        SettingUpdateLord(settingsDefault);
        settingsDefault.PutInt("ShowStars",4);
        settingsDefault.PutBoolean("OrderByName", false);
        settingsDefault.PutString("SelectedStars", ",Algol,Sirius,Toliman,");
        // Writes SearchEng, which is also the key that decides whether the SearchEng upgrade block
        // runs.
        SettingPlanetGroup(settingsDefault);
        settingsDefault.PutBoolean("CentrSyst", false);
        settingsDefault.PutInt("GroupEarth", 0);
        settingsDefault.PutInt("DegreeShow", 0);
        settingsDefault.PutInt("FireColor", 1);
        settingsDefault.PutInt("EarthColor", 2);
        settingsDefault.PutInt("AirColor", 4);
        settingsDefault.PutInt("WaterColor", 3);
        settingsDefault.PutInt("ZodiacExtraCircle", 0);
        // Writes Obit2Ari, the key for its own upgrade block.
        SettingUpdateObitIzgnTripFace(settingsDefault);
        // Writes TripOtherAri, the key for its own upgrade block.
        SetTripOther(settingsDefault);
        settingsDefault.Commit();
      }
      // Each upgrade block below checks one key that it writes itself, and is skipped once that
      // key exists. A new setting added to an existing block will never reach old installs; it
      // needs its own block with a key of its own. Each block commits on its own, so one that
      // fails before Commit is tried again on the next start.
      if (!prefs.All.ContainsKey("ShowStars"))
      {
        ISharedPreferencesEditor settingsDefault = prefs.Edit();
        settingsDefault.PutInt("ShowStars", 4);
        settingsDefault.PutBoolean("OrderByName", false);
        settingsDefault.PutString("SelectedStars", ",Algol,Sirius,Toliman,");
        settingsDefault.Commit();
      }
      if (!prefs.All.ContainsKey("SearchEng"))
      {
        ISharedPreferencesEditor settingsDefault = prefs.Edit();
        SettingPlanetGroup(settingsDefault);
        settingsDefault.Commit();
      }
      // The key for this block is the aspect's on/off entry. Old installs get both aspects
      // switched off, with the same orbs and colours a new install gets.
      if (!prefs.All.ContainsKey(AspectType.Antis.ToString()))
      {
        ISharedPreferencesEditor settingsDefault = prefs.Edit();
        settingsDefault.PutInt(AspectType.Antis.ToString(), 0);
        settingsDefault.PutInt(AspectType.ContrAntis.ToString(), 0);
        const string Orbis = "Orbis", Orbis2 = "Orbis2", Color = "Color";
        settingsDefault.PutFloat(Orbis + AspectType.Antis, 2);
        settingsDefault.PutFloat(Orbis2 + AspectType.Antis, 1);
        settingsDefault.PutFloat(Orbis + AspectType.ContrAntis, 2);
        settingsDefault.PutFloat(Orbis2 + AspectType.ContrAntis, 1);
        settingsDefault.PutInt(Color + AspectType.Antis, 7);
        settingsDefault.PutInt(Color + AspectType.ContrAntis, 7);
        settingsDefault.Commit();
      }
      if (!prefs.All.ContainsKey("CentrSyst"))
      {
        ISharedPreferencesEditor settingsDefault = prefs.Edit();
        settingsDefault.PutBoolean("CentrSyst", false);
        settingsDefault.PutInt("Earth", 2);
        settingsDefault.PutInt("GroupEarth", 0);
        settingsDefault.Commit();
      }
      if (!prefs.All.ContainsKey("DegreeShow"))
      {
        ISharedPreferencesEditor settingsDefault = prefs.Edit();
        settingsDefault.PutInt("DegreeShow", 0);
        const string Natal = "1",
             Transit = "3",
             SolarReturn = "4",
             LunarReturn = "7";
        // This block needs the plain planet keys from the first run, because prefs.All[sPlanet]
        // throws if the key is missing. Any stored value above 1 is raised to 3 and saved back.
        // That value, or the 0 or 1 as found, is then copied to the four chart-type keys. For
        // example, 2 becomes 3 under all five keys, and 1 stays 1.
        foreach (Planet planet in Enum.GetValues(typeof(Planet)))
        {
          if ((int)planet < 10)
          {
            string sPlanet = planet.ToString();
            // Convert.ToInt32 accepts the boxed Java int that prefs.All returns.
            int value = Convert.ToInt32(prefs.All[sPlanet]);
            if (value > 1)
            {
              value = 3;
              settingsDefault.PutInt(sPlanet, value);
            }
            settingsDefault.PutInt(sPlanet + Natal, value);
            settingsDefault.PutInt(sPlanet + Transit, value);
            settingsDefault.PutInt(sPlanet + SolarReturn, value);
            settingsDefault.PutInt(sPlanet + LunarReturn, value);
            
          }
        }
        settingsDefault.Commit();
      }
      if (!prefs.All.ContainsKey("FireColor"))
      {
        ISharedPreferencesEditor settingsDefault = prefs.Edit();
        settingsDefault.PutInt("FireColor", 1);
        settingsDefault.PutInt("EarthColor", 2);
        settingsDefault.PutInt("AirColor", 4);
        settingsDefault.PutInt("WaterColor", 3);
        settingsDefault.Commit();
      }
      if (!prefs.All.ContainsKey("Obit2Ari"))
      {
        ISharedPreferencesEditor settingsDefault = prefs.Edit();
        SettingUpdateObitIzgnTripFace(settingsDefault);
        settingsDefault.Commit();
      }
      if (!prefs.All.ContainsKey("TripOtherAri"))
      {
        ISharedPreferencesEditor settingsDefault = prefs.Edit();
        SetTripOther(settingsDefault);
        settingsDefault.PutInt("ZodiacExtraCircle", 0);
        settingsDefault.Commit();
      }
    }
    /// <summary>
    /// One int per sign, keyed "Lord" plus the Zod member name. Renaming a Zod member loses these
    /// values too.
    /// </summary>
    private static void SettingUpdateLord(ISharedPreferencesEditor settingsDefault)
    {
      const string Lord = "Lord";
      settingsDefault.PutInt(Lord + Zod.Ari, 4);
      settingsDefault.PutInt(Lord + Zod.Tau, 3);
      settingsDefault.PutInt(Lord + Zod.Gem, 2);
      settingsDefault.PutInt(Lord + Zod.Cnc, 1);
      settingsDefault.PutInt(Lord + Zod.Leo, 0);
      settingsDefault.PutInt(Lord + Zod.Vir, 2);
      settingsDefault.PutInt(Lord + Zod.Lib, 3);
      settingsDefault.PutInt(Lord + Zod.Sco, 9);
      settingsDefault.PutInt(Lord + Zod.Sgr, 5);
      settingsDefault.PutInt(Lord + Zod.Cap, 6);
      settingsDefault.PutInt(Lord + Zod.Aqr, 7);
      settingsDefault.PutInt(Lord + Zod.Psc, 8);
    }
    private static void SettingPlanetGroup(ISharedPreferencesEditor settingsDefault)
    {
      // The bool is stored as 0 or 1, because this key is read as an int.
      settingsDefault.PutInt("SearchEng", Convert.ToInt32(NamedInstance.IsRus));
      settingsDefault.PutInt("GroupSun",1);
      settingsDefault.PutInt("GroupMoon",1);
      settingsDefault.PutInt("GroupMercury",0);
      settingsDefault.PutInt("GroupVenus",0);
      settingsDefault.PutInt("GroupMars",0);
      settingsDefault.PutInt("GroupJupiter",0);
      settingsDefault.PutInt("GroupSaturn",0);
      settingsDefault.PutInt("GroupUranus",0);
      settingsDefault.PutInt("GroupNeptune",0);
      settingsDefault.PutInt("GroupPluto",0);
    }
    /// <summary>
    /// Writes several per-sign tables in one batch. Any of them added to this method later will not
    /// reach installs that already have Obit2Ari.
    /// </summary>
    private static void SettingUpdateObitIzgnTripFace(ISharedPreferencesEditor settingsDefault)
    {
      const string Desp = "Desp";
      settingsDefault.PutInt(Desp + Zod.Ari, 3);
      settingsDefault.PutInt(Desp + Zod.Tau, 9);
      settingsDefault.PutInt(Desp + Zod.Gem, 5);
      settingsDefault.PutInt(Desp + Zod.Cnc, 6);
      settingsDefault.PutInt(Desp + Zod.Leo, 7);
      settingsDefault.PutInt(Desp + Zod.Vir, 8);
      settingsDefault.PutInt(Desp + Zod.Lib, 4);
      settingsDefault.PutInt(Desp + Zod.Sco, 3);
      settingsDefault.PutInt(Desp + Zod.Sgr, 2);
      settingsDefault.PutInt(Desp + Zod.Cap, 1);
      settingsDefault.PutInt(Desp + Zod.Aqr, 0);
      settingsDefault.PutInt(Desp + Zod.Psc, 2);
      const string Obit2 = "Obit2";
      settingsDefault.PutInt(Obit2 + Zod.Ari, 9);
      // -1 is stored as its own value, alongside the numbers 0 to 9 used in the same table.
      settingsDefault.PutInt(Obit2 + Zod.Tau, -1);
      settingsDefault.PutInt(Obit2 + Zod.Gem, -1);
      settingsDefault.PutInt(Obit2 + Zod.Cnc, -1);
      settingsDefault.PutInt(Obit2 + Zod.Leo, -1);
      settingsDefault.PutInt(Obit2 + Zod.Vir, -1);
      settingsDefault.PutInt(Obit2 + Zod.Lib, -1);
      settingsDefault.PutInt(Obit2 + Zod.Sco, 4);
      settingsDefault.PutInt(Obit2 + Zod.Sgr, 8);
      settingsDefault.PutInt(Obit2 + Zod.Cap, 7);
      settingsDefault.PutInt(Obit2 + Zod.Aqr, 6);
      settingsDefault.PutInt(Obit2 + Zod.Psc, 5);
      const string Izgn2 = "Izgn2";
      settingsDefault.PutInt(Izgn2 + Zod.Ari, -1);
      settingsDefault.PutInt(Izgn2 + Zod.Tau, 4);
      settingsDefault.PutInt(Izgn2 + Zod.Gem, 8);
      settingsDefault.PutInt(Izgn2 + Zod.Cnc, 7);
      settingsDefault.PutInt(Izgn2 + Zod.Leo, 6);
      settingsDefault.PutInt(Izgn2 + Zod.Vir, 5);
      settingsDefault.PutInt(Izgn2 + Zod.Lib, 9);
      settingsDefault.PutInt(Izgn2 + Zod.Sco, -1);
      settingsDefault.PutInt(Izgn2 + Zod.Sgr, -1);
      settingsDefault.PutInt(Izgn2 + Zod.Cap, -1);
      settingsDefault.PutInt(Izgn2 + Zod.Aqr, -1);
      settingsDefault.PutInt(Izgn2 + Zod.Psc, -1);
      const string Exalt = "Exalt";
      settingsDefault.PutInt(Exalt + Zod.Ari, 0);
      settingsDefault.PutInt(Exalt + Zod.Tau, 1);
      settingsDefault.PutInt(Exalt + Zod.Gem, -1);
      settingsDefault.PutInt(Exalt + Zod.Cnc, 5);
      settingsDefault.PutInt(Exalt + Zod.Leo, 9);
      settingsDefault.PutInt(Exalt + Zod.Vir, 2);
      settingsDefault.PutInt(Exalt + Zod.Lib, 6);
      settingsDefault.PutInt(Exalt + Zod.Sco, 7);
      settingsDefault.PutInt(Exalt + Zod.Sgr, -1);
      settingsDefault.PutInt(Exalt + Zod.Cap, 4);
      settingsDefault.PutInt(Exalt + Zod.Aqr, 8);
      settingsDefault.PutInt(Exalt + Zod.Psc, 3);
      const string Paden = "Paden";
      settingsDefault.PutInt(Paden + Zod.Ari, 6);
      settingsDefault.PutInt(Paden + Zod.Tau, 7);
      settingsDefault.PutInt(Paden + Zod.Gem, -1);
      settingsDefault.PutInt(Paden + Zod.Cnc, 4);
      settingsDefault.PutInt(Paden + Zod.Leo, 8);
      settingsDefault.PutInt(Paden + Zod.Vir, 3);
      settingsDefault.PutInt(Paden + Zod.Lib, 0);
      settingsDefault.PutInt(Paden + Zod.Sco, 1);
      settingsDefault.PutInt(Paden + Zod.Sgr, -1);
      settingsDefault.PutInt(Paden + Zod.Cap, 5);
      settingsDefault.PutInt(Paden + Zod.Aqr, 9);
      settingsDefault.PutInt(Paden + Zod.Psc, 2);
      const string TripDay = "TripDay";
      settingsDefault.PutInt(TripDay + Zod.Ari, 0);
      settingsDefault.PutInt(TripDay + Zod.Tau, 3);
      settingsDefault.PutInt(TripDay + Zod.Gem, 6);
      settingsDefault.PutInt(TripDay + Zod.Cnc, 3);
      settingsDefault.PutInt(TripDay + Zod.Leo, 0);
      settingsDefault.PutInt(TripDay + Zod.Vir, 3);
      settingsDefault.PutInt(TripDay + Zod.Lib, 6);
      settingsDefault.PutInt(TripDay + Zod.Sco, 3);
      settingsDefault.PutInt(TripDay + Zod.Sgr, 0);
      settingsDefault.PutInt(TripDay + Zod.Cap, 3);
      settingsDefault.PutInt(TripDay + Zod.Aqr, 6);
      settingsDefault.PutInt(TripDay + Zod.Psc, 3);
      const string TripNit = "TripNit";
      settingsDefault.PutInt(TripNit + Zod.Ari, 5);
      settingsDefault.PutInt(TripNit + Zod.Tau, 1);
      settingsDefault.PutInt(TripNit + Zod.Gem, 2);
      settingsDefault.PutInt(TripNit + Zod.Cnc, 4);
      settingsDefault.PutInt(TripNit + Zod.Leo, 5);
      settingsDefault.PutInt(TripNit + Zod.Vir, 1);
      settingsDefault.PutInt(TripNit + Zod.Lib, 2);
      settingsDefault.PutInt(TripNit + Zod.Sco, 4);
      settingsDefault.PutInt(TripNit + Zod.Sgr, 5);
      settingsDefault.PutInt(TripNit + Zod.Cap, 1);
      settingsDefault.PutInt(TripNit + Zod.Aqr, 2);
      settingsDefault.PutInt(TripNit + Zod.Psc, 4);
      const string Fas1 = "Fas1";
      settingsDefault.PutInt(Fas1 + Zod.Ari, 4);
      settingsDefault.PutInt(Fas1 + Zod.Tau, 2);
      settingsDefault.PutInt(Fas1 + Zod.Gem, 5);
      settingsDefault.PutInt(Fas1 + Zod.Cnc, 3);
      settingsDefault.PutInt(Fas1 + Zod.Leo, 6);
      settingsDefault.PutInt(Fas1 + Zod.Vir, 0);
      settingsDefault.PutInt(Fas1 + Zod.Lib, 1);
      settingsDefault.PutInt(Fas1 + Zod.Sco, 4);
      settingsDefault.PutInt(Fas1 + Zod.Sgr, 2);
      settingsDefault.PutInt(Fas1 + Zod.Cap, 5);
      settingsDefault.PutInt(Fas1 + Zod.Aqr, 3);
      settingsDefault.PutInt(Fas1 + Zod.Psc, 6);
      const string Fas2 = "Fas2";
      settingsDefault.PutInt(Fas2 + Zod.Ari, 0);
      settingsDefault.PutInt(Fas2 + Zod.Tau, 1);
      settingsDefault.PutInt(Fas2 + Zod.Gem, 4);
      settingsDefault.PutInt(Fas2 + Zod.Cnc, 2);
      settingsDefault.PutInt(Fas2 + Zod.Leo, 5);
      settingsDefault.PutInt(Fas2 + Zod.Vir, 3);
      settingsDefault.PutInt(Fas2 + Zod.Lib, 6);
      settingsDefault.PutInt(Fas2 + Zod.Sco, 0);
      settingsDefault.PutInt(Fas2 + Zod.Sgr, 1);
      settingsDefault.PutInt(Fas2 + Zod.Cap, 4);
      settingsDefault.PutInt(Fas2 + Zod.Aqr, 2);
      settingsDefault.PutInt(Fas2 + Zod.Psc, 5);
      const string Fas3 = "Fas3";
      settingsDefault.PutInt(Fas3 + Zod.Ari, 3);
      settingsDefault.PutInt(Fas3 + Zod.Tau, 6);
      settingsDefault.PutInt(Fas3 + Zod.Gem, 0);
      settingsDefault.PutInt(Fas3 + Zod.Cnc, 1);
      settingsDefault.PutInt(Fas3 + Zod.Leo, 4);
      settingsDefault.PutInt(Fas3 + Zod.Vir, 2);
      settingsDefault.PutInt(Fas3 + Zod.Lib, 5);
      settingsDefault.PutInt(Fas3 + Zod.Sco, 3);
      settingsDefault.PutInt(Fas3 + Zod.Sgr, 6);
      settingsDefault.PutInt(Fas3 + Zod.Cap, 0);
      settingsDefault.PutInt(Fas3 + Zod.Aqr, 1);
      settingsDefault.PutInt(Fas3 + Zod.Psc, 4);
    }
    private static void SetTripOther(ISharedPreferencesEditor settingsDefault)
    {
      const string TripOther = "TripOther";
      // Every sign gets -1 here, so TripOther values start out the same for all signs.
      foreach (Zod zod in Enum.GetValues(typeof(Zod)))
        settingsDefault.PutInt(TripOther + zod, -1);
    }
  }
}
