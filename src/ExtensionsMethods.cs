using System;


namespace AstrologicalChartsFree
{
    public static class ExtensionsMethods
    {

        /// <summary>
        /// A null object becomes 0 rather than throwing; any other value goes through Convert,
        /// which throws if it cannot convert.
        /// </summary>
        public static float ObjToFloat(this object obj)
        {
            if (obj == null) return 0;
            else return Convert.ToSingle(obj);
        }

        public static int ObjToInt(this object obj)
        {
            if (obj == null) return 0;
            else return Convert.ToInt32(obj);
        }

        public static bool ObjToBool(this object obj)
        {
            // A null object reads as false.
            if (obj == null) return false;
            else return Convert.ToBoolean(obj);
        }


    }
}
