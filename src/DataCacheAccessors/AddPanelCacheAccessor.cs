/*
 * Finds or creates a panel row in the cached InstrumentFormPanel dataset and returns its PanelID.
 * A panel matches only when its name, dashboard ID and instrument-bar flag are all equal.
 * Otherwise a new row with a fresh GUID ID is added.
 */
namespace Torrimex.Navsuite.Applications.Instrument.DataCacheAccessors
{
    using System;
    using Torrimex.Navsuite.Data.GlobalData;
    using Torrimex.Navsuite.Common;
    using System.Data;
    using Torrimex.Navsuite.DataCaching;

    [Serializable]
    public class AddPanelCacheAccessor:BaseCacheAccessor
    {
        private string _PanelName;
        private string _DashboardID;
        private bool _InstrumentBar;

        public AddPanelCacheAccessor(string panelName,string dashboardID,bool instrumentBar)
        {
            
            _PanelName = panelName;
            _DashboardID = dashboardID;
            _InstrumentBar = instrumentBar;
            _RequiredDataSetName = "Torrimex.Navsuite.Data.GlobalData.InstrumentFormPanel";
        }


        public override object AccessCache(DataSet dataSet)
        {
            InstrumentFormPanel instr = dataSet as InstrumentFormPanel;
            
            // The bool is concatenated as "True" or "False" inside a quoted literal. A panel with
            // the same name and dashboard but the other bar flag therefore counts as a different
            // panel and gets its own row.
            DataRow[] existingPanelRows = instr.Panels.Select("PanelName='" + EscapeFilterValue(_PanelName) + "' AND DashboardID='" + EscapeFilterValue(_DashboardID) + "' AND InstrumentsBar='" + _InstrumentBar + "'");

            InstrumentFormPanel.PanelsRow panelRow;


            if(existingPanelRows.Length > 0)
            {
                // When several rows match, the first one returned by Select is reused.
                panelRow = (InstrumentFormPanel.PanelsRow)existingPanelRows[0];
            }
            else
            {
                panelRow = instr.Panels.NewPanelsRow();
                panelRow.PanelName = _PanelName;
                panelRow.DashboardID = _DashboardID;
                // A new GUID is used as the ID, so repeated calls with the same name, dashboard
                // and flag reuse the first panel rather than creating duplicates.
                panelRow.PanelID = System.Guid.NewGuid().ToString();
                panelRow.InstrumentsBar = _InstrumentBar;
                instr.Panels.AddPanelsRow(panelRow);
            }
            return panelRow.PanelID;
        }

        private static string EscapeFilterValue(string value)
        {
            // Doubles single quotes so values containing them still form a valid filter literal.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
