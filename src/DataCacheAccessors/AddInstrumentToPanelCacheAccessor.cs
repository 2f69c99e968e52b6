/*
 * Adds a gauge to a panel in the cached InstrumentFormPanel dataset, or updates it if already
 * there. The constructor stores every value as a string. AccessCache finds the gauge with
 * FindByGaugeID. If the row exists, it overwrites the type, assembly, channel, sensor, position
 * and size columns. Otherwise it builds a new row that also records the panel and cutout. Either
 * way the gauge ID is returned to the caller.
 */
namespace Torrimex.Navsuite.Applications.Instrument.DataCacheAccessors
{
    using System;
    using Torrimex.Navsuite.Data.GlobalData;
    using Torrimex.Navsuite.Common;
    using System.Data;
    using Torrimex.Navsuite.DataCaching;

    [Serializable]
    public class AddInstrumentToPanelCacheAccessor:BaseCacheAccessor
    {

        private string _PanelID;
        private string _GaugeID;
        private string _CutoutID;
        private string _GaugeType;
        private string _AssemblyName;
        private string _ChannelName;
        private string _SensorName;
        private string _ChannelID;
        private string _XCoordinate;
        private string _YCoordinate;
        private string _Width;
        private string _Height;

        /// <summary>
        /// The gaugeName argument becomes the gauge's ID and is the value FindByGaugeID matches on.
        /// The coordinate and size arguments are copied into the row as text without being parsed
        /// or range-checked.
        /// </summary>
        public AddInstrumentToPanelCacheAccessor(string panelID,
                                                 string gaugeName,
                                                 string cutoutID,
                                                 string gaugeType,
                                                 string assemblyName,
                                                 string channelName,       
                                                 string sensorName,                    
                                                 string channelID,
                                                 string xValue,
                                                 string yValue,
                                                 string width,
                                                 string height)
        {
            _PanelID = panelID;
            _GaugeID = gaugeName;
            _CutoutID = cutoutID;
            _GaugeType = gaugeType;
            _AssemblyName = assemblyName;
            _ChannelName = channelName;
            _SensorName = sensorName;
            _ChannelID = channelID;
            _XCoordinate = xValue;
            _YCoordinate = yValue;
            _Width = width;
            _Height = height;
            _RequiredDataSetName = "Torrimex.Navsuite.Data.GlobalData.InstrumentFormPanel";
        }


        public override object AccessCache(DataSet dataSet)
        {
            // A dataset of any other type leaves instr null, and the next line then throws
            // NullReferenceException.
            InstrumentFormPanel instr = dataSet as InstrumentFormPanel;

            InstrumentFormPanel.GaugeRow gaugeRow = instr.Gauge.FindByGaugeID(_GaugeID);
            // The update branch does not touch PanelID or CutoutID, so an existing gauge stays on
            // the panel and cutout it was first added with, even if different ones are passed in.
            if(gaugeRow != null)
            {
                gaugeRow.GaugeType = _GaugeType;
                gaugeRow.AssemblyName = _AssemblyName;
                gaugeRow.ChannelName = _ChannelName;
                gaugeRow.SensorName = _SensorName;
                gaugeRow.ChannelID = _ChannelID;
                gaugeRow.XCoordinate = _XCoordinate;
                gaugeRow.YCoordinate = _YCoordinate;
                gaugeRow.Width = _Width;
                gaugeRow.Height = _Height;
            }
            else
            {
                gaugeRow = instr.Gauge.NewGaugeRow();
                gaugeRow.GaugeID = _GaugeID;
                gaugeRow.PanelID = _PanelID;
                gaugeRow.CutoutID = _CutoutID;
                gaugeRow.GaugeType = _GaugeType;
                gaugeRow.AssemblyName = _AssemblyName;
                gaugeRow.ChannelName = _ChannelName;
                gaugeRow.SensorName = _SensorName;
                gaugeRow.ChannelID = _ChannelID;
                gaugeRow.XCoordinate = _XCoordinate;
                gaugeRow.YCoordinate = _YCoordinate;
                gaugeRow.Width = _Width;
                gaugeRow.Height = _Height;

                // The row only becomes part of the table here. Until AddGaugeRow runs, the values
                // set above live on a detached row.
                instr.Gauge.AddGaugeRow(gaugeRow);
            }

            // Both branches return the stored GaugeID, which equals the constructor's gaugeName
            // argument.
            return gaugeRow.GaugeID;
        }

    }
}
