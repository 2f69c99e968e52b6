using System;
using System.Data;
using System.Globalization;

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
            Locale = CultureInfo.InvariantCulture;
            Tables.Add(new ChannelAttributeDataTable());
        }

        /// <summary>
        /// The channel attribute table.
        /// </summary>
        public ChannelAttributeDataTable ChannelAttribute
        {
            get { return (ChannelAttributeDataTable)Tables["ChannelAttribute"]; }
        }

        #region ChannelAttribute

        /// <summary>
        /// The ChannelAttribute table, keyed by ChannelID.
        /// </summary>
        public class ChannelAttributeDataTable : DataTable
        {
            public ChannelAttributeDataTable() : base("ChannelAttribute")
            {
                Locale = CultureInfo.InvariantCulture;
                foreach (string name in COLUMN_NAMES)
                {
                    Columns.Add(new DataColumn(name, typeof(string), null, MappingType.Element));
                }
                Columns["ChannelID"].AllowDBNull = false;
                PrimaryKey = new DataColumn[] { Columns["ChannelID"] };
            }

            /// <summary>
            /// Returns the attributes of the given channel, or null when it has none.
            /// </summary>
            public ChannelAttributeRow FindByChannelID(string prChannelID)
            {
                return prChannelID == null ? null : (ChannelAttributeRow)Rows.Find(prChannelID);
            }

            protected override Type GetRowType()
            {
                return typeof(ChannelAttributeRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder prBuilder)
            {
                return new ChannelAttributeRow(prBuilder);
            }
        }

        /// <summary>
        /// The attributes of one channel; each property reads null when the column holds DBNull.
        /// </summary>
        public class ChannelAttributeRow : DataRow
        {
            internal ChannelAttributeRow(DataRowBuilder prBuilder) : base(prBuilder)
            {
            }

            public string Abbreviation { get { return this["Abbreviation"] as string; } }
            public string PossibleGaugeTypes { get { return this["PossibleGaugeTypes"] as string; } }
            public string DampingFactor { get { return this["DampingFactor"] as string; } }
            public string DundasScaleMin { get { return this["DundasScaleMin"] as string; } }
            public string DundasScaleMax { get { return this["DundasScaleMax"] as string; } }
            public string DundasScaleStep { get { return this["DundasScaleStep"] as string; } }
            public string DundasRange1Enabled { get { return this["DundasRange1Enabled"] as string; } }
            public string DundasRange1Min { get { return this["DundasRange1Min"] as string; } }
            public string DundasRange1Max { get { return this["DundasRange1Max"] as string; } }
            public string DundasRange1Color { get { return this["DundasRange1Color"] as string; } }
            public string DundasRange2Enabled { get { return this["DundasRange2Enabled"] as string; } }
            public string DundasRange2Min { get { return this["DundasRange2Min"] as string; } }
            public string DundasRange2Max { get { return this["DundasRange2Max"] as string; } }
            public string DundasRange2Color { get { return this["DundasRange2Color"] as string; } }
            public string DundasRange3Enabled { get { return this["DundasRange3Enabled"] as string; } }
            public string DundasRange3Min { get { return this["DundasRange3Min"] as string; } }
            public string DundasRange3Max { get { return this["DundasRange3Max"] as string; } }
            public string DundasRange3Color { get { return this["DundasRange3Color"] as string; } }
        }

        #endregion
    }
}
