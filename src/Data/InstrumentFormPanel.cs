using System.Data;
using System.Globalization;
using Torrimex.Navsuite.Data;

namespace Torrimex.Navsuite.Data.GlobalData
{
    /// <summary>
    /// Typed DataSet holding the instrument panels shared by all panes: the panels, the gauges placed
    /// in their cutouts and the persisted settings of each gauge. Deleting a panel deletes its gauges,
    /// deleting a gauge deletes its attributes (cascading foreign keys).
    /// </summary>
    /// <remarks>
    /// Hand-written in the shape of a designer-generated typed DataSet: ReadXml, Select and
    /// <c>Rows.Find</c> return the typed rows. String columns read as null when they hold DBNull.
    /// Tables and columns are looked up by name, so clones and copies of the set stay typed.
    /// </remarks>
    public class InstrumentFormPanel : DataSet
    {
        /// <summary>
        /// These names serve both the foreign key constraint and the relation. GetChildRows looks
        /// the relation up by this name.
        /// </summary>
        private const string RELATION_PANELS_GAUGE = "Panels_Gauge";
        private const string RELATION_GAUGE_ATTRIBUTES = "Gauge_GaugeAttributes";

        /// <summary>
        /// Creates the DataSet with its tables, keys and relations.
        /// </summary>
        public InstrumentFormPanel()
        {
            DataSetName = "InstrumentFormPanel";
            // Invariant culture keeps Select filters and comparisons the same on every machine.
            Locale = CultureInfo.InvariantCulture;

            // All three tables must be added before the relations below, because the Panels, Gauge
            // and GaugeAttributes properties look them up by name.
            Tables.Add(new PanelsDataTable());
            Tables.Add(new GaugeDataTable());
            Tables.Add(new GaugeAttributesDataTable());

            // Deleting a panel removes its gauges, and that in turn removes their attribute rows.
            // Changing a PanelID or GaugeID is copied down to the children.
            AddCascadeRelation(RELATION_PANELS_GAUGE, Panels.Columns["PanelID"], Gauge.Columns["PanelID"]);
            AddCascadeRelation(RELATION_GAUGE_ATTRIBUTES, Gauge.Columns["GaugeID"], GaugeAttributes.Columns["GaugeID"]);
        }

        #region Tables

        /// <summary>
        /// The instrument panels.
        /// </summary>
        public PanelsDataTable Panels
        {
            get { return (PanelsDataTable)Tables["Panels"]; }
        }

        /// <summary>
        /// The gauges of all panels.
        /// </summary>
        public GaugeDataTable Gauge
        {
            get { return (GaugeDataTable)Tables["Gauge"]; }
        }

        /// <summary>
        /// The persisted settings of all gauges.
        /// </summary>
        public GaugeAttributesDataTable GaugeAttributes
        {
            get { return (GaugeAttributesDataTable)Tables["GaugeAttributes"]; }
        }

        #endregion

        #region Schema helpers

        /// <summary>
        /// Adds a relation with a foreign key that deletes and updates the child rows in cascade.
        /// </summary>
        private void AddCascadeRelation(string prName, DataColumn prParent, DataColumn prChild)
        {
            ForeignKeyConstraint constraint = new ForeignKeyConstraint(prName, prParent, prChild);
            // With None, AcceptChanges or RejectChanges on a parent row do not propagate to its
            // child rows.
            constraint.AcceptRejectRule = AcceptRejectRule.None;
            constraint.DeleteRule = Rule.Cascade;
            constraint.UpdateRule = Rule.Cascade;
            // The constraint belongs to the child table, so adding a child whose parent key is
            // missing throws while constraints are enforced.
            prChild.Table.Constraints.Add(constraint);

            // createConstraints is false because the cascading foreign key is already in place.
            // The relation only provides GetChildRows.
            Relations.Add(new DataRelation(prName, prParent, prChild, false));
        }

        /// <summary>
        /// Copies rows into a typed array.
        /// </summary>
        private static T[] ToTypedRows<T>(DataRow[] prRows) where T : DataRow
        {
            // An empty input gives an empty array. The cast throws if a row is not T, which cannot
            // happen for rows built by these tables.
            T[] typedRows = new T[prRows.Length];

            for (int i = 0; i < prRows.Length; i++)
            {
                typedRows[i] = (T)prRows[i];
            }

            return typedRows;
        }

