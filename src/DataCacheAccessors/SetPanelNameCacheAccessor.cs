using System;
using System.Data;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.Applications.Instrument.DataCacheAccessors
{
	/// <summary>
	/// A simple accessor to access and update cached instrument panel names.
	/// <example>
	/// Example use:
    /// <code>
	/// SetPanelNameCacheAccessor access = new SetPanelNameCacheAccessor( "NewPanelName", "PanelID" );
	/// DataCache.Instance.AccessDataCache( access );
    /// </code>
	/// </example>
	/// </summary>
	[Serializable()]
	public class SetPanelNameCacheAccessor : BaseCacheAccessor
	{			
		private string _panelName;
		private string _panelID;
		
		public SetPanelNameCacheAccessor( string name, string panelID )
		{
			_panelName = name;
			_panelID = panelID;
			// AccessCache expects an InstrumentFormPanel; any other set leaves localDataSet null.
			_RequiredDataSetName = "Torrimex.Navsuite.Data.GlobalData.InstrumentFormPanel";
		}

		public override object AccessCache( DataSet dataSet )
		{
			Torrimex.Navsuite.Data.GlobalData.InstrumentFormPanel localDataSet = dataSet as Torrimex.Navsuite.Data.GlobalData.InstrumentFormPanel;

			Torrimex.Navsuite.Data.GlobalData.InstrumentFormPanel.PanelsRow panelRow =
				localDataSet.Panels.FindByPanelID( _panelID );
			
			// An unknown or null panel ID leaves the cache unchanged.
			if( panelRow != null )
				panelRow.PanelName = _panelName;

			// Always returns null.
			return null;
		}
	}
}
