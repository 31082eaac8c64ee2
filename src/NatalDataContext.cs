using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.IO;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Loads birth records, catalogs and personal notes from NatalData and keeps these lists in
    /// step with the table writes done here.
    /// </summary>
    public class NatalDataContext : IDisposable
    {
        private SQLiteConnection natalCon;

        private List<Natal> natals;
        private List<CatalogNatal> catalogs;
        private List<MyInterpretation> interpretations;

        #region свойства
        public List<Natal> Natals
        {
            get { return natals; }
        }

        public List<CatalogNatal> Catalogs
        {
            get { return catalogs; }
        }

        public List<MyInterpretation> Interpretations
        {
            get { return interpretations; }
        }
        #endregion
 
        public void InitNatalOnly()
        {
            natalCon = new SQLiteConnection(Path.Combine(dbPath, dbName), false);
        }
 
        private string dbName = "NatalData";
        private string dbPath;

        public NatalDataContext()
        {
            dbPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            natalCon = new SQLiteConnection(Path.Combine(dbPath, dbName), false);
            natalCon.CreateTable<Natal>();
            natalCon.CreateTable<CatalogNatal>();
            natalCon.CreateTable<MyInterpretation>();
            catalogs = GetCatalogs();

            // On first run this seeds a single catalog and moves every existing record into it.
            // CatalogId=1 assumes the new catalog received id 1.
            if (catalogs == null || !catalogs.Any())
            {
                string n = NamedInstance.IsRus ? "Каталог 1" : "Catalog 1";
                natalCon.Insert(new CatalogNatal { Name = n });
                catalogs = GetCatalogs();
                natalCon.Execute("UPDATE Natal Set CatalogId=1");
            }
            natals = GetNatals();

            // If there are no records, the sample ones are inserted so the list is never empty at
            // start.
            if (natals == null || !natals.Any())
            {
                CreateNewNatalSample();
                natals = GetNatals();
            }

            interpretations = GetInterpretation();
            if (interpretations == null)
                interpretations = new List<MyInterpretation>();
        }
        
        /// <summary>
        /// Clears the photo paths in both the table and the cached records.
        /// </summary>
        public void DeletePhotos()
        {
            natalCon.Execute("UPDATE Natal Set PhotoPath=''");
            foreach (Natal item in natals)
            {
                item.PhotoPath = string.Empty;
            }
        }

        #region запросы
        private List<Natal> GetNatals()
        {
            return natalCon.Query<Natal>("SELECT * FROM Natal ORDER BY Name");
        }

  
        private List<CatalogNatal> GetCatalogs()
        {
            return natalCon.Query<CatalogNatal>("SELECT * FROM CatalogNatal");
        }

        private List<MyInterpretation> GetInterpretation()
        {
            return natalCon.Query<MyInterpretation>("SELECT * FROM MyInterpretation");
        }

        public Natal GetNatalById(int id)
        {
            return natals.FirstOrDefault(n => n.IdNatal == id);
        }

        /// <summary>
        /// The zodiac fields are set before the insert, so the stored row includes them. The list
        /// is then re-sorted by name to match the load order.
        /// </summary>
        public void InsertNatal(Natal nat)
        {
            StaticAstroData.Adc.SetZodiacs(nat);
            natalCon.Insert(nat);
            natals.Add(nat);
            natals = natals.OrderBy(o => o.Name).ToList();
        }

        /// <summary>
        /// The cached list is re-sorted only when the name changed. Other edits leave its order
        /// valid.
        /// </summary>
        public void UpdateNatal(Natal nat, bool nameChanged=false)
        {
            StaticAstroData.Adc.SetZodiacs(nat);
            natalCon.Update(nat);
            if (nameChanged)
            {
                natals = natals.OrderBy(o => o.Name).ToList();
            }
        }

        public void DeleteNatal(Natal nat)
        {
            // The last remaining record is never deleted. The call does nothing when only one is
            // left.
            if (natals.Count > 1)
            {
                natalCon.Delete(nat);
                natals.Remove(nat);
            }
        }

        public void InsertCatalog(CatalogNatal cat)
        {
            natalCon.Insert(cat);
            catalogs.Add(cat);
        }

        public void UpdateCatalog(CatalogNatal cat)
        {
            natalCon.Update(cat);
        }
  
        #endregion

        public void Dispose()
        {
            natalCon.Close();
            natalCon.Dispose();
        }

        /// <summary>
        /// Each sample is placed in catalog 1, matching the catalog seeded on first run.
        /// </summary>
        private void CreateNewNatalSample()
        {
            if (NamedInstance.IsRus)
            {
                natalCon.Insert(new Natal { Name = "Арнольд Шварценеггер", CityId = 1874, DateTimeValue = new DateTime(1947, 7, 30, 4, 10, 0), GmtValue = 2, Notes = "Терминатор", CatalogId=1, ZodTrop = 120, ZodSid = 90 });
                natalCon.Insert(new Natal { Name = "Брюс Уиллис", CityId = 77247, DateTimeValue = new DateTime(1955, 3, 19, 18, 32, 0), GmtValue = 1, Notes = "Крепкий орешек", CatalogId = 1, ZodTrop = 330, ZodSid = 330 });
                natalCon.Insert(new Natal { Name = "Джордж Клуни", CityId = 43642, DateTimeValue = new DateTime(1961, 5, 6, 2, 58, 0), GmtValue = -5, Notes = "От заката до рассвета", CatalogId = 1, ZodTrop = 30, ZodSid = 0 });
                natalCon.Insert(new Natal { Name = "Киану Ривз", CityId = 99372, DateTimeValue = new DateTime(1964, 9, 2, 5, 41, 0), GmtValue = 2, Notes = "Матрица", CatalogId = 1, ZodTrop = 150, ZodSid = 120 });
            }
            else
            {
                natalCon.Insert(new Natal { Name = "Arnold Schwarzenegger", CityId = 1874, DateTimeValue = new DateTime(1947, 7, 30, 4, 10, 0), GmtValue = 2, Notes = "Terminator", CatalogId = 1, ZodTrop = 120, ZodSid = 90 });
                natalCon.Insert(new Natal { Name = "Bruce Willis", CityId = 77247, DateTimeValue = new DateTime(1955, 3, 19, 18, 32, 0), GmtValue = 1, Notes = "Die hard", CatalogId = 1, ZodTrop = 330, ZodSid = 330 });
                natalCon.Insert(new Natal { Name = "George Clooney", CityId = 43642, DateTimeValue = new DateTime(1961, 5, 6, 2, 58, 0), GmtValue = -5, Notes = "From dusk till dawn", CatalogId = 1, ZodTrop = 30, ZodSid = 0 });
                natalCon.Insert(new Natal { Name = "Keanu Reeves", CityId = 99372, DateTimeValue = new DateTime(1964, 9, 2, 5, 41, 0), GmtValue = 2, Notes = "Matrix", CatalogId = 1, ZodTrop = 150, ZodSid = 120 });
            }
        }

        #region заметки
        public void InsertInterpretation(MyInterpretation item)
        {
            // A uid is assigned before the insert, so the stored row carries it.
            item.SetUid();
            natalCon.Insert(item);
            interpretations.Add(item);
        }

        public void DeleteInterpretation(MyInterpretation item)
        {
            natalCon.Delete(item);
            interpretations.Remove(item);
        }

        public void UpdateInterpretation(MyInterpretation item)
        {
            natalCon.Update(item);
        }

        #endregion
    }
}
