// Stand-in for the Navsuite client data channels (Torrimex.Navsuite.ClientChannels / ClientChannelHandling):
// the data channels defined in Channels.xml beside the application, each holding its latest text value
// and telling its observers (the gauges) whenever it changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Torrimex.Navsuite.ClientChannels;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.ClientChannels
{
    /// <summary>
    /// Told by a channel when its value or availability changes.
    /// </summary>
    public interface IClientChannelObserver
    {
        void DoUpdate(IClientChannel channel);
    }

    /// <summary>
    /// The unit a channel's value is displayed in.
    /// </summary>
    public class ChannelUnitInfo
    {
        public string CurrentDisplayUnit;
    }

    /// <summary>
    /// One data channel.
    /// </summary>
    public interface IClientChannel
    {
        string ChannelID { get; }
        string ChannelName { get; }
        string DisplayTitle { get; }
        string TextValue { get; }
        bool IsAvailable { get; }
        string UserChannelGroup { get; }
        ChannelUnitInfo ChannelUnitInfo { get; }

        void Attach(IClientChannelObserver o);
        void Detach(IClientChannelObserver o);
    }

    /// <summary>
    /// A channel whose value the data source sets; it is unavailable, showing LT.NoValue, until a value arrives.
    /// </summary>
    public class ClientChannel : IClientChannel
    {
        /// <summary>
        /// Orders channels by group, then name.
        /// </summary>
        public static readonly IComparer<ClientChannel> InstanceSorter = Comparer<ClientChannel>.Create(
            (x, y) => string.CompareOrdinal(x.UserChannelGroup + "\n" + x.ChannelName, y.UserChannelGroup + "\n" + y.ChannelName));

        private List<IClientChannelObserver> _observers = new List<IClientChannelObserver>();
        private XmlElement _definition;
        private ChannelUnitInfo _channelUnitInfo = new ChannelUnitInfo();
        private string _textValue = LT.NoValue;
        private bool _isAvailable;

        internal ClientChannel(XmlElement prDefinition)
        {
            _definition = prDefinition;
            _channelUnitInfo.CurrentDisplayUnit = prDefinition.GetAttribute("Unit");
        }

        public string ChannelID
        {
            get { return _definition.GetAttribute("ID"); }
        }

        public string ChannelName
        {
            get { return _definition.GetAttribute("Name"); }
        }

        public string DisplayTitle
        {
            get { return _definition.GetAttribute("Title"); }
        }

        public string UserChannelGroup
        {
            get { return _definition.GetAttribute("Group"); }
        }

        public ChannelUnitInfo ChannelUnitInfo
        {
            get { return _channelUnitInfo; }
        }

        public string TextValue
        {
            get { return _textValue; }
        }

        public bool IsAvailable
        {
            get { return _isAvailable; }
        }

        /// <summary>
        /// Adds the observer and updates it at once.
        /// </summary>
        public void Attach(IClientChannelObserver o)
        {
            _observers.Remove(o);
            _observers.Add(o);
            o.DoUpdate(this);
        }

        public void Detach(IClientChannelObserver o)
        {
            _observers.Remove(o);
        }

        /// <summary>
        /// A value arrives: the channel is available with that text; every observer is updated.
        /// </summary>
        public void SetValue(string prTextValue)
        {
            SetState(true, prTextValue);
        }

        /// <summary>
        /// The channel becomes unavailable; every observer is updated.
        /// </summary>
        public void SetUnavailable()
        {
            SetState(false, LT.NoValue);
        }

        private void SetState(bool prAvailable, string prTextValue)
        {
            _isAvailable = prAvailable;
            _textValue = prTextValue;
            _observers.RemoveAll(o => o is Control && ((Control)o).IsDisposed);

            foreach (IClientChannelObserver observer in _observers.ToArray())
            {
                observer.DoUpdate(this);
            }
        }
    }
}

namespace Torrimex.Navsuite.ClientChannelHandling
{
    /// <summary>
    /// Owns the channels, read once from Channels.xml beside the application.
    /// </summary>
    public sealed class ClientChannelHandler
    {
        private static ClientChannelHandler _instance;
        private ClientChannelCollection _clientChannels = new ClientChannelCollection();

        private ClientChannelHandler()
        {
            XmlDocument document = new XmlDocument();
            document.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Channels.xml"));

            foreach (XmlElement element in document.SelectNodes("/Channels/Channel"))
            {
                _clientChannels.Add(new ClientChannel(element));
            }
        }

        public static ClientChannelHandler Instance
        {
            get { return _instance ?? (_instance = new ClientChannelHandler()); }
        }

        public ClientChannelCollection ClientChannels
        {
            get { return _clientChannels; }
        }
    }

    /// <summary>
    /// The channels in file order, also found by ID (null for an unknown ID).
    /// </summary>
    public sealed class ClientChannelCollection : IEnumerable<IClientChannel>
    {
        private List<IClientChannel> _channels = new List<IClientChannel>();

        internal void Add(IClientChannel prChannel)
        {
            _channels.Add(prChannel);
        }

        public IClientChannel this[string prChannelID]
        {
            get { return _channels.Find(c => c.ChannelID == prChannelID); }
        }

        public IEnumerator<IClientChannel> GetEnumerator()
        {
            return _channels.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
