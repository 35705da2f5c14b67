/*
 * Provides an in-memory table model in which each row holds its values in an object array whose
 * positions follow the column list. Columns and rows each keep a reference back to their table.
 * Column changes go through the table, so every row's array is padded, trimmed or reordered in
 * step with the columns. Rows are found by case-insensitive column name, or filtered with a small
 * parser that handles only equality conditions. Delete only marks a row, and AcceptChanges later
 * takes marked rows out of Rows. Copy builds new columns and row arrays but shares the stored
 * value objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelmeVex.Platform.Data_WelmeVex
{
    /// <summary>
    /// The column list for a DataTable_WelmeVex; Add, Insert and Remove also resize every row's
    /// ItemArray so each value stays at its column's index.
    /// </summary>
    public class DataColumnCollection_WelmeVex : List<DataColumn_WelmeVex>
    {
        /// <summary>
        /// Must be set before Add, Insert or Remove, since all three go through Table.Columns and
        /// Table.Rows; the DataTable_WelmeVex constructor sets it.
        /// </summary>
        public DataTable_WelmeVex Table { get; set; }
        /// <summary>
        /// Returns the collection itself, not a copy, so changes made through it skip the row
        /// resizing that Add, Insert and Remove do.
        /// </summary>
        public List<DataColumn_WelmeVex> dataColumns { get { return this; } }
        public new DataColumn_WelmeVex this[string columnName]
        {
            get
            {
                // Lookup ignores case by lowering both sides, so "Name" finds "NAME". When no
                // column matches, FindIndex gives -1 and the list indexer throws
                // ArgumentOutOfRangeException.
                return this[this.FindIndex(match => match.ColumnName.ToLower() == columnName.ToLower())];
            }
        }

        public DataColumn_WelmeVex Add(string columnName)
        {
            // Columns added without a type are recorded as string; this code stores the type but
            // never checks row values against it.
            return Add(columnName, typeof(string));
        }

        public DataColumn_WelmeVex Add(string columnName, Type dataType)
        {
            DataColumn_WelmeVex column = new DataColumn_WelmeVex() { ColumnName = columnName, DataType = dataType, Table = this.Table };
            // Goes through Table.Columns, which is only the same list as this when Table points
            // back to this collection, as the DataTable_WelmeVex constructor and Copy set it.
            this.Table.Columns.Add(column);

            // Each existing row gets one null slot at the end to match the new last column.
            // Example: rows of length 2 become length 3, with null at index 2.
            foreach (DataRow_WelmeVex row in Table.Rows)
            {
                List<object> arrList = row.ItemArray.ToList();
                arrList.Add(null);
                row.ItemArray = arrList.ToArray();
            }

            return column;
        }

        public DataColumn_WelmeVex Insert(string columnName, Type dataType, int index)
        {
            DataColumn_WelmeVex column = new DataColumn_WelmeVex() { ColumnName = columnName, DataType = dataType, Table = this.Table };
            // index follows List.Insert rules (0 to Count inclusive); an index outside that range
            // throws before any row is touched.
            this.Table.Columns.Insert(index, column);

            foreach (DataRow_WelmeVex row in Table.Rows)
            {
                List<object> arrList = row.ItemArray.ToList();
                // The null slot goes at the same index as the column, so values at or after index
                // shift right together with their columns.
                arrList.Insert(index, null);
                row.ItemArray = arrList.ToArray();
            }

            return column;
        }

        public new void Remove(string columnName)
        {
            try
            {
                // Takes the first case-insensitive match. If there is none, indexing the empty
                // array throws, and the catch leaves columns and rows unchanged.
                DataColumn_WelmeVex item = this.Where(t => t.ColumnName.ToLower() == columnName.ToLower()).ToArray()[0];
                // The index must be read before base.Remove, because once the column is gone
                // IndexOf would return -1.
                int index = IndexOf(item);
                base.Remove(item);

                foreach (DataRow_WelmeVex row in Table.Rows)
                {
                    List<object> arrList = row.ItemArray.ToList();
                    // Dropping the slot at the removed column's index keeps later values aligned
                    // with their columns, which have each shifted left by one.
                    arrList.RemoveAt(index);
                    row.ItemArray = arrList.ToArray();
                }
            }
            catch (Exception)
            {

            }
        }

        public bool Contains(string columnName)
        {
            bool item = false;
            try
            {
                // Any match, including a duplicate name, makes this true. With no match the array
                // indexer throws, and the catch turns that into false.
                var val = this.Where(t => t.ColumnName.ToLower() == columnName.ToLower()).ToArray()[0];
                if (val != null)
                {
                    item = true;
                }
            }
            catch (Exception)
            {

            }
            return item;
        }
    }

    public class DataColumn_WelmeVex
    {
        public string ColumnName { get; set; }
        public Type DataType { get; set; }
        public DataTable_WelmeVex Table { get; set; }

        public void SetOrdinal(int ordinal)
        {
            // Needs Table to be set and this column object to be in Table.Columns; otherwise
            // SetColumnOrdinal throws ArgumentException.
            this.Table.SetColumnOrdinal(this, ordinal);
        }
    }

    public class DataRowCollection_WelmeVex : List<DataRow_WelmeVex>
    {
        public DataTable_WelmeVex Table { get; set; }
        public List<DataRow_WelmeVex> dataRows { get { return this; } }

        /// <summary>
        /// Adds the row as given, without copying it or checking its ItemArray length or Table
        /// reference.
        /// </summary>
        public new void Add(DataRow_WelmeVex row)
        {
            base.Add(row);
        }

        public DataRow_WelmeVex Add(params object[] values)
        {
            int numValues = values.Length;
            // The values are copied into a new array, so the caller's array stays separate from
            // the row. An empty call gives a row with zero values, whatever the column count.
            object[] newValues = new object[numValues];
            if (numValues > 0)
                values.CopyTo(newValues, 0);
            DataRow_WelmeVex row = new DataRow_WelmeVex() { ItemArray = newValues, Table = this.Table };

            this.Add(row);
            return row;
        }
    }

    public class DataRow_WelmeVex
    {
        public object[] ItemArray { get; set; }
        public DataTable_WelmeVex Table { get; set; }

        public object this[int columnIndex]
        {
            get
            {
                // Position-based access; the index must fall within ItemArray, which the column
                // operations keep the same length as Columns.
                return ItemArray[columnIndex];
            }
            set { ItemArray[columnIndex] = value; }
        }

        public object this[string columnName]
        {
            get
            {
                // Name lookup ignores case. An unknown name gives index -1, and the array access
                // throws IndexOutOfRangeException.
                return ItemArray[Table.Columns.FindIndex(match => match.ColumnName.ToLower() == columnName.ToLower())];
            }
            set
            {
                ItemArray[Table.Columns.FindIndex(match => match.ColumnName.ToLower() == columnName.ToLower())] = value;
            }
        }

        public T Field<T>(string columnName)
        {
            // The cast unboxes or casts the stored object, so T must match the stored type. An int
            // read as long throws InvalidCastException, and a null read as a value type throws
            // NullReferenceException.
            return (T)ItemArray[Table.Columns.FindIndex(match => match.ColumnName.ToLower() == columnName.ToLower())];
        }

        public void Delete()
        {
            // Only marks the row; it stays in Table.Rows until AcceptChanges runs.
            this.Table.InsertRowToDelete(this);
        }
    }

    public sealed class DataSelect_WelmeVex
    {
        private DataTable_WelmeVex mDataTable;
        private string mFilterExpression;

        /// <summary>
        /// Matching is case-sensitive on the bare substring, so "AND" is not a separator, and
        /// column names or values must not contain the text "and".
        /// </summary>
        private static string[] mSplitString_And = { "and" };
        private static string[] mSplitString_Or = { "or" };

        public DataSelect_WelmeVex(DataTable_WelmeVex table, string filterExpression)
        {
            mDataTable = table;
            mFilterExpression = filterExpression;
        }

        public DataRow_WelmeVex[] SelectRows()
        {
            List<DataRow_WelmeVex> rows = new List<DataRow_WelmeVex>();

            List<EqualExpression> expList = new List<EqualExpression>();
            // Example: "Code = 'A1' and Level = 3" splits into "Code = 'A1' " and " Level = 3".
            // These give column Code with value A1 and column Level with value 3.
            string[] subFilters = mFilterExpression.Split(mSplitString_And, StringSplitOptions.RemoveEmptyEntries);
            foreach (string subFilter in subFilters)
            {
                // Each part needs an '='; without one, IndexOf gives -1 and Substring throws.
                int signIndex = subFilter.IndexOf('=');

                string columnName = subFilter.Substring(0, signIndex).Trim();
                // Column names match exactly here, case included, unlike the row indexers. A part
                // naming an unknown column is dropped and does not count as a failure.
                int columnIndex = mDataTable.Columns.FindIndex(t => t.ColumnName == columnName);
                if (columnIndex != -1)
                {
                    string value = subFilter.Substring(signIndex + 1).Trim();
                    // A value starting with a quote loses its first and last characters, so 'A1'
                    // becomes A1; unquoted values are kept as written. An empty value after '='
                    // makes value[0] throw.
                    if (value[0] == '\'')
                    {
                        value = value.Remove(0, 1);
                        value = value.Remove(value.Length - 1, 1);
                    }

                    expList.Add(new EqualExpression() { ColumnIndex = columnIndex, Value = value });
                }
            }

            foreach (DataRow_WelmeVex row in mDataTable.Rows)
            {
                // A row matches only if there is at least one usable condition, so a filter with
                // none returns an empty array rather than every row.
                bool isMatch = expList.Count > 0;
                foreach (EqualExpression exp in expList)
                {
                    // Compares the stored value's ToString with the filter text, so an int 3
                    // matches "3". All conditions must hold, which combines them with AND.
                    if (row[exp.ColumnIndex].ToString() != exp.Value)
                    {
                        isMatch = false;
                        break;
                    }
                }

                if (isMatch)
                {
                    rows.Add(row);
                }
            }

            return rows.ToArray();
        }

        class EqualExpression
        {
            public int ColumnIndex { get; set; }
            public Type ColumnType { get; set; }
            public string Value { get; set; }
        }
    }

    public class DataSet_WelmeVex
    {
        public string DataSetName { get; set; } = "";
        public List<DataTable_WelmeVex> Tables { get; set; } = new List<DataTable_WelmeVex>();
    }

    public class DataTable_WelmeVex
    {
        /// <summary>
        /// Rows marked by DataRow_WelmeVex.Delete, held here until AcceptChanges removes them from
        /// Rows.
        /// </summary>
        List<DataRow_WelmeVex> mRowsToDelete = new List<DataRow_WelmeVex>();

        public string TableName { get; set; }
        public DataSet_WelmeVex DataSet { get; set; }
        public DataColumnCollection_WelmeVex Columns { get; set; }
        public DataRowCollection_WelmeVex Rows { get; set; }

        public DataTable_WelmeVex()
        {
            // Both collections point back at this table, which their Add, Insert and Remove paths
            // need.
            Columns = new DataColumnCollection_WelmeVex() { Table = this };
            Rows = new DataRowCollection_WelmeVex() { Table = this };
        }

        public DataRow_WelmeVex NewRow()
        {
            // The value array is sized to the current column count and filled with nulls. The row
            // goes into Rows right away, so a caller that adds it again lists it twice.
            DataRow_WelmeVex row = new DataRow_WelmeVex()
            {
                ItemArray = new object[this.Columns.Count],
                Table = this
            };
            this.Rows.Add(row);

            return row;
        }

        public void ImportRow(DataRow_WelmeVex row)
        {
            // Adds the same row object, not a copy, and leaves its Table reference unchanged, so
            // the row still points to its former table.
            this.Rows.Add(row);
        }

        public DataTable_WelmeVex Copy()
        {
            DataTable_WelmeVex dtTemp = new DataTable_WelmeVex() { TableName = this.TableName, DataSet = null };
            // Columns go in through List.Add, not the name-based Add, which would call
            // Table.Columns.Add and pad rows; no rows exist at this point.
            DataColumnCollection_WelmeVex newCols = new DataColumnCollection_WelmeVex();
            newCols.Table = dtTemp;
            dtTemp.Columns = newCols;
            foreach (DataColumn_WelmeVex column in this.Columns)
            {
                newCols.Add(new DataColumn_WelmeVex()
                {
                    ColumnName = column.ColumnName,
                    DataType = column.DataType,
                    Table = dtTemp
                });
            }

            DataRowCollection_WelmeVex newRows = new DataRowCollection_WelmeVex();
            newRows.Table = dtTemp;
            dtTemp.Rows = newRows;
            foreach (DataRow_WelmeVex row in this.Rows)
            {
                int numValues = row.ItemArray.Length;
                // Each row gets a new array, but its elements are the same object references, so
                // mutable values are shared with the source table.
                object[] newValues = new object[numValues];
                if (numValues > 0)
                    row.ItemArray.CopyTo(newValues, 0);
                newRows.Add(new DataRow_WelmeVex()
                {
                    ItemArray = newValues,
                    Table = dtTemp
                });
            }

            return dtTemp;
        }

        public DataTable_WelmeVex Clone()
        {
            // Returns the full copy including rows, not only the column layout.
            return Copy();
        }

        public DataRow_WelmeVex[] Select(string filterExpression)
        {
            DataSelect_WelmeVex selecter = new DataSelect_WelmeVex(this, filterExpression);
            return selecter.SelectRows();
        }

        public void InsertRowToDelete(DataRow_WelmeVex row)
        {
            this.mRowsToDelete.Add(row);
        }

        public void AcceptChanges()
        {
            // List.Remove drops the first reference-equal entry; a marked row that is no longer in
            // Rows is skipped without error.
            foreach (DataRow_WelmeVex row in mRowsToDelete)
            {
                this.Rows.Remove(row);
            }
        }

        public void SetColumnOrdinal(DataColumn_WelmeVex column, int newIndex)
        {
            // IndexOf compares by reference, so the column must be the same object held in
            // Columns.
            int originIndex = this.Columns.IndexOf(column);
            if (originIndex == -1)
            {
                throw new ArgumentException();
            }

            // Only the upper bound is checked here; a negative newIndex reaches List.Insert, which
            // throws ArgumentOutOfRangeException.
            if (this.Columns.Count <= newIndex)
            {
                throw new ArgumentException();
            }

            if (originIndex == newIndex)
            {
                return;
            }

            int sourceIndex = originIndex;
            // Moving right inserts one slot further, because removing the original then shifts it
            // back to newIndex. Example: moving index 0 to 2 inserts at 3, then removes at 0.
            if (newIndex > originIndex)
            {
                newIndex++;
            }
            this.Columns.Insert(newIndex, column);
            // Moving left, the insert lands before the original and pushes it one to the right.
            // Example: moving index 2 to 0 inserts at 0, then removes at 3.
            if (newIndex <= originIndex)
            {
                originIndex++;
            }
            this.Columns.RemoveAt(originIndex);

            foreach (DataRow_WelmeVex row in Rows)
            {
                List<object> values = new List<object>(row.ItemArray);
                // Each row's values get the same insert-then-remove with the same adjusted
                // indices, reading the value at sourceIndex, the column's index before the move.
                object data = values[sourceIndex];
                values.Insert(newIndex, data);
                values.RemoveAt(originIndex);

                row.ItemArray = values.ToArray();
            }
        }
    }
}
