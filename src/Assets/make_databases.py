#!/usr/bin/python3
"""Makes the nine SQLite databases that MainActivity.CopyDbToDevice copies from the assets.

Run it with Debian's python3, which python3-ephem serves:

    /usr/bin/python3 src/Assets/make_databases.py [NAME ...]

With no names it makes each database that is missing or older than its sources (this script and
the NAME.tsv beside it); with names it makes those. Positions are computed with PyEphem, time-zone
offsets are read from the system's tz database (zoneinfo); cities and texts come from the .tsv
files. Dates are stored as text 'yyyy-MM-dd HH:mm:ss', the form SQLite's datetime() gives.
"""
import math
import multiprocessing
import os
import sqlite3
import sys
import time
import zoneinfo
from datetime import date, datetime, timedelta, timezone

import ephem

HERE = os.path.dirname(os.path.abspath(__file__))
NAMES = ["TzData", "GeoData", "EphemeridesDataBase", "ObjZodAspData", "TransitObjAspData",
         "SynastryObjAspData", "ObjectsDescription", "Stars160", "MoonHours"]

FIRST_DAY = date(1899, 12, 31)      # daily rows at 0h UT, both ends included
LAST_DAY = date(2099, 12, 31)
PLANETS = ["Sun", "Moon", "Mercury", "Venus", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Pluto"]
# IdStar (also the FixedStars column) -> name in PyEphem's star catalogue
STARS = [("Algol", "Algol"), ("Sirius", "Sirius"), ("Toliman", "Rigil Kentaurus"),
         ("Regulus", "Regulus"), ("Spica", "Spica")]
DEG = 180.0 / math.pi


def floats(names):
    return ", ".join('"%s" float' % n for n in names)


# DDL as sqlite-net maps the app's classes; the date-keyed tables are clustered on DateId.
SCHEMA = {
    "EphemeridesDataBase": [
        'CREATE TABLE "EphemeridesGeo" ("DateId" datetime primary key not null, %s) WITHOUT ROWID'
        % floats(["TimeSid", "DeltaSid"] + PLANETS),
        # The app copies TimeSid, DeltaSid, Sun and Moon into heliocentric rows from the Geo rows.
        'CREATE TABLE "EphemeridesHelio" ("DateId" datetime primary key not null, %s) WITHOUT ROWID'
        % floats(PLANETS[2:])],
    "MoonHours": [
        'CREATE TABLE "MoonValues" ("DateId" datetime primary key not null, %s) WITHOUT ROWID'
        % floats(["Moon%d" % h for h in range(24)])],
    "Stars160": [
        'CREATE TABLE "StarsNames" ("IdStar" varchar primary key not null, "Name" varchar, "NameShow" varchar)',
        'CREATE TABLE "FixedStars" ("DateId" integer primary key not null, %s)' % floats(s for s, _ in STARS)],
    "TzData": [
        'CREATE TABLE "TimeZones" ("IdTimeZone" integer primary key not null, "TimeZoneName" varchar)',
        'CREATE TABLE "TimeZoneValues" ("IdValue" integer primary key not null, "TimeZoneId" integer, '
        '"DateTimeSince" datetime, "GmtValue" float)',
        'CREATE INDEX "TimeZoneValues_TimeZoneId_DateTimeSince" ON "TimeZoneValues" ("TimeZoneId", "DateTimeSince")'],
    "GeoData": [
        'CREATE TABLE "Countries" ("IdCountry" integer primary key not null, "NameRus" varchar, "NameEng" varchar)',
        'CREATE TABLE "Cities" ("IdCity" integer primary key not null, "CountryId" integer, "Lat" float, '
        '"Lng" float, "TimeZoneId" integer, "NameRus" varchar, "NameEng" varchar, "Name" varchar)'],
    "ObjZodAspData": [
        'CREATE TABLE "Interpretation%s" ("Id" varchar, "Title" varchar, "Description" varchar, "Tag" varchar)'
        % lang for lang in ("Ru", "En")],
    "TransitObjAspData": [
        'CREATE TABLE "InterpTransit%s" ("Id" varchar, "Title" varchar, "Description" varchar, "Tag" varchar, '
        '"AuthorId" integer)' % lang for lang in ("Ru", "En")]
        + ['CREATE TABLE "Authors" ("IdAuthor" integer, "NameAuthor" varchar)'],
    "SynastryObjAspData": [
        'CREATE TABLE "InterpSynastry%s" ("Id" varchar, "Title" varchar, "Description" varchar, "Tag" varchar, '
        '"AuthorId" integer)' % lang for lang in ("Ru", "En")]
        + ['CREATE TABLE "Authors" ("IdAuthor" integer, "NameAuthor" varchar)'],
    "ObjectsDescription": [
        'CREATE TABLE "ObjDescription%s" ("IdObj" varchar, "ObjDescription" varchar)' % lang
        for lang in ("Ru", "En")],
}


# ---- positions ----

def ecliptic_of_date(body, d):
    """Apparent geocentric longitude, true ecliptic and equinox of date, in degrees 0..360."""
    return ephem.Ecliptic(ephem.Equatorial(body.ra, body.dec, epoch=d), epoch=d).lon * DEG % 360.0


def lahiri(d):
    """Lahiri ayanamsa in degrees; T in Julian centuries of TT from J2000."""
    t = (ephem.julian_date(d) + ephem.delta_t(d) / 86400.0 - 2451545.0) / 36525.0
    return 23.85675 + 1.396971 * t + 0.0003086 * t * t


def day_text(n):
    return (FIRST_DAY + timedelta(days=n)).strftime("%Y-%m-%d 00:00:00")


def ephemeris_days(span):
    """Geo, helio and hourly Moon rows for the day numbers in span (0 = FIRST_DAY)."""
    bodies = [getattr(ephem, p)() for p in PLANETS]
    moon = bodies[1]
    observer = ephem.Observer()
    observer.lon = "0"
    first = ephem.Date(FIRST_DAY.strftime("%Y/%m/%d"))
    geo, helio, hours = [], [], []
    for n in span:
        d = ephem.Date(first + n)
        observer.date = d
        lons = []
        for b in bodies:
            b.compute(d)
            lons.append(ecliptic_of_date(b, d))
        key = day_text(n)
        geo.append([key, observer.sidereal_time() * 12.0 / math.pi, lahiri(d)] + lons)
        helio.append([key] + [b.hlon * DEG % 360.0 for b in bodies[2:]])
        row = [key, lons[1]]
        for h in range(1, 24):
            dh = ephem.Date(d + h / 24.0)
            moon.compute(dh)
            row.append(ecliptic_of_date(moon, dh))
        hours.append(row)
    return geo, helio, hours


_ephemeris_cache = []


def ephemeris():
    if not _ephemeris_cache:
        days = (LAST_DAY - FIRST_DAY).days + 1
        spans = [range(i, min(i + 1000, days)) for i in range(0, days, 1000)]
        with multiprocessing.Pool() as pool:
            parts = pool.map(ephemeris_days, spans)
        for k in range(3):      # geo, helio, hourly Moon, each in date order
            _ephemeris_cache.append([row for part in parts for row in part[k]])
    return _ephemeris_cache


def make_ephemerides(con):
    geo, helio, _ = ephemeris()
    con.executemany("INSERT INTO EphemeridesGeo VALUES (%s)" % ",".join("?" * 13), geo)
    con.executemany("INSERT INTO EphemeridesHelio VALUES (%s)" % ",".join("?" * 9), helio)


def make_moon_hours(con):
    con.executemany("INSERT INTO MoonValues VALUES (%s)" % ",".join("?" * 25), ephemeris()[2])


def make_stars(con):
    for id_star, _ in STARS:
        con.execute("INSERT INTO StarsNames VALUES (?,?,?)", (id_star, id_star, id_star))
    stars = [ephem.star(name) for _, name in STARS]
    rows = []
    for year in range(1900, 2101):
        for month in range(1, 13):
            if year * 100 + month > 210001:
                break
            d = ephem.Date("%d/%d/1" % (year, month))     # 00:00 UT on day 1
            for s in stars:
                s.compute(d)
            rows.append([year * 100 + month] + [ecliptic_of_date(s, d) for s in stars])
    con.executemany("INSERT INTO FixedStars VALUES (%s)" % ",".join("?" * (1 + len(STARS))), rows)


# ---- time zones ----

FIXED_OFFSETS = [h * 60 for h in range(-12, 15)] + [-570, -210, 210, 270, 330, 345, 390, 525, 570, 630, 765]


def zone_names():
    """The zones of zone.tab (one a region), plus those the cities name."""
    names = set()
    for path in zoneinfo.TZPATH:
        tab = os.path.join(path, "zone.tab")
        if os.path.exists(tab):
            with open(tab) as f:
                names = {line.split("\t")[2].strip() for line in f if not line.startswith("#")}
            break
    if not names:
        names = {n for n in zoneinfo.available_timezones() if "/" in n and not n.startswith("Etc/")}
    names |= {row[4] for row in read_tsv("GeoData")["Cities"]}
    return sorted(names)


def zone_rows(name):
    """(DateTimeSince, GmtValue) rows: the offset in force on 1900-01-01 from 1800-01-01, then each
    change up to 2100. DateTimeSince is the local wall-clock time at which the new offset starts
    (the instant of change plus the previous offset), since the app compares it with local times."""
    zone = zoneinfo.ZoneInfo(name)

    def offset(t):
        return datetime.fromtimestamp(t, zone).utcoffset().total_seconds()

    t = int(datetime(1900, 1, 1, tzinfo=timezone.utc).timestamp())
    end = int(datetime(2100, 1, 1, tzinfo=timezone.utc).timestamp())
    prev = offset(t)
    rows = [("1800-01-01 00:00:00", prev / 3600.0)]
    while t < end:
        if offset(t + 86400) == prev:
            t += 86400
            continue
        lo, hi = t, t + 86400                # the first second of the new offset lies in (lo, hi]
        while hi - lo > 1:
            mid = (lo + hi) // 2
            if offset(mid) == prev:
                lo = mid
            else:
                hi = mid
        since = datetime(1970, 1, 1) + timedelta(seconds=hi + prev)
        prev = offset(hi)
        rows.append((since.strftime("%Y-%m-%d %H:%M:%S"), prev / 3600.0))
        t = hi
    return rows


def make_time_zones(con):
    # Id 0 ("Local", the device's zone) is added by the app and has no row.
    names = zone_names()
    assert len(names) < 588, "ids from 588 up are fixed offsets"
    with multiprocessing.Pool() as pool:
        histories = pool.map(zone_rows, names)
    value_id = 0
    for zone_id, (name, history) in enumerate(zip(names, histories), 1):
        con.execute("INSERT INTO TimeZones VALUES (?,?)", (zone_id, name))
        for since, gmt in history:
            value_id += 1
            con.execute("INSERT INTO TimeZoneValues VALUES (?,?,?,?)", (value_id, zone_id, since, gmt))
    # Fixed offsets: the app reads the offset from the name, 3 letters then +HH:MM.
    for zone_id, minutes in enumerate(sorted(FIXED_OFFSETS), 588):
        sign = "-" if minutes < 0 else "+"
        con.execute("INSERT INTO TimeZones VALUES (?,?)",
                    (zone_id, "UTC%s%02d:%02d" % (sign, abs(minutes) // 60, abs(minutes) % 60)))


# ---- rows from the text files ----

def read_tsv(db):
    """Sections '[Table]' followed by tab-separated rows; '#' starts a comment line; an empty
    field is NULL."""
    tables, rows = {}, None
    with open(os.path.join(HERE, db + ".tsv"), encoding="utf-8") as f:
        for line in f:
            line = line.rstrip("\n")
            if not line.strip() or line.startswith("#"):
                continue
            if line.startswith("["):
                rows = tables.setdefault(line.strip("[]"), [])
            else:
                rows.append([v if v != "" else None for v in line.split("\t")])
    return tables


def make_geo(con):
    tables = read_tsv("GeoData")
    con.executemany("INSERT INTO Countries VALUES (?,?,?)", tables["Countries"])
    zones = dict((name, zone_id) for zone_id, name in enumerate(zone_names(), 1))
    for id_city, country, lat, lng, zone, name_rus, name_eng in tables["Cities"]:
        con.execute("INSERT INTO Cities VALUES (?,?,?,?,?,?,?,?)",
                    (int(id_city), int(country), float(lat), float(lng), zones[zone], name_rus, name_eng, name_eng))


def make_texts(db):
    def make(con):
        for table, rows in read_tsv(db).items():
            width = len(con.execute('PRAGMA table_info("%s")' % table).fetchall())
            for row in rows:     # missing trailing fields are NULL
                con.execute('INSERT INTO "%s" VALUES (%s)' % (table, ",".join("?" * width)),
                            row + [None] * (width - len(row)))
    return make


MAKERS = {
    "TzData": make_time_zones, "GeoData": make_geo, "EphemeridesDataBase": make_ephemerides,
    "MoonHours": make_moon_hours, "Stars160": make_stars,
    "ObjZodAspData": make_texts("ObjZodAspData"), "TransitObjAspData": make_texts("TransitObjAspData"),
    "SynastryObjAspData": make_texts("SynastryObjAspData"), "ObjectsDescription": make_texts("ObjectsDescription"),
}


def sources(db):
    files = [os.path.abspath(__file__)]
    for name in [db, "GeoData"] if db == "TzData" else [db]:
        if os.path.exists(os.path.join(HERE, name + ".tsv")):
            files.append(os.path.join(HERE, name + ".tsv"))
    return files


def outdated(db):
    path = os.path.join(HERE, db)
    return not os.path.exists(path) or any(os.path.getmtime(s) > os.path.getmtime(path) for s in sources(db))


def make(db):
    start = time.time()
    path = os.path.join(HERE, db)
    tmp = path + ".tmp"
    if os.path.exists(tmp):
        os.remove(tmp)
    con = sqlite3.connect(tmp)
    con.execute("PRAGMA journal_mode=OFF")
    con.execute("PRAGMA synchronous=OFF")
    for ddl in SCHEMA[db]:
        con.execute(ddl)
    MAKERS[db](con)
    con.commit()
    con.close()
    os.replace(tmp, path)     # a run that stops half-way leaves no file that looks done
    print("make_databases: %s (%d KB) in %.1f s" % (db, os.path.getsize(path) // 1024, time.time() - start))


def main(args):
    unknown = [a for a in args if a not in NAMES]
    if unknown:
        sys.exit("make_databases: unknown database %s; the names are %s" % (unknown, " ".join(NAMES)))
    todo = args or [n for n in NAMES if outdated(n)]
    if "TzData" in todo or "GeoData" in todo:     # cities name their zones by TzData's ids
        todo = [n for n in NAMES if n in todo or n in ("TzData", "GeoData")]
    for db in todo:
        make(db)


if __name__ == "__main__":
    main(sys.argv[1:])
