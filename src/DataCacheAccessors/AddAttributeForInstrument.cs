/*
 * Inserts or updates gauge attributes in the cached InstrumentFormPanel dataset. The constructor
 * captures a gauge ID and a list of name/value pairs. AccessCache looks up each pair by gauge ID
 * and attribute name. It overwrites the value of a matching row, except for Title and Units rows,
 * and otherwise adds a new row keyed by a fresh GUID. It always returns null.
 */
namespace Torrimex.Navsuite.Applications.Instrument.DataCacheAccessors
{
    using System;
    using Torrimex.Navsuite.Data.GlobalData;
    using Torrimex.Navsuite.Common;
    using System.Data;
    using System.Collections;
    using Torrimex.Navsuite.DataCaching;

    [Serializable] 
    public class AddAttributeForInstrument:BaseCacheAccessor
    {
        private string _GaugeID;
        /// <summary>
        /// Each element must be a string array with the attribute name at index 0 and the value at
        /// index 1; any other element type makes the foreach cast throw InvalidCastException.
        /// </summary>
        private ArrayList _Attributes;

        public AddAttributeForInstrument(string gaugeID,ArrayList attributes)
        {
            _GaugeID = gaugeID;
            _Attributes = attributes;
            _RequiredDataSetName = "Torrimex.Navsuite.Data.GlobalData.InstrumentFormPanel";
        }


        public override object AccessCache(DataSet dataSet)
        {
            // If the dataset is not an InstrumentFormPanel, the 'as' cast yields null and the
            // first GaugeAttributes access throws NullReferenceException.
            InstrumentFormPanel instr = dataSet as InstrumentFormPanel;

            foreach(string [] attrib in _Attributes)
            {
                // Both values are quote-escaped because they sit inside single-quoted DataTable
                // filter literals. For example, Roll'Rate becomes Roll''Rate. If several rows
                // match, only the first is updated.
                DataRow[] existingRows = instr.GaugeAttributes.Select("GaugeID='" + EscapeFilterValue(_GaugeID) + "' AND AttributeName='" + EscapeFilterValue(attrib[0]) + "'");
            
                InstrumentFormPanel.GaugeAttributesRow attribRow;


                if(existingRows.Length > 0)
                {
                    attribRow = (InstrumentFormPanel.GaugeAttributesRow)existingRows[0];
                    // Existing Title and Units rows keep their stored value, so this accessor can
                    // add them but never change them.
                    if(attribRow.AttributeName != "Title" && attribRow.AttributeName != "Units")
                    {
                        attribRow.AttributeValue = attrib[1];
                    }
                }
                else
                {
                    attribRow = instr.GaugeAttributes.NewGaugeAttributesRow();
                    attribRow.UniqueKey = System.Guid.NewGuid().ToString();
                    attribRow.GaugeID = _GaugeID;
                    attribRow.AttributeName = attrib[0];
                    attribRow.AttributeValue = attrib[1];
                    instr.GaugeAttributes.AddGaugeAttributesRow(attribRow);
                }
            }
            return null;
        }

        private static string EscapeFilterValue(string value)
        {
            // A null value passes through unchanged, and string concatenation then turns it into
            // an empty literal in the filter.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
