using System;
using System.Data;
using System.Globalization;
using System.Reflection;

namespace Torrimex.Navsuite.Data
{
    /// <summary>
    /// Base of the hand-written typed tables: string columns, the first one the primary key, and rows
    /// of type TRow, so that ReadXml, Select and Rows.Find give typed rows.
    /// </summary>
    public abstract class TypedTable<TRow> : DataTable where TRow : DataRow
    {
        /// <summary>
        /// Columns are created in the given order, and the first one becomes the primary key.
        /// </summary>
        protected TypedTable(string prTableName, params string[] prStringColumns) : base(prTableName)
        {
            Locale = CultureInfo.InvariantCulture;

            foreach (string name in prStringColumns)
            {
                Columns.Add(new DataColumn(name, typeof(string), null, MappingType.Element));
            }

            // a key name unique in the set, so that a schema written with the data reads back
            Constraints.Add(new UniqueConstraint(prTableName + "Key", Columns[0], true));
        }

        /// <summary>
        /// The row with the given key, or null.
        /// </summary>
        protected TRow FindByKey(string prKey)
        {
            // A null key returns null instead of reaching Rows.Find.
            return prKey == null ? null : (TRow)Rows.Find(prKey);
        }

        protected override Type GetRowType()
        {
            // Arrays the table builds, such as Select results, get this element type, so callers
            // can cast them to TRow.
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder prBuilder)
        {
            // NonPublic is needed because the row constructors taking a DataRowBuilder are
            // internal. A TRow without one throws MissingMethodException.
            return (TRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
                                                  null, new object[] { prBuilder }, null);
        }
    }

    /// <summary>
    /// Base of the typed rows: string columns read null for DBNull and store DBNull for null.
    /// </summary>
    public abstract class TypedRow : DataRow
    {
        protected TypedRow(DataRowBuilder prBuilder) : base(prBuilder)
        {
        }

        protected string GetString(string prColumn)
        {
            // DBNull, and any non-string value, reads as null.
            return this[prColumn] as string;
        }

        protected void SetString(string prColumn, string prValue)
        {
            // Null is stored as DBNull, so a null written here reads back as null.
            this[prColumn] = (object)prValue ?? DBNull.Value;
        }
    }
}
