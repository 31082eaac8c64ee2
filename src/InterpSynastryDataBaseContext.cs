using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.IO;

namespace AstrologicalChartsFree
{
    // Using data from SynastryObjAspData
    public class InterpSynastryDataContext
    {
        SQLiteConnection interpretCon;
        string dbPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        string table = "InterpSynastry";
        string free = "Free";
        readonly string dvt = ": ";

        String selectById;
        String selectByTag;

        List<Authors> authors;

        public InterpSynastryDataContext()
        {
            // Synastry interpretations for the current language; authors are loaded only for
            // Russian.
            interpretCon = new SQLiteConnection(Path.Combine(dbPath, "SynastryObjAspData"), true);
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

        public List<InterpSynastry> GetInterpretations(IdTitle item)
        {
            // The id is matched against Id first and, if nothing is found, against Tag.
            List<InterpSynastry> interprets = interpretCon.Query<InterpSynastry>(selectById, item.Id);
            if (interprets != null && interprets.Count == 0)
            {
                interprets = interpretCon.Query<InterpSynastry>(selectByTag, item.Id);
            }
            if (interprets != null && interprets.Any())
            {
                foreach (InterpSynastry interp in interprets)
                {
                    // In Russian, a Tag longer than 33 characters is used as the title instead of
                    // the item's title.
                    if (NamedInstance.IsRus && !string.IsNullOrEmpty(interp.Tag) && interp.Tag.Length > 33)
                    {
                        interp.Title = interp.Tag;
                    }
                    else
                    {
                        interp.Title = item.Title;
                    }
                    // Author names are prefixed only for rows tagged "Free", and only when authors
                    // were loaded, e.g. "Name: text".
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

    public class InterpSynastry : Interpretation
    {
        public int AuthorId { get; set; }
    }
}
