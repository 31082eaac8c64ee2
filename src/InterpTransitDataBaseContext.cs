using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.IO;

namespace AstrologicalChartsFree
{
    // Using data from TransitObjAspData
    public class InterpTransitDataContext
    {
        SQLiteConnection interpretCon;
        string dbPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        string table = "InterpTransit";
        string free = "Free";
        readonly string dvt = ": ";

        String selectById;
        String selectByTag;

        List<Authors> authors;

        public InterpTransitDataContext()
        {
            // Transit interpretations for the current language; only the Russian tables have an
            // Authors list.
            interpretCon = new SQLiteConnection(Path.Combine(dbPath, "TransitObjAspData"), true);
            if (NamedInstance.IsRus)
            {
                table += "Ru";
                authors = interpretCon.Query<Authors>("SELECT * FROM Authors");
            }
            else
            {
                table += "En";
            }
            selectById = "SELECT * FROM " + table + " WHERE Id=?";
            selectByTag = "SELECT * FROM " + table + " WHERE Tag=?";
        }

        public List<InterpTransit> GetInterpretations(IdTitle item)
        {
            // The id is matched against Id first and, if nothing is found, against Tag.
            List<InterpTransit> interprets = interpretCon.Query<InterpTransit>(selectById, item.Id);
            if (interprets != null && interprets.Count == 0)
            {
                interprets = interpretCon.Query<InterpTransit>(selectByTag, item.Id);
            }
            if (interprets != null && interprets.Any())
            {
                foreach (InterpTransit interp in interprets)
                {
                    interp.Title = item.Title;
                    // Author names are prefixed only for rows tagged "Free", and only when authors
                    // were loaded (Russian), e.g. "Name: text".
                    if (authors != null && string.Equals(interp.Tag, free))
                    {
                        Authors author = authors.FirstOrDefault(a => a.IdAuthor == interp.AuthorId);
                        if (author != null)
                        {
                            interp.Description = author.NameAuthor + dvt + interp.Description;
                        }
                    }
                }
            }

            return interprets;
        }
    }

    // Table Authors
    public class Authors
    {
        public int IdAuthor { get; set; }
        public string NameAuthor { get; set; }
    }

    public class InterpTransit : Interpretation
    {
        public int AuthorId { get; set; }
    }
}
