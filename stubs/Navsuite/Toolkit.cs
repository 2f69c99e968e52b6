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
    /// Reads the configuration DataSets shipped in the Resources folder.
    /// </summary>
    public static class ConfigurationResourceRetriever
    {
        /// <summary>
        /// A new T filled from Resources/&lt;T name&gt;.xml.
        /// </summary>
        public static T GetDataSet<T>() where T : DataSet, new()
        {
            T dataSet = new T();
            dataSet.ReadXml(Path.Combine(DataDirectoryHelper.ResourcesPath, typeof(T).Name + ".xml"), XmlReadMode.IgnoreSchema);
            dataSet.AcceptChanges();
            return dataSet;
        }
    }
}

namespace Torrimex.Toolkit.LanguageTranslation
{
    /// <summary>
    /// Language translation: texts by key from Resources/Strings.xml
    /// (&lt;Strings&gt;&lt;String Key="..."&gt;text&lt;/String&gt;&lt;/Strings&gt;).
    /// </summary>
    public static class LT
    {
        /// <summary>
        /// Shown where a value is unknown.
        /// </summary>
        public const string NoValue = "---";

        private static Dictionary<string, string> _strings;

        /// <summary>
        /// The number format channel values are written in.
        /// </summary>
        public static NumberFormatInfo NumberFmt
        {
            get { return CultureInfo.InvariantCulture.NumberFormat; }
        }

        /// <summary>
        /// The text for the key; a missing key is noted on standard error and returned itself.
        /// </summary>
        public static string Get(string prKey)
        {
            if (!Strings.ContainsKey(prKey))
            {
                Console.Error.WriteLine("[Warning] LT: no text for key \"" + prKey + "\"");
            }

            return GetOptional(prKey);
        }

        /// <summary>
        /// The text for the key, else the key itself.
        /// </summary>
        public static string GetOptional(string prKey)
        {
            string text;
            return Strings.TryGetValue(prKey, out text) ? text : prKey;
        }

        private static Dictionary<string, string> Strings
        {
            get
            {
                if (_strings == null)
                {
                    _strings = new Dictionary<string, string>();
                    XmlDocument document = new XmlDocument();
                    document.Load(Path.Combine(DataDirectoryHelper.ResourcesPath, "Strings.xml"));

                    foreach (XmlElement element in document.SelectNodes("/Strings/String"))
                    {
                        _strings[element.GetAttribute("Key")] = element.InnerText;
                    }
                }

                return _strings;
            }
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
            Console.Error.WriteLine("[Exception] " + prException);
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
        private string _name;

        public TraceLogFilter(string prName)
        {
            _name = prName;
        }

        public void WriteLine(TraceLevel prLevel, string prMessage)
        {
            Console.Error.WriteLine("[" + prLevel + "] " + _name + ": " + prMessage);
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
        private static XmlSerializer _keySerializer = new XmlSerializer(typeof(TKey));
        private static XmlSerializer _valueSerializer = new XmlSerializer(typeof(TValue));

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();

            while (!isEmpty && reader.MoveToContent() == XmlNodeType.Element)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                TKey key = (TKey)_keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                TValue value = (TValue)_valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                Add(key, value);
            }

            if (!isEmpty)
            {
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                _keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                _valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// Whether this node is online (it starts online).
    /// </summary>
    public sealed class NodeStatusRegister
    {
        private static NodeStatusRegister _instance = new NodeStatusRegister();
        private bool _online = true;

        public static NodeStatusRegister Instance
        {
            get { return _instance; }
        }

        public bool Online
        {
            get { return _online; }
            set { _online = value; }
        }
    }
}
