/*
 * Deletes one gauge row from a cached InstrumentFormPanel dataset, but only when the row found by
 * the stored gauge key is also on the stored panel; otherwise the dataset is left as it is.
 */
using System;
using System.Data;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.Applications.Instrument.DataCacheAccessors
{
    [Serializable]
    public class RemoveInstrumentCacheAccessor : BaseCacheAccessor
    {
        string _gaugeName;
        string _panelID;

        public RemoveInstrumentCacheAccessor(string gaugeName, string panelID)
        {
            this._gaugeName = gaugeName;
            this._panelID = panelID;
            this._RequiredDataSetName = "Torrimex.Navsuite.Data.GlobalData.InstrumentFormPanel";
        }

        /// <summary>
        /// Access data in the cache.
        /// </summary>
        /// <param name="dataSet">Reference to specified dataset.</param>
        /// <returns>The result of the query for possible chaining.</returns>
        public override object AccessCache(DataSet dataSet)
        {
            InstrumentFormPanel instrumentPanelDataSet = dataSet as InstrumentFormPanel;

            // The gauge name is used directly as the key of the Gauge table.
            InstrumentFormPanel.GaugeRow gaugeRow = instrumentPanelDataSet.Gauge.FindByGaugeID(this._gaugeName);


            // Both tests must pass: if gauge "G1" sits on panel "P2", a request for ("G1", "P1")
            // deletes nothing, and an unknown gauge key deletes nothing either.
            if ((gaugeRow != null) && (gaugeRow.PanelID == this._panelID))
            {
                gaugeRow.Delete();
            }

            return null;
        }
    }
}
