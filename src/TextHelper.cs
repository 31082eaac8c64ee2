using Android.App;
using System;
using System.Collections.Generic;
using System.Text;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Supplies chart-type and chart-role labels read from string resources on first use and then
    /// cached for the life of the process, so a change of app language after first use is not
    /// picked up.
    /// </summary>
    public static class TextHelper
    {
        private static string sp = " ";
        private static string dvt = ": ";

        private static string transit;
        private static string natal;
        private static string synastry;
        private static string partner;
        private static string natala;

        private static Dictionary<int, string> dictMapDv;
        private static Dictionary<int, string> dictOfMap;

        /// <summary>
        /// Returns the label with ": " appended for chart types 3, 4 and 90, and an empty string
        /// for any other number, so callers can concatenate without a null check.
        /// </summary>
        public static string GetChartType(int n)
        {
            // The dictionary is filled lazily on first call with no lock, so the first calls are
            // meant to come from the UI thread.
            if (dictMapDv == null)
            {
                dictMapDv = new Dictionary<int, string>();
                dictMapDv.Add(3, Application.Context.GetString(Resource.String.info_charttype_transitsofsynastry) + dvt);
                dictMapDv.Add(4, Application.Context.GetString(Resource.String.info_charttype_localspacesynastry) + dvt);
                dictMapDv.Add(90, Application.Context.GetString(Resource.String.info_charttype_partnership) + dvt);
            }

            if (dictMapDv.ContainsKey(n))
            {
                return dictMapDv[n];
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same keys as GetChartType, but the label is prefixed with a space instead of followed by
        /// ": ", so it can be appended after other text.
        /// </summary>
        public static string GetChartType2(int n)
        {
            if (dictOfMap == null)
            {
                dictOfMap = new Dictionary<int, string>();
                dictOfMap.Add(3, sp +  Application.Context.GetString(Resource.String.info_charttype_2transitssynastry));
                dictOfMap.Add(4, sp + Application.Context.GetString(Resource.String.info_charttype_2localspaces));
                dictOfMap.Add(90, sp + Application.Context.GetString(Resource.String.info_charttype_2partnership));
            }

            if (dictOfMap.ContainsKey(n))
            {
                return dictOfMap[n];
            }
            else
            {
                return string.Empty;
            }
        }

        public static string Transit
        {
            get
            {
                // An empty resource string would be fetched again on every read, because the cache
                // test treats empty like unset.
                if (string.IsNullOrEmpty(transit))
                {
                    transit = Application.Context.GetString(Resource.String.transitt);
                }
                return transit;
            }
        }

        public static string Natal
        {
            get
            {
                if (string.IsNullOrEmpty(natal))
                {
                    natal = Application.Context.GetString(Resource.String.natalt);
                }
                return natal;
            }
        }

        public static string Natala
        {
            get
            {
                if (string.IsNullOrEmpty(natala))
                {
                    // The leading space lets this be appended directly after another word.
                    natala = sp + Application.Context.GetString(Resource.String.natal);
                }
                return natala;
            }
        }

        public static string Synastry
        {
            get
            {
                if (string.IsNullOrEmpty(synastry))
                {
                    // Ends with ": " so the name that follows can be appended directly.
                    synastry = Application.Context.GetString(Resource.String.synastry) + dvt;
                }
                return synastry;
            }
        }

        public static string Partner
        {
            get
            {
                if (string.IsNullOrEmpty(partner))
                {
                    partner = sp + Application.Context.GetString(Resource.String.Partner);
                }
                return partner;
            }
        }

    }
}
