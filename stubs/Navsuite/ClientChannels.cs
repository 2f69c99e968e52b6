// Stand-in for the Navsuite client data channels (Torrimex.Navsuite.ClientChannels / ClientChannelHandling):
// the instrument data channels defined in Channels.xml beside the stubs assembly, each holding its latest
// text value and telling its observers (the gauges) whenever it changes.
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
        public string CurrentDisplayUnit { get; internal set; }
    }

    /// <summary>
    /// One instrument data channel.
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
    /// A channel whose value is set by the data source (<see cref="SetValue"/>, <see cref="SetUnavailable"/>).
    /// It starts unavailable with the text <see cref="LT.NoValue"/>.
    /// </summary>
    public class ClientChannel : IClientChannel
    {
        #region Fields

        private static readonly IComparer<ClientChannel> _instanceSorter = new GroupThenNameComparer();
        private readonly object _syncRoot = new object();
        private readonly List<IClientChannelObserver> _observers = new List<IClientChannelObserver>();
        private readonly string _channelID;
        private readonly string _channelName;
        private readonly string _displayTitle;
        private readonly string _userChannelGroup;
        private readonly ChannelUnitInfo _channelUnitInfo = new ChannelUnitInfo();
        private string _textValue = LT.NoValue;
        private bool _isAvailable;

        #endregion

        public ClientChannel(string prChannelID, string prChannelName, string prDisplayTitle, string prUserChannelGroup, string prDisplayUnit)
        {
            if (string.IsNullOrEmpty(prChannelID))
            {
                throw new ArgumentException("A channel needs an ID.", "prChannelID");
            }

            _channelID = prChannelID;
            _channelName = prChannelName ?? prChannelID;
            _displayTitle = prDisplayTitle ?? string.Empty;
            _userChannelGroup = prUserChannelGroup ?? string.Empty;
            _channelUnitInfo.CurrentDisplayUnit = prDisplayUnit ?? string.Empty;
        }

        #region Properties

        /// <summary>
        /// Orders channels by UserChannelGroup, then ChannelName (ordinal).
        /// </summary>
        public static IComparer<ClientChannel> InstanceSorter { get { return _instanceSorter; } }

        public string ChannelID { get { return _channelID; } }
        public string ChannelName { get { return _channelName; } }
        public string DisplayTitle { get { return _displayTitle; } }
        public string UserChannelGroup { get { return _userChannelGroup; } }
        public ChannelUnitInfo ChannelUnitInfo { get { return _channelUnitInfo; } }
        public string TextValue { get { return _textValue; } }
        public bool IsAvailable { get { return _isAvailable; } }

        #endregion

        #region Observers

        /// <summary>
        /// Adds the observer (once) and updates it at once with the current state.
        /// </summary>
        public void Attach(IClientChannelObserver o)
        {
            if (o == null)
            {
                throw new ArgumentNullException("o");
            }

            lock (_syncRoot)
            {
                if (!_observers.Contains(o))
                {
                    _observers.Add(o);
                }
            }

            Update(o);
        }

        public void Detach(IClientChannelObserver o)
        {
            lock (_syncRoot) { _observers.Remove(o); }
        }

        #endregion

        #region Value

        /// <summary>
        /// Makes the channel available with the given text (null makes it unavailable) and updates every observer.
        /// </summary>
        public void SetValue(string prTextValue)
        {
            if (prTextValue == null)
            {
                SetUnavailable();
                return;
            }

            SetState(true, prTextValue);
        }

        /// <summary>
        /// Makes the channel unavailable (text <see cref="LT.NoValue"/>) and updates every observer.
        /// </summary>
        public void SetUnavailable()
        {
            SetState(false, LT.NoValue);
        }

        private void SetState(bool prAvailable, string prTextValue)
        {
            List<IClientChannelObserver> observers;

            lock (_syncRoot)
            {
                _isAvailable = prAvailable;
                _textValue = prTextValue;
                observers = new List<IClientChannelObserver>(_observers);
            }

            foreach (IClientChannelObserver observer in observers)
            {
                Update(observer);
            }
        }

        /// <summary>
        /// Updates one observer; a Control owned by another thread is updated on its own thread (BeginInvoke),
        /// a disposed one is detached.
        /// </summary>
        private void Update(IClientChannelObserver prObserver)
        {
            Control control = prObserver as Control;

            if (control != null && control.IsDisposed)
            {
                Detach(prObserver);
            }
            else if (control != null && control.IsHandleCreated && control.InvokeRequired)
            {
                control.BeginInvoke((MethodInvoker)delegate
                {
                    if (!control.IsDisposed)
                    {
                        prObserver.DoUpdate(this);
                    }
                });
            }
            else
            {
                prObserver.DoUpdate(this);
            }
        }

        #endregion

        #region GroupThenNameComparer

        private sealed class GroupThenNameComparer : IComparer<ClientChannel>
        {
            public int Compare(ClientChannel x, ClientChannel y)
            {
                if (ReferenceEquals(x, y)) return 0;
                if (x == null) return -1;
                if (y == null) return 1;

                int result = string.CompareOrdinal(x.UserChannelGroup, y.UserChannelGroup);
                return result != 0 ? result : string.CompareOrdinal(x.ChannelName, y.ChannelName);
            }
        }

        #endregion
    }
}