        #endregion

        #region Panels

        /// <summary>
        /// The Panels table: PanelID (key), PanelName, DashboardID, InstrumentsBar (bool).
        /// </summary>
        public class PanelsDataTable : TypedTable<PanelsRow>
        {
            /// <summary>
            /// The base constructor creates only string columns, so the bool column is added
            /// afterwards. PanelID remains the key.
            /// </summary>
            public PanelsDataTable() : base("Panels", "PanelID", "PanelName", "DashboardID")
            {
                // The column holds DBNull until set; the InstrumentsBar property reads that as
                // false.
                Columns.Add(new DataColumn("InstrumentsBar", typeof(bool), null, MappingType.Element));
            }

            /// <summary>
            /// Returns the panel with the given ID, or null.
            /// </summary>
            public PanelsRow FindByPanelID(string prPanelID)
            {
                // A null ID returns null.
                return FindByKey(prPanelID);
            }

            /// <summary>
            /// Creates a detached panel row.
            /// </summary>
            public PanelsRow NewPanelsRow()
            {
                // NewRow goes through NewRowFromBuilder, so the cast holds. The row stays detached
                // until AddPanelsRow.
                return (PanelsRow)NewRow();
            }

            /// <summary>
            /// Adds a panel row to the table.
            /// </summary>
            public void AddPanelsRow(PanelsRow prRow)
            {
                // PanelID is the primary key, so a null or duplicate value makes Rows.Add throw.
                Rows.Add(prRow);
            }
        }

        /// <summary>
        /// A row of the Panels table.
        /// </summary>
        public class PanelsRow : TypedRow
        {
            internal PanelsRow(DataRowBuilder prBuilder) : base(prBuilder)
            {
            }

            public string PanelID
            {
                get { return GetString("PanelID"); }
                // On a row already in the table, a new PanelID cascades to its gauges.
                set { SetString("PanelID", value); }
            }

            public string PanelName
            {
                get { return GetString("PanelName"); }
                set { SetString("PanelName", value); }
            }

            public string DashboardID
            {
                get { return GetString("DashboardID"); }
                set { SetString("DashboardID", value); }
            }

            /// <summary>
            /// Whether the panel belongs to the instrument bar (false when not set).
            /// </summary>
            public bool InstrumentsBar
            {
                // The type test turns DBNull into false instead of an InvalidCastException.
                get { return this["InstrumentsBar"] is bool && (bool)this["InstrumentsBar"]; }
                set { this["InstrumentsBar"] = value; }
            }

            /// <summary>
            /// The gauges of this panel.
            /// </summary>
            public GaugeRow[] GetGaugeRows()
            {
                // Returns an empty array for a panel with no gauges.
                return ToTypedRows<GaugeRow>(GetChildRows(RELATION_PANELS_GAUGE));
            }
        }

        #endregion

        #region Gauge

        /// <summary>
        /// The Gauge table: GaugeID (key), PanelID, CutoutID, GaugeType, AssemblyName, ChannelName,
        /// SensorName, ChannelID, XCoordinate, YCoordinate, Width, Height (all strings).
        /// </summary>
        public class GaugeDataTable : TypedTable<GaugeRow>
        {
            /// <summary>
            /// GaugeID comes first and so is the key. Coordinates and sizes are stored as strings,
            /// so callers parse them.
            /// </summary>
            public GaugeDataTable() : base("Gauge", "GaugeID", "PanelID", "CutoutID", "GaugeType", "AssemblyName", "ChannelName",
                                           "SensorName", "ChannelID", "XCoordinate", "YCoordinate", "Width", "Height")
            {
            }

            /// <summary>
            /// Returns the gauge with the given ID, or null.
            /// </summary>
            public GaugeRow FindByGaugeID(string prGaugeID)
            {
                return FindByKey(prGaugeID);
            }

            /// <summary>
            /// Creates a detached gauge row.
            /// </summary>
            public GaugeRow NewGaugeRow()
            {
                return (GaugeRow)NewRow();
            }

            /// <summary>
            /// Adds a gauge row to the table; when PanelID is set, that panel must exist.
            /// </summary>
            public void AddGaugeRow(GaugeRow prRow)
            {
                // GaugeID must be set and unique, or Rows.Add throws.
                Rows.Add(prRow);
            }
        }

