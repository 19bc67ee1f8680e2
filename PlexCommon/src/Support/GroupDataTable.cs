/*
 * Defines a two-column string table of key and value pairs. Key is required, unique, read-only and
 * the primary key, while Value may be null and can be edited.
 */
using System.Data;

namespace Plex.Common.Support
{
    public class GroupDataTable :
        DataTable
    {
        public GroupDataTable(string tableName)
            : base(tableName)
        {
            DataColumn column;

            column = new DataColumn();
            {
                column.AllowDBNull = false;
                column.Caption = "Key";
                column.ColumnName = "Key";
                column.DataType = typeof(string);
                column.ReadOnly = true;
                column.Unique = true;
            }
            Columns.Add(column);
            DataColumn keyColumn = column;

            column = new DataColumn();
            {
                column.AllowDBNull = true;
                column.Caption = "Value";
                column.ColumnName = "Value";
                column.DataType = typeof(string);
                column.ReadOnly = false;
                column.Unique = false;
            }
            Columns.Add(column);

            // Setting the primary key allows lookups by key with Rows.Find, and adding a second
            // row with the same key throws a ConstraintException.
            PrimaryKey = new DataColumn[] { keyColumn };
        }
    }
}
