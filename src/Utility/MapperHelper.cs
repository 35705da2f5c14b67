/*
 * Maps DataTable rows onto new instances of T by reflection. Each column is copied into the public
 * property with the same name, compared case-insensitively, and DBNull becomes null.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace WelmeVex.Platform.Utility
{
    public class MapperHelper
    {
        public static List<T> ConvertDataTableToList<T>(DataTable dt)
        {
            var columnNames = dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName.ToLower()).ToList();
            var properties = typeof(T).GetProperties();

            return dt.Select().Select(row => {
                // T needs a public parameterless constructor for CreateInstance; columns without a
                // matching property, and properties without a column, are skipped.
                var objT = System.Activator.CreateInstance<T>();

                foreach (var pro in properties)
                {
                    // SetValue does not convert types, so a column's value must already be
                    // assignable to the property; an int column cannot fill a long property.
                    if (columnNames.Contains(pro.Name.ToLower()))
                        pro.SetValue(objT, row[pro.Name] == System.DBNull.Value ? null : row[pro.Name]);
                }

                return objT;
            }).ToList();
        }

        /// <summary>
        /// Maps only the first row. An empty table returns default(T), which is null for a class.
        /// </summary>
        public static T ConvertDataTableToObject<T>(DataTable dt)
        {
            var columnNames = dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName.ToLower()).ToList();
            var properties = typeof(T).GetProperties();

            return dt.Select().Take(1).Select(row => {
                var objT = System.Activator.CreateInstance<T>();

                foreach (var pro in properties)
                {
                    if (columnNames.Contains(pro.Name.ToLower()))
                        pro.SetValue(objT, row[pro.Name] == System.DBNull.Value ? null : row[pro.Name]);
                }

                return objT;
            }).FirstOrDefault();
        }
    }
}
