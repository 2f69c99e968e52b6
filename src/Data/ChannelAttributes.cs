using System.Data;
using System.Globalization;
using Torrimex.Navsuite.Data;

namespace Torrimex.Navsuite.ConfigurationResources
{
    /// <summary>
    /// Typed DataSet of the per-channel gauge defaults (read from <c>Resources/ChannelAttributes.xml</c>):
    /// abbreviation, possible and default gauge types, damping factor, dial scale and colour ranges.
    /// A channel without a row is left out of the channel tree.
    /// </summary>
    /// <remarks>
    /// Hand-written in the shape of a designer-generated typed DataSet. Every column is a string that
    /// may be DBNull; callers test <c>row["Column"] != DBNull.Value</c>, the typed properties read null then.
    /// </remarks>
    public class ChannelAttributes : DataSet
    {
        /// <summary>
        /// ChannelID must stay first: TypedTable makes the first column the primary key, and
        /// FindByChannelID searches that key. Every column here is a string.
        /// </summary>
        private static readonly string[] COLUMN_NAMES = new string[]
        {
            "ChannelID", "Abbreviation", "PossibleGaugeTypes", "DefaultGaugeType", "DampingFactor",
            "DundasScaleMin", "DundasScaleMax", "DundasScaleStep",
            "DundasRange1Enabled", "DundasRange1Min", "DundasRange1Max", "DundasRange1Color",
            "DundasRange2Enabled", "DundasRange2Min", "DundasRange2Max", "DundasRange2Color",
            "DundasRange3Enabled", "DundasRange3Min", "DundasRange3Max", "DundasRange3Color"
        };

        /// <summary>
        /// Creates the DataSet with its ChannelAttribute table.
        /// </summary>
        public ChannelAttributes()
        {
            DataSetName = "ChannelAttributes";
            // Invariant culture makes filter and sort comparisons independent of the machine's
            // regional settings.
            Locale = CultureInfo.InvariantCulture;
            Tables.Add(new ChannelAttributeDataTable());
        }

        /// <summary>
        /// The channel attribute table.
        /// </summary>
        public ChannelAttributeDataTable ChannelAttribute
        {
            // The name must match the one passed to the table's base constructor. An unknown name
            // yields null. A table of another type throws InvalidCastException.
            get { return (ChannelAttributeDataTable)Tables["ChannelAttribute"]; }
        }

        #region ChannelAttribute

        /// <summary>
        /// The ChannelAttribute table, keyed by ChannelID.
        /// </summary>
        public class ChannelAttributeDataTable : TypedTable<ChannelAttributeRow>
        {
            public ChannelAttributeDataTable() : base("ChannelAttribute", COLUMN_NAMES)
            {
            }

            /// <summary>
            /// Returns the attributes of the given channel, or null when it has none.
            /// </summary>
            public ChannelAttributeRow FindByChannelID(string prChannelID)
            {
                // A null ID returns null without searching.
                return FindByKey(prChannelID);
            }
        }

        /// <summary>
        /// The attributes of one channel; each property reads null when the column holds DBNull.
        /// </summary>
        public class ChannelAttributeRow : TypedRow
        {
            /// <summary>
            /// Internal, so rows only come from the table's NewRowFromBuilder, which finds
            /// non-public constructors by reflection.
            /// </summary>
            internal ChannelAttributeRow(DataRowBuilder prBuilder) : base(prBuilder)
            {
            }

            public string Abbreviation { get { return GetString("Abbreviation"); } }
            public string PossibleGaugeTypes { get { return GetString("PossibleGaugeTypes"); } }
            public string DampingFactor { get { return GetString("DampingFactor"); } }
            public string DundasScaleMin { get { return GetString("DundasScaleMin"); } }
            public string DundasScaleMax { get { return GetString("DundasScaleMax"); } }
            public string DundasScaleStep { get { return GetString("DundasScaleStep"); } }
            public string DundasRange1Enabled { get { return GetString("DundasRange1Enabled"); } }
            public string DundasRange1Min { get { return GetString("DundasRange1Min"); } }
            public string DundasRange1Max { get { return GetString("DundasRange1Max"); } }
            public string DundasRange1Color { get { return GetString("DundasRange1Color"); } }
            public string DundasRange2Enabled { get { return GetString("DundasRange2Enabled"); } }
            public string DundasRange2Min { get { return GetString("DundasRange2Min"); } }
            public string DundasRange2Max { get { return GetString("DundasRange2Max"); } }
            public string DundasRange2Color { get { return GetString("DundasRange2Color"); } }
            public string DundasRange3Enabled { get { return GetString("DundasRange3Enabled"); } }
            public string DundasRange3Min { get { return GetString("DundasRange3Min"); } }
            public string DundasRange3Max { get { return GetString("DundasRange3Max"); } }
            public string DundasRange3Color { get { return GetString("DundasRange3Color"); } }
        }

        #endregion
    }
}
