// Stand-in for the small Torrimex toolkit and Navsuite services the instrument application uses:
// configuration resources, language translation (LT), exception publishing, trace logging, the
// XML-serializable dictionary of the dashboard files and the node's online status.
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.SharedLocalModules;

namespace Torrimex.Navsuite.ConfigurationResources
{
    /// <summary>
    /// Reads read-only configuration DataSets shipped in the Resources folder.
    /// </summary>
    public static class ConfigurationResourceRetriever
    {
        /// <summary>
        /// A new <typeparamref name="T"/> filled from <c>&lt;stubs folder&gt;/Resources/&lt;T name&gt;.xml</c>
        /// (left empty, with a note on standard error, when the file is missing).
        /// </summary>
        public static T GetDataSet<T>() where T : DataSet, new()
        {
            T dataSet = new T();
            string file = Path.Combine(DataDirectoryHelper.ResourcesPath, typeof(T).Name + ".xml");

            if (File.Exists(file))
            {
                dataSet.ReadXml(file, dataSet.Tables.Count > 0 ? XmlReadMode.IgnoreSchema : XmlReadMode.Auto);
                dataSet.AcceptChanges();
            }
            else
            {
                Console.Error.WriteLine("[Warning] ConfigurationResourceRetriever: no resource file " + file);
            }

            return dataSet;
        }
    }
}

namespace Torrimex.Toolkit.LanguageTranslation
{
    /// <summary>
    /// Language translation: texts by key from <c>&lt;stubs folder&gt;/Resources/Strings.xml</c>
    /// (<c>&lt;Strings&gt;&lt;String Key="..."&gt;text&lt;/String&gt;&lt;/Strings&gt;</c>), loaded once.
    /// </summary>
    public static class LT
    {
        /// <summary>
        /// Shown where a value is unknown.
        /// </summary>
        public const string NoValue = "---";

        private static readonly object _syncRoot = new object();
        private static readonly HashSet<string> _notedMissing = new HashSet<string>(StringComparer.Ordinal);
        private static readonly Lazy<Dictionary<string, string>> _strings = new Lazy<Dictionary<string, string>>(LoadStrings);

        /// <summary>
        /// Invariant number format used for channel values.
        /// </summary>
        public static NumberFormatInfo NumberFmt { get { return CultureInfo.InvariantCulture.NumberFormat; } }

        /// <summary>
        /// The text for the key; a missing key returns the key itself (noted once on standard error).
        /// </summary>
        public static string Get(string prKey) { return Lookup(prKey, true); }

        /// <summary>
        /// As <see cref="Get"/>, without noting a missing key.
        /// </summary>
        public static string GetOptional(string prKey) { return Lookup(prKey, false); }

        private static string Lookup(string prKey, bool prNoteMissing)
        {
            if (prKey == null)
            {
                return string.Empty;
            }

            string text;

            if (_strings.Value.TryGetValue(prKey, out text))
            {
                return text;
            }

            if (prNoteMissing)
            {
                lock (_syncRoot)
                {
                    if (_notedMissing.Add(prKey))
                    {
                        Console.Error.WriteLine("[Warning] LT: no text for key \"" + prKey + "\"");
                    }
                }
            }

            return prKey;
        }

        private static Dictionary<string, string> LoadStrings()
        {
            Dictionary<string, string> strings = new Dictionary<string, string>(StringComparer.Ordinal);
            string file = Path.Combine(DataDirectoryHelper.ResourcesPath, "Strings.xml");

            if (!File.Exists(file))
            {
                Console.Error.WriteLine("[Warning] LT: no string table at " + file);
                return strings;
            }

            XmlDocument document = new XmlDocument();
            document.Load(file);

            foreach (XmlElement element in document.SelectNodes("/Strings/String"))
            {
                strings[element.GetAttribute("Key")] = element.InnerText;
            }

            return strings;
        }
    }
}

namespace Torrimex.Toolkit.ExceptionManagement
{
    /// <summary>
    /// Publishes handled exceptions (to standard error).
    /// </summary>
    public static class ExceptionManager
    {
        public static void Publish(Exception prException)
        {
            if (prException != null)
            {
                Console.Error.WriteLine("[Exception] " + prException);
            }
        }
    }
}

