// Stand-in for the Navsuite data cache (Torrimex.Navsuite.DataCaching / DataCommon / SharedLocalModules):
// one shared instance per typed DataSet, loaded from and saved to XML files in the data folder, changed
// through cache accessors that run under a lock on the set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.SharedLocalModules;

namespace Torrimex.Navsuite.DataCaching
{
    /// <summary>
    /// An operation on one cached DataSet, named by the full name of its type.
    /// </summary>
    public interface ICacheAccessor
    {
        string RequiredDataSetName { get; }

        object AccessCache(DataSet prDataSet);
    }

    /// <summary>
    /// Base of the cache accessors: derived classes set _RequiredDataSetName in their constructor.
    /// </summary>
    [Serializable]
    public abstract class BaseCacheAccessor : ICacheAccessor
    {
        protected string _RequiredDataSetName;

        public string RequiredDataSetName
        {
            get { return _RequiredDataSetName; }
        }

        public abstract object AccessCache(DataSet dataSet);
    }

    /// <summary>
    /// The process-wide cache of typed DataSets, each kept as &lt;data folder&gt;/&lt;type name&gt;.xml.
    /// </summary>
    public sealed class DataCache
    {
        private static readonly DataCache _instance = new DataCache();
        private readonly Dictionary<Type, DataSet> _dataSets = new Dictionary<Type, DataSet>();

        public static DataCache Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The shared instance of the DataSet type, created and read from its file on first use.
        /// </summary>
        public DataSet GetDataSet(Type prType, bool prCreate)
        {
            lock (_dataSets)
            {
                DataSet dataSet;

                if (!_dataSets.TryGetValue(prType, out dataSet) && prCreate)
                {
                    dataSet = (DataSet)Activator.CreateInstance(prType);

                    if (File.Exists(FileOf(prType)))
                    {
                        dataSet.ReadXml(FileOf(prType), XmlReadMode.IgnoreSchema);
                        dataSet.AcceptChanges();
                    }

                    _dataSets[prType] = dataSet;
                }

                return dataSet;
            }
        }

        /// <summary>
        /// Runs the accessor on the set it names under a lock on that set, accepts and saves the changes.
        /// </summary>
        /// <returns>The accessor's result.</returns>
        public object AccessDataCache(ICacheAccessor prAccessor)
        {
            Type type = null;

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = type ?? assembly.GetType(prAccessor.RequiredDataSetName, false);
            }

            DataSet dataSet = GetDataSet(type, true);

            lock (dataSet)
            {
                object result = prAccessor.AccessCache(dataSet);
                dataSet.AcceptChanges();
                dataSet.WriteXml(FileOf(type), XmlWriteMode.IgnoreSchema);
                return result;
            }
        }

        private static string FileOf(Type prType)
        {
            return Path.Combine(DataDirectoryHelper.DataPath, prType.Name + ".xml");
        }
    }
}

namespace Torrimex.Navsuite.DataCommon
{
    /// <summary>
    /// Shortcuts for common cache updates.
    /// </summary>
    public static class DataCacheHelper
    {
        /// <summary>
        /// Sets the columns named in prValues on the row with the given key, adding the row when absent.
        /// </summary>
        public static void UpdateRow(Type prDataSetType, string prTableName, object[] prKeys, IDictionary prValues)
        {
            DataCache.Instance.AccessDataCache(new UpdateRowAccessor(prDataSetType, prTableName, prKeys, prValues));
        }

        [Serializable]
        private sealed class UpdateRowAccessor : BaseCacheAccessor
        {
            private string _tableName;
            private object[] _keys;
            private IDictionary _values;

            public UpdateRowAccessor(Type prDataSetType, string prTableName, object[] prKeys, IDictionary prValues)
            {
                _RequiredDataSetName = prDataSetType.FullName;
                _tableName = prTableName;
                _keys = prKeys;
                _values = prValues;
            }

            public override object AccessCache(DataSet dataSet)
            {
                DataTable table = dataSet.Tables[_tableName];
                DataRow row = table.Rows.Find(_keys);

                if (row == null)
                {
                    row = table.NewRow();

                    for (int index = 0; index < _keys.Length; index++)
                    {
                        row[table.PrimaryKey[index]] = _keys[index];
                    }

                    table.Rows.Add(row);
                }

                foreach (DictionaryEntry entry in _values)
                {
                    row[(string)entry.Key] = entry.Value;
                }

                return row;
            }
        }
    }
}

namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Where the suite keeps its files.
    /// </summary>
    public static class DataDirectoryHelper
    {
        /// <summary>
        /// The application's resources: Resources in the application's folder.
        /// </summary>
        public static string ResourcesPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); }
        }

        /// <summary>
        /// The dashboard definitions: Resources/Dashboards in the application's folder.
        /// </summary>
        public static string InstrumentDashboardsPath
        {
            get { return Path.Combine(ResourcesPath, "Dashboards"); }
        }

        /// <summary>
        /// The data folder: NAVSUITE_DATA when set, else Navsuite in the user's local application data;
        /// created when missing.
        /// </summary>
        public static string DataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("NAVSUITE_DATA");

                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Navsuite");
                }

                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