namespace Torrimex.Navsuite.ClientChannelHandling
{
    /// <summary>
    /// Owns the client channels, read once from Channels.xml beside the stubs assembly.
    /// </summary>
    public sealed class ClientChannelHandler
    {
        private static readonly Lazy<ClientChannelHandler> _instance = new Lazy<ClientChannelHandler>(() => new ClientChannelHandler());
        private readonly ClientChannelCollection _clientChannels;

        private ClientChannelHandler()
        {
            _clientChannels = new ClientChannelCollection(LoadChannels(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Channels.xml")));
        }

        public static ClientChannelHandler Instance { get { return _instance.Value; } }

        /// <summary>
        /// Every channel, in file order.
        /// </summary>
        public ClientChannelCollection ClientChannels { get { return _clientChannels; } }

        /// <summary>
        /// Reads <c>&lt;Channels&gt;&lt;Channel ID Name Title Group Unit/&gt;&lt;/Channels&gt;</c>; a missing file gives no channels.
        /// </summary>
        private static List<ClientChannel> LoadChannels(string prFile)
        {
            List<ClientChannel> channels = new List<ClientChannel>();

            if (!File.Exists(prFile))
            {
                Console.Error.WriteLine("[Warning] ClientChannelHandler: no channel definitions at " + prFile);
                return channels;
            }

            XmlDocument document = new XmlDocument();
            document.Load(prFile);

            foreach (XmlElement element in document.SelectNodes("/Channels/Channel"))
            {
                channels.Add(new ClientChannel(element.GetAttribute("ID"), element.GetAttribute("Name"),
                    element.GetAttribute("Title"), element.GetAttribute("Group"), element.GetAttribute("Unit")));
            }

            return channels;
        }
    }

    /// <summary>
    /// The channels in file order, also looked up by ID.
    /// </summary>
    public sealed class ClientChannelCollection : IEnumerable<IClientChannel>
    {
        private readonly List<IClientChannel> _channels = new List<IClientChannel>();
        private readonly Dictionary<string, IClientChannel> _byID = new Dictionary<string, IClientChannel>(StringComparer.Ordinal);

        internal ClientChannelCollection(IEnumerable<ClientChannel> prChannels)
        {
            foreach (ClientChannel channel in prChannels)
            {
                if (_byID.ContainsKey(channel.ChannelID))
                {
                    Console.Error.WriteLine("[Warning] ClientChannelHandler: duplicate channel " + channel.ChannelID + " ignored");
                    continue;
                }

                _byID.Add(channel.ChannelID, channel);
                _channels.Add(channel);
            }
        }

        /// <summary>
        /// The channel with the given ID, or null for an unknown or null ID.
        /// </summary>
        public IClientChannel this[string prChannelID]
        {
            get
            {
                IClientChannel channel;
                return prChannelID != null && _byID.TryGetValue(prChannelID, out channel) ? channel : null;
            }
        }

        public int Count { get { return _channels.Count; } }

        public IEnumerator<IClientChannel> GetEnumerator() { return _channels.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
