/*
 * Deletes one panel row from a cached InstrumentFormPanel dataset. The constructor records the
 * panel key and names the dataset the cache must supply, and AccessCache then finds the row by
 * that key and marks it deleted.
 */
using System;
using System.Data;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.Applications.Instrument.DataCacheAccessors
{
    [Serializable]
    public class DeletePanelCacheAccessor : BaseCacheAccessor
    {
        string _PanelID;

        public DeletePanelCacheAccessor(string panelID)
        {
            _PanelID = panelID;
            // The cache uses this full type name to decide which dataset is passed to AccessCache.
            _RequiredDataSetName = "Torrimex.Navsuite.Data.GlobalData.InstrumentFormPanel";
        }

        /// <summary>
        /// Access data in the cache.
        /// </summary>
        /// <param name="dataSet">Reference to specified dataset.</param>
        /// <returns>The result of the query for possible chaining.</returns>
        public override object AccessCache(DataSet dataSet)
        {
            InstrumentFormPanel instrumentPanelDataSet = dataSet as InstrumentFormPanel;

            InstrumentFormPanel.PanelsRow panelRow = instrumentPanelDataSet.Panels.FindByPanelID(_PanelID);

            // An unknown panel ID is not an error: nothing changes and the method still returns
            // null.
            if(panelRow != null)
            {
                panelRow.Delete();
            }

            return null;
        }
    }
}
