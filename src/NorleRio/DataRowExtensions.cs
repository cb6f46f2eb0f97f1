using System.Data;

namespace NorleRio
{
    /// <summary>
    /// Typed reads of a DataRow's columns through myConvert.
    /// </summary>
    public static class DataRowExtensions
    {
        public static string fetch(this DataRow dr, string column)
        {
            return myConvert.ToString(dr[column]);
        }

        public static int ifetch(this DataRow dr, string column)
        {
            return myConvert.ToInt32(dr[column]);
        }

        /// <summary>
        /// As fetch, but a column that the row lacks gives the empty string.
        /// </summary>
        public static string sfetch(this DataRow dr, string column)
        {
            return dr.Table.Columns.Contains(column) ? myConvert.ToString(dr[column]) : string.Empty;
        }
    }
}
