using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;

namespace AstrologicalChartsFree
{
  public class Interpretation
  {
    public string Id { get; set; }
	  public string Title{get;set;}
		public string Description{ get; set; }

		/// <summary>
		/// какое-то слово, которое может быть в id и это можно использовать при случае,
		/// то есть, как бы описание id
		/// </summary>
		public string Tag{ get; set; }		
  }

  public class MyInterpretation : Interpretation
  {				
    [PrimaryKey]
    public string Uid { get; set; }
    public int Type { get; set; }
    public void SetUid()
    {
      // The key combines type and Id, for example Type 2 and Id "Sun" give "2-Sun", so one Id can
      // be stored once per type.
      Uid = Type.ToString() + "-" + Id;
    }    
  }
	/// <summary>
	/// доступ к базе интерпретаций
	/// </summary>
  public class InterpretationDataContext
  {
    SQLiteConnection interpretCon;
    string selectById, selectByTag;
    string dbPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    string table = "Interpretation";

		public InterpretationDataContext()
		{
			interpretCon = new SQLiteConnection(Path.Combine(dbPath, "ObjZodAspData"), true);

			// The table is picked once per context by language; a context made before the language
			// changes keeps reading the old table.
			if (NamedInstance.IsRus)
				table += "Ru";
			else
				table += "En";
			// Id and Tag go in as query parameters; only the table name is concatenated.
			selectById = "SELECT * FROM " + table + " WHERE Id=?";
			selectByTag = "SELECT * FROM " + table + " WHERE Tag=?";
		}

    public List<Interpretation> GetInterpretations(List<IdTitle> list)
    {
      if (list != null)
      {
        var resultList = new List<Interpretation>();
        foreach (var item in list)
        {
					// Items with InterpType other than 0 are skipped and yield no entries.
					if (item.InterpType == 0)
					{
						var l = interpretCon.Query<Interpretation>(selectById, item.Id);

						// Lookup by Tag runs only when lookup by Id finds nothing.
						if (l != null && l.Count == 0)
							l = interpretCon.Query<Interpretation>(selectByTag, item.Id);
						if (l != null && l.Any())
						{
							// The stored title is replaced by the caller's title.
							foreach (var il in l) il.Title = item.Title;
							resultList.AddRange(l);
						}
					}
        }
        return resultList;
      }
      // A null list gives null, not an empty list.
      return null;
    }

    public List<Interpretation> GetInterpretations(IdTitle item)
    {
      var l = interpretCon.Query<Interpretation>(selectById, item.Id);

			if (l != null && l.Count == 0)
				l = interpretCon.Query<Interpretation>(selectByTag, item.Id);
      if (l != null && l.Any())
      {
        foreach (var il in l) il.Title = item.Title;
      }
      // May return an empty list when neither Id nor Tag matches.
      return l;
    }
  }

}
