using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.IO;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Loads all object descriptions for the current language once and then answers lookups from
    /// memory.
    /// </summary>
    public class ObjectDescriptionDataContext
    {
        string dbPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        SQLiteConnection objDescrCon;
        string table = "ObjDescription";
        Dictionary<string, string> dictObjDescr = new Dictionary<string, string>();

        public ObjectDescriptionDataContext()
        {
            objDescrCon = new SQLiteConnection(Path.Combine(dbPath, "ObjectsDescription"), true);
            if (NamedInstance.IsRus)
            {
                table += "Ru";
            }
            else
            {
                table += "En";
            }
        }

        public string GetDesciption(string id)
        {
            // The table is read on the first call only; an empty table is read again on every
            // call.
            if (!dictObjDescr.Any())
            {
                List<ObjectDescription> descriptions = objDescrCon.Query<ObjectDescription>("SELECT * FROM " + table);
                foreach (ObjectDescription des in descriptions)
                {
                    // Add throws on a duplicate IdObj, so ids must be unique in the table.
                    dictObjDescr.Add(des.IdObj, des.ObjDescription);
                }
            }
            if (dictObjDescr.ContainsKey(id))
            {
                 return dictObjDescr[id];
            }
            // An unknown id yields an empty string, never null.
            return string.Empty;
        }
    }

    public class ObjectDescription
    {
        public string IdObj { get; set; }
        public string ObjDescription { get; set; }
    }
}
