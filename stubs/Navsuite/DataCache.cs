// Stand-in for the Navsuite data cache (Torrimex.Navsuite.DataCaching / DataCommon / SharedLocalModules):
// one shared instance per typed DataSet, loaded from and saved to XML files in the data folder, changed
// only through cache accessors that run under a lock on the set.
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
    /// Base of the cache accessors: derived classes set <see cref="_RequiredDataSetName"/> in their constructor.
    /// </summary>
    [Serializable]
    public abstract class BaseCacheAccessor : ICacheAccessor
    {
        protected string _RequiredDataSetName;

        /// <summary>
        /// The full type name of the DataSet the accessor works on.
        /// </summary>
        public string RequiredDataSetName { get { return _RequiredDataSetName; } }

        public abstract object AccessCache(DataSet dataSet);
    }

    /// <summary>
    /// The process-wide cache of typed DataSets, persisted as <c>&lt;DataPath&gt;/&lt;type name&gt;.xml</c>.
    /// </summary>
    public sealed class DataCache
    {
        #region Fields

        private static readonly DataCache _instance = new DataCache();
        private readonly object _syncRoot = new object();
        private readonly Dictionary<Type, DataSet> _dataSets = new Dictionary<Type, DataSet>();
        private readonly Dictionary<string, Type> _typesByName = new Dictionary<string, Type>(StringComparer.Ordinal);

        #endregion

        private DataCache() { }

        /// <summary>
        /// The single cache instance.
        /// </summary>
        public static DataCache Instance { get { return _instance; } }

        #region Public methods

        /// <summary>
        /// Returns the shared instance of the given DataSet type, creating and loading it on first use
        /// when <paramref name="prCreate"/> is true (otherwise null when it has not been loaded yet).
        /// </summary>
        public DataSet GetDataSet(Type prType, bool prCreate)
        {
            if (prType == null)
            {
                throw new ArgumentNullException("prType");
            }
            if (!typeof(DataSet).IsAssignableFrom(prType))
            {
                throw new ArgumentException(prType.FullName + " is not a DataSet type.", "prType");
            }

            lock (_syncRoot)
            {
                DataSet dataSet;

                if (!_dataSets.TryGetValue(prType, out dataSet) && prCreate)
                {
                    dataSet = (DataSet)Activator.CreateInstance(prType);
                    string file = GetFilePath(prType);

                    if (File.Exists(file))
                    {
                        dataSet.ReadXml(file, dataSet.Tables.Count > 0 ? XmlReadMode.IgnoreSchema : XmlReadMode.Auto);
                        dataSet.AcceptChanges();
                    }

                    _dataSets[prType] = dataSet;
                    _typesByName[prType.FullName] = prType;
                }

                return dataSet;
            }
        }

        /// <summary>
        /// Runs the accessor on the DataSet it names, under a lock on that set, then accepts and saves
        /// the changes. If the accessor throws, its changes are rejected and the exception passes on.
        /// </summary>
        /// <returns>The accessor's result.</returns>
        public object AccessDataCache(ICacheAccessor prAccessor)
        {
            if (prAccessor == null)
            {
                throw new ArgumentNullException("prAccessor");
            }

            Type type = ResolveType(prAccessor.RequiredDataSetName);
            DataSet dataSet = GetDataSet(type, true);

            lock (dataSet)
            {
                object result;

                try
                {
                    result = prAccessor.AccessCache(dataSet);
                }
                catch
                {
                    dataSet.RejectChanges();
                    throw;
                }

                dataSet.AcceptChanges();
                Save(dataSet, type);
                return result;
            }
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// Finds the DataSet type with the given full name among the cached sets and the loaded assemblies.
        /// </summary>
        private Type ResolveType(string prFullName)
        {
            if (string.IsNullOrEmpty(prFullName))
            {
                throw new ArgumentException("The accessor names no DataSet.");
            }

            lock (_syncRoot)
            {
                Type type;

                if (_typesByName.TryGetValue(prFullName, out type))
                {
                    return type;
                }

                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(prFullName, false);

                    if (type != null && typeof(DataSet).IsAssignableFrom(type))
                    {
                        _typesByName[prFullName] = type;
                        return type;
                    }
                }
            }

            throw new InvalidOperationException("No DataSet type named " + prFullName + " is loaded.");
        }

        private static string GetFilePath(Type prType)
        {
            return Path.Combine(DataDirectoryHelper.DataPath, prType.Name + ".xml");
        }

        /// <summary>
        /// Writes the set to a temporary file first, so a failed write never leaves a truncated file.
        /// </summary>
        private static void Save(DataSet prDataSet, Type prType)
        {
            string file = GetFilePath(prType);
            string temp = file + ".tmp";

            prDataSet.WriteXml(temp, XmlWriteMode.IgnoreSchema);

            if (File.Exists(file))
            {
                File.Delete(file);
            }
            File.Move(temp, file);
        }

        #endregion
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
        /// Finds the row with the given primary key in the named table (adding it when absent) and sets
        /// the columns named in <paramref name="prValues"/>; runs through the cache, so it locks and saves.
        /// </summary>
        public static void UpdateRow(Type prDataSetType, string prTableName, object[] prKeys, IDictionary prValues)
        {
            if (prDataSetType == null)
            {
                throw new ArgumentNullException("prDataSetType");
            }

            DataCache.Instance.AccessDataCache(new UpdateRowAccessor(prDataSetType, prTableName, prKeys, prValues));
        }

        #region UpdateRowAccessor

        /// <summary>
        /// The accessor behind <see cref="UpdateRow"/>.
        /// </summary>
        [Serializable]
        private sealed class UpdateRowAccessor : BaseCacheAccessor
        {
            private readonly string _tableName;
            private readonly object[] _keys;
            private readonly IDictionary _values;

            public UpdateRowAccessor(Type prDataSetType, string prTableName, object[] prKeys, IDictionary prValues)
            {
                _RequiredDataSetName = prDataSetType.FullName;
                _tableName = prTableName;
                _keys = prKeys ?? new object[0];
                _values = prValues;
            }

            public override object AccessCache(DataSet dataSet)
            {
                DataTable table = dataSet.Tables[_tableName];

                if (table == null)
                {
                    throw new ArgumentException("DataSet " + dataSet.DataSetName + " has no table " + _tableName + ".");
                }

                DataColumn[] keyColumns = table.PrimaryKey;

                if (keyColumns.Length != _keys.Length)
                {
                    throw new ArgumentException("Table " + _tableName + " has " + keyColumns.Length + " key column(s), " + _keys.Length + " key value(s) given.");
                }

                DataRow row = keyColumns.Length > 0 ? table.Rows.Find(_keys) : null;
                bool isNew = row == null;

                if (isNew)
                {
                    row = table.NewRow();

                    for (int i = 0; i < keyColumns.Length; i++)
                    {
                        row[keyColumns[i]] = _keys[i] ?? DBNull.Value;
                    }
                }

                if (_values != null)
                {
                    foreach (DictionaryEntry entry in _values)
                    {
                        row[Convert.ToString(entry.Key)] = entry.Value ?? DBNull.Value;
                    }
                }

                if (isNew)
                {
                    table.Rows.Add(row);
                }

                return row;
            }
        }

        #endregion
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
        /// The application's resources: <c>Resources</c> in the application's folder.
        /// </summary>
        public static string ResourcesPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); }
        }

        /// <summary>
        /// The dashboard definitions: <c>Resources/Dashboards</c> in the application's folder.
        /// </summary>
        public static string InstrumentDashboardsPath
        {
            get { return Path.Combine(ResourcesPath, "Dashboards"); }
        }

        /// <summary>
        /// The data folder: <c>NAVSUITE_DATA</c> when set, else <c>&lt;LocalApplicationData&gt;/Navsuite</c>;
        /// created when missing. Read anew on every call.
        /// </summary>
        public static string DataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("NAVSUITE_DATA");

                if (string.IsNullOrEmpty(path))
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    path = Path.Combine(string.IsNullOrEmpty(root) ? Path.GetTempPath() : root, "Navsuite");
                }

                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