        /// <summary>
        /// A row of the Gauge table.
        /// </summary>
        public class GaugeRow : TypedRow
        {
            internal GaugeRow(DataRowBuilder prBuilder) : base(prBuilder)
            {
            }

            public string GaugeID
            {
                get { return GetString("GaugeID"); }
                // On a row already in the table, a new GaugeID cascades to its attribute rows.
                set { SetString("GaugeID", value); }
            }

            public string PanelID
            {
                get { return GetString("PanelID"); }
                // While constraints are enforced, a PanelID with no matching panel row throws.
                set { SetString("PanelID", value); }
            }

            public string CutoutID
            {
                get { return GetString("CutoutID"); }
                set { SetString("CutoutID", value); }
            }

            public string GaugeType
            {
                get { return GetString("GaugeType"); }
                set { SetString("GaugeType", value); }
            }

            public string AssemblyName
            {
                get { return GetString("AssemblyName"); }
                set { SetString("AssemblyName", value); }
            }

            public string ChannelName
            {
                get { return GetString("ChannelName"); }
                set { SetString("ChannelName", value); }
            }

            public string SensorName
            {
                get { return GetString("SensorName"); }
                set { SetString("SensorName", value); }
            }

            public string ChannelID
            {
                get { return GetString("ChannelID"); }
                set { SetString("ChannelID", value); }
            }

            public string XCoordinate
            {
                get { return GetString("XCoordinate"); }
                set { SetString("XCoordinate", value); }
            }

            public string YCoordinate
            {
                get { return GetString("YCoordinate"); }
                set { SetString("YCoordinate", value); }
            }

            public string Width
            {
                get { return GetString("Width"); }
                set { SetString("Width", value); }
            }

            public string Height
            {
                get { return GetString("Height"); }
                set { SetString("Height", value); }
            }

            /// <summary>
            /// The persisted settings of this gauge.
            /// </summary>
            public GaugeAttributesRow[] GetGaugeAttributesRows()
            {
                // Returns an empty array for a gauge with no persisted settings.
                return ToTypedRows<GaugeAttributesRow>(GetChildRows(RELATION_GAUGE_ATTRIBUTES));
            }
        }

        #endregion

        #region GaugeAttributes

        /// <summary>
        /// The GaugeAttributes table: UniqueKey (key), GaugeID, AttributeName, AttributeValue.
        /// </summary>
        public class GaugeAttributesDataTable : TypedTable<GaugeAttributesRow>
        {
            /// <summary>
            /// UniqueKey comes first and so is the key; GaugeID is only the link to the gauge.
            /// </summary>
            public GaugeAttributesDataTable() : base("GaugeAttributes", "UniqueKey", "GaugeID", "AttributeName", "AttributeValue")
            {
            }

            /// <summary>
            /// Creates a detached attribute row.
            /// </summary>
            public GaugeAttributesRow NewGaugeAttributesRow()
            {
                return (GaugeAttributesRow)NewRow();
            }

            /// <summary>
            /// Adds an attribute row to the table; when GaugeID is set, that gauge must exist.
            /// </summary>
            public void AddGaugeAttributesRow(GaugeAttributesRow prRow)
            {
                // UniqueKey must be set and unique, or Rows.Add throws.
                Rows.Add(prRow);
            }
        }

        /// <summary>
        /// A row of the GaugeAttributes table: one persisted property of a gauge.
        /// </summary>
        public class GaugeAttributesRow : TypedRow
        {
            internal GaugeAttributesRow(DataRowBuilder prBuilder) : base(prBuilder)
            {
            }

            public string UniqueKey
            {
                get { return GetString("UniqueKey"); }
                set { SetString("UniqueKey", value); }
            }

            public string GaugeID
            {
                get { return GetString("GaugeID"); }
                set { SetString("GaugeID", value); }
            }

            public string AttributeName
            {
                get { return GetString("AttributeName"); }
                set { SetString("AttributeName", value); }
            }

            public string AttributeValue
            {
                get { return GetString("AttributeValue"); }
                set { SetString("AttributeValue", value); }
            }
        }

        #endregion
    }
}