namespace Torrimex.Navsuite.Logging
{
    /// <summary>
    /// A named trace channel writing <c>[Level] Name: message</c> lines to standard error.
    /// </summary>
    public class TraceLogFilter
    {
        private readonly string _name;

        public TraceLogFilter(string prName)
        {
            _name = prName ?? string.Empty;
        }

        public string Name { get { return _name; } }

        public void WriteLine(TraceLevel prLevel, string prMessage)
        {
            if (prLevel != TraceLevel.Off)
            {
                Console.Error.WriteLine("[" + prLevel + "] " + _name + ": " + prMessage);
            }
        }

        /// <summary>
        /// Writes the message followed by the detail.
        /// </summary>
        public void WriteLine(TraceLevel prLevel, string prMessage, string prDetail)
        {
            WriteLine(prLevel, prMessage + " " + prDetail);
        }
    }
}

namespace Torrimex.Navsuite.TraceLoggingFilters
{
    /// <summary>
    /// The suite's trace channels.
    /// </summary>
    public static class TraceLogFilters
    {
        public static readonly TraceLogFilter InstrumentPaneForm = new TraceLogFilter("InstrumentPaneForm");
    }
}

namespace Torrimex.Toolkit.Patterns.DAO
{
    /// <summary>
    /// A dictionary that XmlSerializer reads and writes as
    /// <c>&lt;item&gt;&lt;key&gt;(TKey)&lt;/key&gt;&lt;value&gt;(TValue)&lt;/value&gt;&lt;/item&gt;</c> entries,
    /// key and value each in their own XmlSerializer form (e.g. <c>&lt;int&gt;1&lt;/int&gt;</c>, <c>&lt;Cutout&gt;...&lt;/Cutout&gt;</c>).
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region Fields

        private const string ITEM = "item";
        private const string KEY = "key";
        private const string VALUE = "value";

        private static readonly XmlSerializer _keySerializer = new XmlSerializer(typeof(TKey));
        private static readonly XmlSerializer _valueSerializer = new XmlSerializer(typeof(TValue));

        #endregion

        #region IXmlSerializable

        public XmlSchema GetSchema() { return null; }

        /// <summary>
        /// Reads the item elements up to the end of the dictionary's element; an item needs a key, a
        /// missing value gives default(TValue), other elements are skipped.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();

            if (isEmpty)
            {
                return;
            }

            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                if (reader.LocalName != ITEM)
                {
                    reader.Skip();
                    continue;
                }

                bool hasKey = false;
                TKey key = default(TKey);
                TValue value = default(TValue);
                bool isEmptyItem = reader.IsEmptyElement;
                reader.ReadStartElement();

                while (!isEmptyItem && reader.MoveToContent() == XmlNodeType.Element)
                {
                    if (reader.LocalName == KEY && !reader.IsEmptyElement)
                    {
                        key = (TKey)ReadContent(reader, _keySerializer);
                        hasKey = true;
                    }
                    else if (reader.LocalName == VALUE && !reader.IsEmptyElement)
                    {
                        value = (TValue)ReadContent(reader, _valueSerializer);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }

                if (!isEmptyItem)
                {
                    reader.ReadEndElement();
                }
                if (!hasKey)
                {
                    throw new XmlException("A dictionary item has no key.");
                }

                Add(key, value);
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);

            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement(ITEM);
                writer.WriteStartElement(KEY);
                _keySerializer.Serialize(writer, pair.Key, namespaces);
                writer.WriteEndElement();
                writer.WriteStartElement(VALUE);
                _valueSerializer.Serialize(writer, pair.Value, namespaces);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads the one serialized element inside a key or value element, and that element's end.
        /// </summary>
        private static object ReadContent(XmlReader prReader, XmlSerializer prSerializer)
        {
            prReader.ReadStartElement();
            prReader.MoveToContent();
            object result = prSerializer.Deserialize(prReader);
            prReader.ReadEndElement();
            return result;
        }

        #endregion
    }
}

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// Whether this node is online (it starts online).
    /// </summary>
    public sealed class NodeStatusRegister
    {
        private static readonly NodeStatusRegister _instance = new NodeStatusRegister();
        private volatile bool _online = true;

        private NodeStatusRegister() { }

        public static NodeStatusRegister Instance { get { return _instance; } }

        public bool Online { get { return _online; } set { _online = value; } }
    }
}
