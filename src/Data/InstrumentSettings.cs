using System.Data;
using System.Globalization;

namespace Torrimex.Navsuite.Data.LocalData
{
    /// <summary>
    /// Typed DataSet of the instrument application's local settings: name/value pairs such as
    /// the last panel shown in each mode (<c>PanelIDMain</c>, <c>PanelIDBar</c>).
    /// </summary>
    /// <remarks>
    /// Hand-written in the shape of a designer-generated typed DataSet; ReadXml, Select and
    /// <c>Rows.Find</c> return <see cref="SettingsRow"/> rows.
    /// </remarks>
    public class InstrumentSettings : DataSet
    {
        /// <summary>
        /// Creates the DataSet with its Settings table.
        /// </summary>
        public InstrumentSettings()
        {
            DataSetName = "InstrumentSettings";
            // Invariant culture keeps setting lookups independent of regional settings.
            Locale = CultureInfo.InvariantCulture;
            Tables.Add(new SettingsDataTable());
        }

        /// <summary>
        /// The settings table.
        /// </summary>
        public SettingsDataTable Settings
        {
            get { return (SettingsDataTable)Tables["Settings"]; }
        }

        #region Settings

        /// <summary>
        /// The Settings table: setName (key), setValue.
        /// </summary>
        public class SettingsDataTable : TypedTable<SettingsRow>
        {
            /// <summary>
            /// setName comes first and so is the key. With the default CaseSensitive of false,
            /// names differing only in case collide.
            /// </summary>
            public SettingsDataTable() : base("Settings", "setName", "setValue")
            {
            }

            /// <summary>
            /// Returns the setting with the given name, or null.
            /// </summary>
            public SettingsRow FindBysetName(string prSetName)
            {
                // A null name returns null.
                return FindByKey(prSetName);
            }
        }

        /// <summary>
        /// A row of the Settings table; string values read as null when they hold DBNull.
        /// </summary>
        public class SettingsRow : TypedRow
        {
            /// <summary>
            /// Internal, so rows only come from NewRowFromBuilder.
            /// </summary>
            internal SettingsRow(DataRowBuilder prBuilder) : base(prBuilder)
            {
            }

            /// <summary>
            /// The value of the setting.
            /// </summary>
            public string setValue
            {
                // Read-only; writes go through the row indexer.
                get { return GetString("setValue"); }
            }
        }

        #endregion
    }
}
