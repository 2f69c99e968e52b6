/*
 * Shows a panel of live instruments laid over the cutouts of a dashboard, and lets the user
 * create, configure, save, rename and delete such panels. Panels and gauges live in the data
 * cache. DrawDashboard rebuilds the instrument area from the stored rows, GetInstrument builds
 * each gauge and attaches it to its client channel, and SavePanel writes the gauges and their
 * persisted properties back by reflection. Configuration is a menu-driven sequence: pick a
 * dashboard, fill placeholders in the configurator, then edit each gauge in dialogs that mark the
 * panel changed until it is saved or cancelled. Selection state sits in shared fields that
 * panel_Enter sets and the Do... handlers read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Torrimex.Navsuite.ClientChannelHandling;
using Torrimex.Navsuite.ClientChannels;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.ConfigurationResources;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Applications.Instrument.DataCacheAccessors;
using Torrimex.Navsuite.Data.LocalData;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.TraceLoggingFilters;
using Torrimex.Navsuite.UI;
using Torrimex.Toolkit.ExceptionManagement;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.PanelInstruments;
using ButtonState = Torrimex.Navsuite.Common.UI.ButtonState;

namespace Torrimex.Navsuite.Applications.Instrument
{
    /// <summary>
    /// One instance serves either a main instrument pane or the instrument bar, chosen by the
    /// constructor flag. Both kinds keep their panels in the same panel table, told apart by the
    /// InstrumentsBar column. Each kind also has its own last-used panel setting.
    /// </summary>
    public sealed class InstrumentPaneForm : PaneBaseControl
    {
        /// <summary>
        /// Shared error trace for every instance. The conversion and save helpers below write
        /// failures here instead of throwing them.
        /// </summary>
        public static TraceLogFilter TraceLogFilter = TraceLogFilters.InstrumentPaneForm;

        #region User Interface Constants

        /// <summary>
        /// Fixed dashboard key for the instrument bar, used in place of a user-chosen dashboard
        /// both when a bar panel is drawn and when a new bar panel is configured.
        /// </summary>
        private const int INSTRUMENT_BAR_ID = 7777;
        /// <summary>
        /// Pixels taken off the pane height for each bar gauge; with a pane 60 pixels high, each
        /// loaded bar gauge is made 52 pixels high.
        /// </summary>
        private const int INSTRUMENT_BAR_SIZE_PAD = 8;
        /// <summary>
        /// Typed gauge values must be shorter than this many characters, so the scale and range
        /// edit handlers accept at most nine characters.
        /// </summary>
        private const int GAUGE_VALUE_LIMIT = 10;
        /// <summary>
        /// Fraction of the scale range that ManageScaleStep uses as the smallest step; for a range
        /// of 0 to 500 the smallest step is 15.
        /// </summary>
        private const double MINIMUM_SCALE_STEP = 0.03;

        /// <summary>
        /// Button keys passed to ApplicationMenu.GetButton together with the name of the menu panel
        /// that owns them; they must match the names defined in the menu configuration.
        /// </summary>
        private const string BTN_CONFIG_DIAL_GAUGE_RANGE_COLOR = "btnConfigDialGaugeRangeColor";
        private const string BTN_CONFIG_DIAL_GAUGE_RANGE_MAXIMUM = "btnConfigDialGaugeRangeMaximum";
        private const string BTN_CONFIG_DIAL_GAUGE_RANGE_MINIMUM = "btnConfigDialGaugeRangeMinimum";
        private const string BTN_CONFIG_DIAL_GAUGE_RANGE_ON_OFF = "btnConfigDialGaugeRangeOnOff";
        private const string BTN_CONFIG_DIAL_GAUGE_SCALE_MAXIMUM = "btnConfigDialGaugeScaleMaximum";
        private const string BTN_CONFIG_DIAL_GAUGE_SCALE_MINIMUM = "btnConfigDialGaugeScaleMinimum";
        private const string BTN_CONFIG_DIAL_GAUGE_SCALESTEP = "btnConfigDialGaugeScaleStep";
        private const string BTN_CONFIG_GAUGE_FINISH = "btnConfigGaugeFinish";
        private const string BTN_CONFIG_GAUGE_SET_GAUGE_TYPE = "btnConfigGaugeSetGaugeType";
        private const string BTN_CONFIG_GAUGE_CONFIG_ANALOG_GAUGE = "btnConfigGaugeConfigAnalogGauge";
        private const string BTN_CONFIG_GAUGE_SELECT_DATA_CHANNEL = "btnConfigGaugeSelectDataChannel";
        private const string BTN_CONFIGURE_GAUGE = "btnConfigureGauge";
        private const string BTN_DELETE_INSTRUMENT = "btnDeleteInstrument";
        private const string BTN_DELETE_PANEL = "btnDeletePanel";
        private const string BTN_OK = "btnOK";
        private const string BTN_SELECT = "btnSelect";
        private const string BTN_SELECT_DASHBOARD_NEXT = "btnDashboardNext";

        /// <summary>
        /// Menu panel names compared with ApplicationMenu.CurrentPanelName to decide focus,
        /// selection and redraw behaviour.
        /// </summary>
        private const string CONFIG_DIAL_GAUGE_RANGE = "ConfigDialGaugeRange";
        private const string CONFIG_DIAL_GAUGE_SCALE = "ConfigDialGaugeScale";
        private const string CONFIG_GAUGE = "ConfigGauge";
        private const string MAIN_PANEL = "MainPanel";
        private const string SELECT_DASHBOARD_PANEL = "SelectDashboardPanel";

        #endregion

        /// <summary>
        /// ID of the panel on display, or empty when none is shown. DrawDashboard, SavePanel and
        /// panel deletion update it, and most handlers use it as the target panel.
        /// </summary>
        private string _currentPanelID = string.Empty;        
        private string _panelName = string.Empty;
        /// <summary>
        /// Name typed for a panel still being created. SavePanel copies it into _panelName while
        /// _newPanelInProgress is set, then clears it.
        /// </summary>
        private string _newPanelName = string.Empty;
        private string _ChannelID = string.Empty;
        /// <summary>
        /// True after an unsaved edit in the configurator. PanelChanged keeps it in step with the
        /// finish button, and cancelling asks for confirmation only while it is set.
        /// </summary>
        private bool _panelChanged;
        /// <summary>
        /// Set from dashboard selection until the new panel is saved or another panel is drawn.
        /// While set, the configurator shows every cutout as a placeholder and a typed name goes to
        /// _newPanelName.
        /// </summary>
        private bool _newPanelInProgress;
        /// <summary>
        /// Raised by DrawDashboard while the instrument area is cleared and refilled, so that
        /// panel_Enter ignores focus events from controls being removed or added.
        /// </summary>
        private bool _isClearInProgress;
        /// <summary>
        /// Fixed in the constructor. When true, the pane holds bar panels that use the fixed bar
        /// dashboard, with no background image and no dashboard selector.
        /// </summary>
        private bool _isInstrumentsBar;
        private Dashboard _dashboard;
        private Dashboards _dashboards;
        /// <summary>
        /// Tag text of the last selected cutout. In the dashboard selector each cutout tag is a
        /// dashboard ID, which DoSelectDashboardNext converts back to an int key.
        /// </summary>
        private object _cutoutSelection;
        /// <summary>
        /// Control that last raised Validated; panel_Enter resets its back colour before showing a
        /// new selection.
        /// </summary>
        private Control _lastSelected;
        /// <summary>
        /// Last selected cutout of any kind, gauge or placeholder. The delete, channel and gauge
        /// type handlers replace it in place and reuse its size, location and tag.
        /// </summary>
        private Control _currentCutoutControl;
        /// <summary>
        /// Last selected gauge. Selecting a placeholder afterwards does not clear it. The dial
        /// scale and range handlers cast it to a circular gauge, so a circular gauge must have been
        /// selected first.
        /// </summary>
        private Control _currentCutoutGaugeControl;
        /// <summary>
        /// Range chosen when a range minimum or maximum dialog was opened. The content-changed
        /// handlers read it because their event does not say which range.
        /// </summary>
        private DialGaugeRangeSelecter _dialGaugeRangeSelecter;
        private Color CUTOUT_BACK_COLOR = Color.Transparent;
        private DashboardType _currentDashboardType;
        /// <summary>
        /// Names of gauges to remove from the data store on the next save or panel delete.
        /// DeleteGaugesFromDataStore empties it after a pass that does not throw.
        /// </summary>
        private ArrayList _deletedControls = new ArrayList();
        /// <summary>
        /// Whether the channel tree lists only available channels. DisplayChannels reads it, and
        /// the property setter mirrors it on the dialog's toggle button.
        /// </summary>
        private bool _ShowActiveChannels = true;
        private ChannelAttributes _ChannelAttributes;
        /// <summary>
        /// Cached panel, gauge and gauge attribute tables. They are reloaded after a save and on
        /// panel change events, and locked while panels are read.
        /// </summary>
        private InstrumentFormPanel _globalDataset;
        /// <summary>
        /// Local settings that remember the last panel shown for each pane kind.
        /// </summary>
        private InstrumentSettings _localDataset;
        /// <summary>
        /// Text edit dialog that is currently open, if any, so that DeactivatePane can close it.
        /// </summary>
        private NavTextboxEditDialog _editForm;
        /// <summary>
        /// Must be set before DoSelectPanel, DisplayPanels or DoReturnFromLoadPanel runs, since
        /// each uses it without a null check.
        /// </summary>
        public NavScrollingGridDialog _LoadPanelDialog;
        /// <summary>
        /// Must be set before DisplayChannels, the ShowActiveChannels setter or DoSelectDataChannel
        /// runs, since each uses it without a null check.
        /// </summary>
        public NavTreeDialog _SelectDataChannelDialog;
        public NavNameInputDialog _NamePanelDialog;
        /// <summary>
        /// Child of pnlPane that holds every gauge, placeholder and selector cutout. Its Controls
        /// collection is the one list the pane walks to save, clear, select and hide instruments.
        /// </summary>
        public Panel _pnlInstruments;
        private System.ComponentModel.Container components = null;

        #region CONSTRUCTOR AND DESTRUCTOR

        /// <summary>
        /// Constructor for the main form.
        /// </summary>
        public InstrumentPaneForm(bool instrumentBar)
        {
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Both data sets come from the shared cache before anything is drawn, because
            // DrawDashboard and SavePanel read them directly.
            _globalDataset = DataCache.Instance.GetDataSet(typeof(InstrumentFormPanel), true) as InstrumentFormPanel;
            _localDataset = DataCache.Instance.GetDataSet(typeof(InstrumentSettings), true) as InstrumentSettings;
        _ChannelAttributes =  ConfigurationResourceRetriever.GetDataSet<ChannelAttributes>();
            _isInstrumentsBar = instrumentBar;
            // Registers this pane with the event mediator so that marked handlers such as
            // OnInstrumentsPanelChanged can be called for published events.
            EventMediatorFacade.Subscribe(this, true);

            // Create panel used to place instruments into
            _pnlInstruments = new Panel();
            // The instrument area fills the pane and is brought in front of the pane's other
            // children, so the dashboards draw over them.
            _pnlInstruments.Dock = DockStyle.Fill;
            _pnlInstruments.BackColor = Color.Black;
            pnlPane.Controls.Add(_pnlInstruments);
            _pnlInstruments.BringToFront();

            // All dashboard definitions are loaded once from the instrument dashboards directory.
            // Later lookups go through CurrentDashboards by integer key.
            string baseDir = DataDirectoryHelper.InstrumentDashboardsPath;
            _dashboards = new Dashboards(baseDir);
            _dashboards.LoadDashboards();
        }

        #endregion

        #region PaneBaseControl abstract members

        /// <summary>
        /// Shows the border and picks the focus setup. In the gauge configurator or the dashboard
        /// selector, the override below adds the instrument area to the focus order; elsewhere the
        /// base behaviour runs directly.
        /// </summary>
        public override void ActivatePane()
        {
            BorderVisible = true;

            string panelName = ApplicationMenu.CurrentPanelName;

            if (panelName == CONFIG_GAUGE || panelName == SELECT_DASHBOARD_PANEL)
            {
                this.SetFocusableControls();
            }
            else
            {
                base.SetFocusableControls();
            }
        }

        /// <summary>
        /// Any text edit dialog still open is closed and forgotten, so an edit cannot finish
        /// against a pane that is no longer active.
        /// </summary>
        public override void DeactivatePane()
        {
            base.DeactivatePane();

            if (_editForm != null)
            {
                _editForm.Close();
                _editForm = null;
            }
        }

        protected override UIMode PaneMode
        {
            get 
            {
                return UIMode.Normal; 
            }
        }

        public override void Cleanup()
        {
        }

        /// <summary>
        /// With a dialog open, the base focus rules apply unchanged. Otherwise focus moves only
        /// along the Y axis, and the instrument area is focusable only in the configurator or
        /// selector panels, so gauges cannot be selected in the main view. Focus then starts on the
        /// first menu button.
        /// </summary>
        protected override void SetFocusableControls()
        {
            if (HasOpenDialogs)
            {
                base.SetFocusableControls();
                return;
            }

            // set navigation across panels to be 1D because panels overlap
            _PaneFocusManager.SetPolicy(new FocusPolicy2D(FocusPolicy2D.Axis.Y, 3000));

            // only allow gauge selection when in a configure panel or select dashboard panel
            string panelName = ApplicationMenu.CurrentPanelName;

            if (panelName == CONFIG_GAUGE || panelName == SELECT_DASHBOARD_PANEL)
            {
                _PaneFocusManager.SetFocusableControls(true, _ApplicationMenu, _pnlInstruments);
            }
            else
            {
                _PaneFocusManager.SetFocusableControls(true, _ApplicationMenu);
            }

            // focus on the first menu button
            _ApplicationMenu.InitFocus();
        }

        /// <summary>
        /// Gauge sizes, positions and colours are taken from the theme when instruments are built.
        /// So in the main panel the whole dashboard is rebuilt from the stored rows after a theme
        /// change, and gauges that no longer fit are hidden again.
        /// </summary>
        protected override void RefreshTheme()
        {
            base.RefreshTheme();

            // Need to redraw dashboard if changed
            if (_ApplicationMenu != null && _ApplicationMenu.Available && _ApplicationMenu.CurrentPanelName == MAIN_PANEL)
            {
                this.DrawDashboard(_currentPanelID);
                HideGaugesThatDoNotFitInPane();
            }
        }

        /// <summary>
        /// Only the reference to the edit dialog is dropped here; DeactivatePane is where the
        /// dialog itself is closed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _editForm = null;

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // stop flicker
        }

        #endregion

        #region UI methods

        // This is control method to resolve the problem with Gauges being "cropped" when
        // resizing the Navigator appplication.
        public override void PaneHasResized()
        {
            // If the instrument panel is being maximized, show all gauges on that panel
            // this will maximize the panel as well.
            if (!PaneIsMaximized && _currentDashboardType == DashboardType.Dashboard)
            {
                HideGaugesThatDoNotFitInPane();
            }
            else
            {
                // Selector and configurator layouts, and any maximized pane, show every gauge
                // again. Hiding never restores visibility on its own.
                ShowAllGauges();
            }
        }

        /// <summary>
        /// Only gauge controls are touched; placeholders and selector cutouts keep their
        /// visibility.
        /// </summary>
        private void ShowAllGauges()
        {
            // Show all the gauges on the current panel
            foreach (Control gauge in this._pnlInstruments.Controls)
            {
                if (gauge is GaugeNavsuite)
                {
                    gauge.Visible = true;
                }
            }
        }

        /// <summary>
        /// When the pane is not maximized, hides each gauge whose right edge passes the pane width
        /// or whose bottom edge passes the pane height. For example, a 120-pixel-wide gauge at X
        /// 200 in a 300-pixel-wide pane ends at 320 and is hidden. It only ever hides, so
        /// ShowAllGauges or a rebuild is needed to bring gauges back.
        /// </summary>
        private void HideGaugesThatDoNotFitInPane()
        {
            if (!PaneIsMaximized)
            {
                foreach (Control gauge in this._pnlInstruments.Controls)
                {
                    if (gauge is GaugeNavsuite)
                    {
                        Size gaugeSize = gauge.Size;

                        if (((gaugeSize.Width + gauge.Location.X) > (this.Width)))
                        {
                            gauge.Visible = false;
                        }

                        if (((gauge.Size.Height + gauge.Location.Y) > (this.Height)))
                        {
                            gauge.Visible = false;
                        }
                    }
                }
            }
        }

        #endregion

        #region UI Properties

        /// <summary>
        /// The setter also flips the toggle button on the channel dialog, so that dialog and its
        /// menu must exist before the property is set.
        /// </summary>
        public bool ShowActiveChannels
        {
            set
            {
                _ShowActiveChannels = value;

                MultiButton.SetOnOff(_SelectDataChannelDialog.DialogMenu.GetButton("btnShowActive"), _ShowActiveChannels);
            }
            get
            {
                return _ShowActiveChannels;
            }
        }

        #endregion

        #region Select, save and delete panels

        /// <summary>
        /// Select Panel selected : display "returnPanel" dialog on the screen.
        /// </summary>
        public void DoSelectPanel()
        {
            // Load channel list
            OpenDialog(_LoadPanelDialog.Key);
        }

        /// <summary>
        /// Select Dashboard selected : display dashboards.
        /// </summary>
        public void DoSelectDashboard()
        {
            //display first instrument selector
            _newPanelInProgress = true;

            // Next starts inactive here. In the bar flow it is enabled when a unique new name is
            // entered in the rename dialog.
            ApplicationMenu.GetButton(SELECT_DASHBOARD_PANEL, BTN_SELECT_DASHBOARD_NEXT).State = ButtonState.Inactive;
            ApplicationMenu.SetCurrentPanel(SELECT_DASHBOARD_PANEL);

            // Bar panels have one fixed dashboard, so they skip the selector and go straight to
            // asking for the panel name. Main panels show the dashboard thumbnails first.
            if (_isInstrumentsBar)
            {
                this.DoRenamePanel();
            }
            else
            {
                this.DrawDashboardSelector();
            }

            // The pane grows for the selection and configuration steps; cancelling or saving
            // shrinks it again.
            MaximizePane();
        }

        /// <summary>
        /// Select Dashboard next button pressed : display dashboard configurator.
        /// </summary>
        public void DoSelectDashboardNext()
        {
            try
            {
                ApplicationMenu.SetCurrentPanel(CONFIG_GAUGE);

                int dashboardID;

                if (_isInstrumentsBar)
                {
                    dashboardID = INSTRUMENT_BAR_ID;
                }
                else
                {
                    // In the selector, each cutout tag is the ID of the dashboard it shows, so the
                    // selected tag text is parsed back into the dashboard key. Any exception in
                    // this method is traced and the remaining steps are skipped.
                    dashboardID = Convert.ToInt32(_cutoutSelection.ToString());
                }

                _dashboard = _dashboards.CurrentDashboards[dashboardID];
                // The selector cutouts are removed before DoConfigGauge draws the placeholders of
                // the chosen dashboard.
                _pnlInstruments.Controls.Clear();

                this.DoConfigGauge();
            }
            catch (Exception ex)
            {
                TraceLogFilter.WriteLine(TraceLevel.Error, "Error in DoSelectDashboardNext: " + ex.Message);
            }
        }

        /// <summary>
        /// Select dashboard cancelled.
        /// </summary>
        public void DoSelectDashboardCancel()
        {
            ApplicationMenu.SetCurrentPanel(MAIN_PANEL);
            MinimizePane();

            // Redraws the last displayed panel from the stored data, which also clears
            // _newPanelInProgress.
            this.DrawDashboard(_currentPanelID);
        }

        /// <summary>
        /// Logs the current panel definition into the DataCache.
        /// </summary>
        public void SavePanel()
        {
            // Writes the panel row first, then one row per gauge, then each gauge's persisted
            // properties. The order matters: each gauge row needs the panel ID returned by the
            // first write, and each attribute write needs the gauge ID returned by the gauge
            // write. An error in one gauge is traced and the remaining gauges are still saved.
            string panelID = string.Empty;

            try
            {
                //add/save the panel
                 {
                    // A panel under construction takes the name typed during dashboard selection.
                    if (_newPanelInProgress)
                    {
                        _panelName = _newPanelName;
                    }

                    // The cache accessor returns the stored panel ID. It becomes the current
                    // panel, so later deletes and redraws target it.
                    ICacheAccessor ca = new AddPanelCacheAccessor(_panelName, _dashboard.ID.ToString(), _isInstrumentsBar);
                    panelID = DataCache.Instance.AccessDataCache(ca).ToString();
                    _currentPanelID = panelID;

                    //add the panel instruments
                    foreach (Control control in _pnlInstruments.Controls)
                    {
                        Type type = control.GetType();

                        if ((control as GaugeNavsuite) != null)
                        {
                            try
                            {
                                // add the instrument
                                string gaugeID = string.Empty;

                                string gaugeType = type.ToString();
                                string dllName = "DundasWinGauge.dll";
                                // Positions pass through the theme's default-dimension methods
                                // before they are stored, while width and height are stored as
                                // currently shown.
                                string locationX = _currentTheme.SetXDimensionForDefault(control.Location.X).ToString();
                                string locationY = _currentTheme.SetYDimensionForDefault(control.Location.Y).ToString();
                                string width = control.Width.ToString();
                                string height = control.Height.ToString();
                                // Tag holds the ID of the cutout the gauge sits in; DrawDashboard
                                // reads it back as the cutout key.
                                string tag = control.Tag.ToString();
                                string channelName = ((GaugeNavsuite)control).Channel;
                                string channelID = ((GaugeNavsuite)control).ChannelID;

                                // The gauge type is stored as the full class name, which
                                // DrawDashboard matches literally when it rebuilds the panel. A
                                // fixed library name and an empty value go in beside the channel
                                // name and ID.
                                ca = new AddInstrumentToPanelCacheAccessor(panelID, control.Name, tag,
                                        gaugeType, dllName, channelName, "", channelID, locationX, locationY, width, height);

                                gaugeID = DataCache.Instance.AccessDataCache(ca).ToString();
                                // The gauge control takes the returned store ID as its name, so a
                                // later delete queues that ID in _deletedControls.
                                control.Name = gaugeID;

                                // add the instrument attributes
                                if (type != typeof(GaugeNumeric))
                                {
                                    ArrayList gaugeAttributes = new ArrayList();

                                    // populate array list with property name and string in it
                                    foreach (PropertyInfo prop in control.GetType().GetProperties())
                                    {
                                        if (IsPersistedProperty(prop))
                                        {
                                            string strPropertyValue = GetStringValueToSave(prop, control);

                                            if (strPropertyValue != null && strPropertyValue != string.Empty)
                                            {
                                                string[] attributeValue = new string[2];
                                                attributeValue[0] = prop.Name;
                                                attributeValue[1] = strPropertyValue;
                                                gaugeAttributes.Add(attributeValue);
                                            }
                                        }
                                    }

                                    // No attribute write is made when no property qualified.
                                    if (gaugeAttributes.Count > 0)
                                    {
                                        ca = new AddAttributeForInstrument(gaugeID, gaugeAttributes);
                                        DataCache.Instance.AccessDataCache(ca);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                TraceLogFilter.WriteLine(TraceLevel.Error, "Problem in SavePanel gauge processing: " + ex.Message);
                            }
                        }

                        DeleteGaugesFromDataStore(this._deletedControls, _currentPanelID);
                        this.DisplayPanels();
                        this.PanelChanged(false);
                    }

                    // Clearing the new-panel state here means a later configurator session treats
                    // the saved panel as an existing one.
                    _newPanelInProgress = false;
                    _newPanelName = string.Empty;

                    // The panel table is reloaded after the writes. A change event with the
                    // changed flag set is then published for the saved panel, so panes showing it
                    // can redraw.
                    _globalDataset = DataCache.Instance.GetDataSet(typeof(InstrumentFormPanel), true) as InstrumentFormPanel;
                    EventMediatorFacade.Publish(new InstrumentsPanelsChangedArgs(_currentPanelID, false, false, true));
                }
            }
            catch (Exception ex)
            {
                TraceLogFilter.WriteLine(TraceLevel.Error, "SavePanel: " + ex.Message);
            }
        }

        #endregion

        #region Create instrument

        /// <summary>
        /// Builds a gauge for a channel. The type picks the control class, with digital and unknown
        /// types both giving a numeric gauge. The channel supplies the name and ID, and the
        /// channel's attribute row supplies damping and, for circular gauges, scale and range
        /// defaults. The theme supplies colours. Selection and focus handlers are attached before
        /// the channel subscription. The channel must exist in the client channel collection,
        /// because its name is read without a check.
        /// </summary>
        private Control GetInstrument(SystemGaugeTypes prGaugeType, string prChannelID)
        {
            bool isCircular = false;
            Control gauge;

            switch (prGaugeType)
            {
                case SystemGaugeTypes.Circular240:
                    gauge = new Gauge240();
                    isCircular = true;
                    break;
                case SystemGaugeTypes.Circular360:
                    gauge = new Gauge360();
                    isCircular = true;
                    break;
                case SystemGaugeTypes.Digital:
                    gauge = new GaugeNumeric();
                    break;
                default:
                    gauge = new GaugeNumeric();
                    break;
            }

            // get channel properties
            IClientChannel channel = ClientChannelHandler.Instance.ClientChannels[prChannelID];
            // A fresh GUID name marks a gauge that is not yet stored. SavePanel replaces it with
            // the store ID, and both DrawDashboard and the type switch overwrite it with the
            // existing ID.
            gauge.Name = Guid.NewGuid().ToString();
            ((GaugeNavsuite)gauge).Channel = channel.ChannelName;
            ((GaugeNavsuite)gauge).ChannelID = channel.ChannelID;

            // A missing attribute row leaves every channel-driven default at the gauge's own
            // value.
            ChannelAttributes.ChannelAttributeRow channelAttributes = _ChannelAttributes.ChannelAttribute.FindByChannelID(channel.ChannelID);

            string stringValue = string.Empty;
            double doubleValue = 0.0;

            if (channelAttributes != null && channelAttributes["DampingFactor"] != System.DBNull.Value)
            {
                stringValue = channelAttributes.DampingFactor;

                // The damping text is parsed as a double and truncated, so "2.7" sets a damping
                // factor of 2. Text that does not parse is ignored.
                if (double.TryParse(stringValue, out doubleValue))
                {
                    if (gauge is GaugeNavsuite)
                    {
                        ((GaugeNavsuite)gauge).DampingFactor = (int)doubleValue;
                    }
                }
            }

            if (isCircular)
            {
                bool boolValue = false;

                // analog gauge default attributes
                // Display max and min, ranges, scale and colors based on attribute set provided for this channel for
                // this new gauge instance.
                if (channelAttributes != null)
                {
                    #region Scale

                    // Each default is applied only when its column is not DBNull and its text
                    // parses; a value that fails to parse leaves the gauge's own default in place.
                    if (channelAttributes["DundasScaleMin"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasScaleMin;

                        if (double.TryParse(stringValue, out doubleValue))
                        {
                            ((GaugeCircular)gauge).DundasScaleMin = doubleValue;
                        }
                    }

                    if (channelAttributes["DundasScaleMax"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasScaleMax;

                        if (double.TryParse(stringValue, out doubleValue))
                        {
                            ((GaugeCircular)gauge).DundasScaleMax = doubleValue;
                        }
                    }

                    if (channelAttributes["DundasScaleStep"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasScaleStep;

                        if (double.TryParse(stringValue, out doubleValue))
                        {
                            ((GaugeCircular)gauge).DundasScaleStep = doubleValue;
                        }
                    }

                    #endregion

                    #region Range 1 attributes

                    // Each of the three ranges is set the same way: an enabled flag, a minimum, a
                    // maximum, and a colour name resolved with Color.FromName.
                    if (channelAttributes["DundasRange1Enabled"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasRange1Enabled;

                        if (bool.TryParse(stringValue, out boolValue))
                        {
                            ((GaugeCircular)gauge).DundasRange1Enabled = boolValue;
                        }
                    }

                    if (channelAttributes["DundasRange1Min"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasRange1Min;

                        if (double.TryParse(stringValue, out doubleValue))
                        {
                            ((GaugeCircular)gauge).DundasRange1Min = doubleValue;
                        }
                    }

                    if (channelAttributes["DundasRange1Max"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasRange1Max;

                        if (double.TryParse(stringValue, out doubleValue))
                        {
                            ((GaugeCircular)gauge).DundasRange1Max = doubleValue;
                        }
                    }

                    if (channelAttributes["DundasRange1Color"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasRange1Color;
                        ((GaugeCircular)gauge).DundasRange1Color = Color.FromName(stringValue);
                    }

                    #endregion

                    #region Range 2 attributes

                    if (channelAttributes["DundasRange2Enabled"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasRange2Enabled;

                        if (bool.TryParse(stringValue, out boolValue))
                        {
                            ((GaugeCircular)gauge).DundasRange2Enabled = boolValue;
                        }
                    }

                    if (channelAttributes["DundasRange2Min"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasRange2Min;

                        if (double.TryParse(stringValue, out doubleValue))
                        {
                            ((GaugeCircular)gauge).DundasRange2Min = doubleValue;
                        }
                    }

                    if (channelAttributes["DundasRange2Max"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasRange2Max;

                        if (double.TryParse(stringValue, out doubleValue))
                        {
                            ((GaugeCircular)gauge).DundasRange2Max = doubleValue;
                        }
                    }

                    if (channelAttributes["DundasRange2Color"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasRange2Color;
                        ((GaugeCircular)gauge).DundasRange2Color = Color.FromName(stringValue);
                    }

                    #endregion

                    #region Range 3 attributes

                    if (channelAttributes["DundasRange3Enabled"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasRange3Enabled;

                        if (bool.TryParse(stringValue, out boolValue))
                        {
                            ((GaugeCircular)gauge).DundasRange3Enabled = boolValue;
                        }
                    }

                    if (channelAttributes["DundasRange3Min"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasRange3Min;

                        if (double.TryParse(stringValue, out doubleValue))
                        {
                            ((GaugeCircular)gauge).DundasRange3Min = doubleValue;
                        }
                    }

                    if (channelAttributes["DundasRange3Max"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasRange3Max;

                        if (double.TryParse(stringValue, out doubleValue))
                        {
                            ((GaugeCircular)gauge).DundasRange3Max = doubleValue;
                        }
                    }

                    if (channelAttributes["DundasRange3Color"] != System.DBNull.Value)
                    {
                        stringValue = channelAttributes.DundasRange3Color;
                        ((GaugeCircular)gauge).DundasRange3Color = Color.FromName(stringValue);
                    }
                    
                    #endregion

                    ((GaugeCircular)gauge).ThemeCircularBackground = _currentTheme.GetColor("GaugeCircularBackground");
                    ((GaugeCircular)gauge).ThemeCircularFrame = _currentTheme.GetColor("GaugeCircularFrame");
                    ((GaugeCircular)gauge).ThemeCircularPointer = _currentTheme.GetColor("GaugeCircularPointer");
                    ((GaugeCircular)gauge).ThemeCircularPointerGradientEnd = _currentTheme.GetColor("GaugeCircularPointerGradientEnd");
                    ((GaugeCircular)gauge).ThemeCircularPointerCap = _currentTheme.GetColor("GaugeCircularPointerCap");
                    ((GaugeCircular)gauge).ThemeCircularPointerCapGradientEnd = _currentTheme.GetColor("GaugeCircularPointerCapGradientEnd");
                    ((GaugeCircular)gauge).ThemeCircularScaleLabel = _currentTheme.GetColor("GaugeCircularScaleLabel");
                    ((GaugeCircular)gauge).ThemeCircularScaleMajorTick = _currentTheme.GetColor("GaugeCircularScaleMajorTick");
                    ((GaugeCircular)gauge).ThemeCircularScaleMinorTick = _currentTheme.GetColor("GaugeCircularScaleMinorTick");
                    ((GaugeCircular)gauge).ThemeCircularTitleText = _currentTheme.GetColor("GaugeCircularTitleText");
                    ((GaugeCircular)gauge).ThemeCircularUnitsText = _currentTheme.GetColor("GaugeCircularUnitsText");

                    // These theme colours, like those just above, sit inside the attribute-row
                    // check, so a circular gauge whose channel has no attribute row keeps its
                    // built-in colours. Gauge240 also takes the three circular numeric colour
                    // entries.
                    if (prGaugeType == SystemGaugeTypes.Circular240)
                    {
                        ((Gauge240)gauge).ThemeCircularNumericBack = _currentTheme.GetColor("GaugeCircularNumericBack");
                        ((Gauge240)gauge).ThemeCircularNumericBackGradientEnd = _currentTheme.GetColor("GaugeCircularNumericBackGradientEnd");
                        ((Gauge240)gauge).ThemeCircularNumericDigit = _currentTheme.GetColor("GaugeCircularNumericDigit");
                    }
                }
            }
            else
            {
                ((GaugeNumeric)gauge).ThemeFrame = _currentTheme.GetColor("GaugeFrame");
                ((GaugeNumeric)gauge).ThemeBackground = _currentTheme.GetColor("GaugeBackground");
                ((GaugeNumeric)gauge).ThemeTitleText = _currentTheme.GetColor("GaugeTitleText");
                ((GaugeNumeric)gauge).ThemeUnitsText = _currentTheme.GetColor("GaugeUnitsText");
                ((GaugeNumeric)gauge).ThemeValueText = _currentTheme.GetColor("GaugeValueText");
            }

            ((ICutout)gauge).SelectedEventHandler += new EventHandler(panel_Enter);
            // Selection is reported both through the cutout's own selected event and through
            // Enter, and Validated records the last selected control. DeleteGauge removes these
            // same three handlers.
            gauge.Enter += new EventHandler(panel_Enter);
            gauge.Validated += new EventHandler(panel_Validated);

            // Subscribe to channel after the events are registered, so that initialising the ChannelProperties
            // will update the instrument properly with the channel's properties.

            SubscribeToChannel(prChannelID, gauge as IClientChannelObserver);

            return gauge;
        }

        #endregion

        #region Panel event handling

        /// <summary>
        /// Every menu panel switch rebuilds the focus order, because the instrument area is
        /// focusable only in the configurator and selector panels.
        /// </summary>
        public void OnMenuPanelChanged(object sender, EventArgs e)
        {
            // on a panel change reset the tab order
            SetFocusableControls();
        }

        /// <summary>
        /// Records the control that was validated, so the next selection can reset its back colour.
        /// </summary>
        private void panel_Validated(object sender, EventArgs e)
        {
            _lastSelected = (Control)sender;
        }

        #endregion

        #region Select a control

        /// <summary>
        /// Central selection handler for gauges, placeholders and selector cutouts. It does nothing
        /// outside the configurator and selector panels, or during a redraw. Otherwise it records
        /// the control as the current cutout and as pane focus, stores its tag and marks it
        /// selected. It then sets the configurator buttons from what was picked: gauge type and
        /// analog setup for gauges whose channel allows both kinds, and delete only for gauges.
        /// Exceptions are traced, not rethrown.
        /// </summary>
        private void panel_Enter(object sender, EventArgs e)
        {
            bool isGauge = false;
            string configureOptions = null;
            string currentChannelID = string.Empty;
            Type selectedControlType = null;

            try
            {
                MultiButton gaugeTypeConfigButton = ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_SET_GAUGE_TYPE);

                string currentPanelName = ApplicationMenu.CurrentPanelName;

                if (_isClearInProgress || (currentPanelName != CONFIG_GAUGE && currentPanelName != SELECT_DASHBOARD_PANEL))
                {
                    return;
                }

                // lose current selection
                if (_lastSelected != null)
                {
                    _lastSelected.BackColor = CUTOUT_BACK_COLOR;
                }

                _currentCutoutControl = (Control)sender;

                PaneLastFocus = _currentCutoutControl as IFocusable;

                // The tag text is kept for DoSelectDashboardNext, where it names the chosen
                // dashboard.
                _cutoutSelection = _currentCutoutControl.Tag.ToString();
                ShowSelection(((Control)sender));

                // test for a gauge and enable the relevent instrument setup buttons
                selectedControlType = sender.GetType();

                // Exact type comparison: only these three gauge classes count as gauges here. A
                // placeholder or selector cutout leaves _currentCutoutGaugeControl unchanged.
                if (selectedControlType == typeof(Gauge360) || selectedControlType == typeof(Gauge240) || selectedControlType == typeof(GaugeNumeric))
                {
                    _currentCutoutGaugeControl = (Control)sender;
                    isGauge = true;
                    currentChannelID = ((GaugeNavsuite)sender).ChannelID;
                }

                // Delete and channel selection are first enabled for every selection; the gauge
                // and non-gauge branches below then narrow the delete button.
                this.EnableSelectionDependentButtons();

                // if selection is a gauge, show correct gauge configuration info
                if (isGauge)
                {
                    ChannelAttributes.ChannelAttributeRow attributeRow = _ChannelAttributes.ChannelAttribute.FindByChannelID(currentChannelID);

                    // The channel's PossibleGaugeTypes column decides whether the gauge type can
                    // be switched. With no row or a null column, the two type buttons keep
                    // whatever state they had.
                    if (attributeRow != null && attributeRow["PossibleGaugeTypes"] != System.DBNull.Value)
                    {
                        configureOptions = attributeRow.PossibleGaugeTypes.ToString();
                    }

                    if (configureOptions != null)
                    {
                        // if digital shown and analog possible, enable button
                        if (configureOptions.Contains("D,") && _isInstrumentsBar == false)
                        {
                            // Switching type is offered only on main panels whose option text
                            // contains "D,". On that path the analog setup button follows the
                            // gauge class: off for numeric gauges, on for circular ones.
                            ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_SET_GAUGE_TYPE).State = ButtonState.Normal;

                            if (selectedControlType == typeof(GaugeNumeric))
                            {
                                ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_CONFIG_ANALOG_GAUGE).State = ButtonState.Inactive;
                            }
                            else
                            {
                                ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_CONFIG_ANALOG_GAUGE).State = ButtonState.Normal;
                            }
                        }
                        else
                        {
                            ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_SET_GAUGE_TYPE).State = ButtonState.Inactive;
                            ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_CONFIG_ANALOG_GAUGE).State = ButtonState.Inactive;
                        }
                    }

                    // show selection on button
                    if (selectedControlType != typeof(GaugeNumeric))
                    {
                        // Child 1 of the gauge type button is shown for circular gauges and child
                        // 0 for numeric ones, and that child's text is copied onto the button.
                        gaugeTypeConfigButton.CurrentSelectedChildIndex = 1;
                        gaugeTypeConfigButton.AdditionalButtonText = gaugeTypeConfigButton.GetChildAtIndex(gaugeTypeConfigButton.CurrentSelectedChildIndex).Text;
                    }
                    else
                    {
                        gaugeTypeConfigButton.CurrentSelectedChildIndex = 0;
                        gaugeTypeConfigButton.AdditionalButtonText = gaugeTypeConfigButton.GetChildAtIndex(gaugeTypeConfigButton.CurrentSelectedChildIndex).Text;
                    }

                    ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_DELETE_INSTRUMENT).State = ButtonState.Normal;
                }
                else
                {
                    // not a Gauge - must be a blank cutout - 
                    ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_SET_GAUGE_TYPE).State = ButtonState.Inactive;
                    ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_CONFIG_ANALOG_GAUGE).State = ButtonState.Inactive;

                    ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_DELETE_INSTRUMENT).State = ButtonState.Inactive;
                    // A placeholder clears the type text so no stale gauge type stays on the
                    // button; channel selection stays enabled so the cutout can be filled.
                    gaugeTypeConfigButton.AdditionalButtonText = string.Empty;
                }
            }
            catch (Exception ex)
            {
                TraceLogFilter.WriteLine(TraceLevel.Error, "Error in panel_Enter: " + ex.Message);
            }
        }

        /// <summary>
        /// Clears the selected flag on every cutout in the instrument area before setting it on the
        /// given control and giving that control focus, so at most one cutout shows as selected.
        /// </summary>
        private void ShowSelection(Control prControl)
        {
            this.RemoveSelectionFromAll();

            // set the selected state
            if ((prControl as ICutout) != null)
            {
                ((ICutout)prControl).Selected = true;
            }

            // redraw the selected control
            prControl.Select();
        }

        private void RemoveSelectionFromAll()
        {
            // remove the selected state from all controls
            foreach (Control ctrl in _pnlInstruments.Controls)
            {
                if ((ctrl as ICutout) != null)
                {
                    ((ICutout)ctrl).Selected = false;
                }
            }
        }

        /// <summary>
        /// Selects and focuses the first control whose tag is cutout ID 1, and does nothing if
        /// there is none. The cast expects every tag met before a match to be an int; any other tag
        /// type throws.
        /// </summary>
        public void SetSelectionToDefaultGauge()
        {
            foreach (Control control in _pnlInstruments.Controls)
            {
                if ((int)control.Tag == 1)
                {
                    this.ShowSelection(control);
                    _PaneFocusManager.SetFocus(control as IFocusable);
                    break;
                }
            }
        }
        #endregion

        #region Instrument panel setup

        /// <summary>
        /// Redraw the current dashboard ready for config
        /// </summary>
        private void SetupDashboardConfigurator()
        {
            // show the dashboard with the gauges
            this.DrawDashboard(_currentPanelID);

            // get the dashboard and add the placeholders
            this.DrawDashboardConfigurator(_dashboard);

            // nothing is selected, but get the channel list ready to add something
            this.RemoveSelectionFromAll();
        }

        /// <summary>
        /// Draw the dashboard with dashboard channel instruments.  The loaded dashboard
        /// must contain the full complement of available instruments.
        /// </summary>
        public void DrawDashboard(string prPanelKey)
        {
            // The main view counts as a dashboard layout, which PaneHasResized uses to choose
            // between hiding and showing gauges.
            _currentDashboardType = DashboardType.Dashboard;
            Dashboard dashboard = null;
            int dashboardID = 0;

            // Name of the local setting that remembers the last panel for this pane kind.
            string settingsKeyName = _isInstrumentsBar ? "PanelIDBar" : "PanelIDMain";

            _newPanelInProgress = false;

            // Layout is suspended for the whole rebuild. The clear flag set next stops panel_Enter
            // from reacting while gauges are unsubscribed and removed.
            _pnlInstruments.SuspendLayout();

            _isClearInProgress = true;
            this.ClearCurrentPanelDundas();

            // An explicit key becomes the current panel before it is checked. If no row has that
            // ID, the panel ID is set back to empty further down.
            if (prPanelKey != null && prPanelKey != string.Empty)
            {
                _currentPanelID = prPanelKey;
            }

            // The panel data set is locked while rows are read and gauges are built;
            // renameForm_ContentChanged takes the same lock.
            lock (this._globalDataset)
            {
                try
                {
                    InstrumentFormPanel.PanelsRow currentPanel = null;

                    // if the prPanelKey supplied is valid, take it - otherwise resort to default actions
                    if (prPanelKey != null && prPanelKey != string.Empty)
                    {
                        currentPanel = _globalDataset.Panels.FindByPanelID(prPanelKey);
                    }
                    else
                    {
                        // take the panel as specified in the settings
                        if (_globalDataset.Panels.Rows.Count > 0)
                        {
                            // Check the Settings for a particular PanelKey

                            InstrumentSettings.SettingsRow setting = _localDataset.Settings.FindBysetName(settingsKeyName);

                            // Fallback order for an empty key: first the panel remembered in
                            // settings, then the first panel of this pane kind. If the remembered
                            // panel was deleted, the first matching panel is drawn.
                            if (setting != null && setting.setValue != null)
                            {
                                currentPanel = _globalDataset.Panels.FindByPanelID(setting.setValue);
                            }

                            if (currentPanel == null)
                            {
                                DataRow[] instrumentPanelRows = _globalDataset.Panels.Select("InstrumentsBar='" + _isInstrumentsBar.ToString() + "'");

                                if (instrumentPanelRows != null && instrumentPanelRows.Length > 0)
                                {
                                    currentPanel = instrumentPanelRows[0] as InstrumentFormPanel.PanelsRow;
                                }
                            }
                        }
                    }

                    // if we have a panel to draw, draw it.
                    if (currentPanel != null)
                    {
                        _currentPanelID = currentPanel.PanelID;
                        _panelName = currentPanel.PanelName;

                        {
                            // The chosen panel ID is written back to the settings row, so the same
                            // panel is drawn the next time no key is given.
                            ListDictionary settingsFilter = new ListDictionary();
                            settingsFilter.Add("setValue", _currentPanelID);
                            DataCacheHelper.UpdateRow(typeof(InstrumentSettings), "Settings", new object[] { settingsKeyName }, settingsFilter);
                        }

                        // Bar panels always use the fixed bar dashboard; main panels parse the
                        // dashboard ID stored on the panel row.
                        if (_isInstrumentsBar)
                        {
                            dashboardID = INSTRUMENT_BAR_ID;
                        }
                        else
                        {
                            dashboardID = Convert.ToInt32(currentPanel.DashboardID);
                        }

                        dashboard = _dashboards.CurrentDashboards[dashboardID];

                        // A null dashboard leaves the area empty while still keeping the panel ID
                        // and name set above.
                        if (dashboard != null)
                        {
                            _dashboard = dashboard;

                            // apply new background dashboard to the panel
                            if (!_isInstrumentsBar)
                            {
                                // Only main panels show the dashboard background, stretched over
                                // the whole area.
                                Image dashboardBackground = _currentTheme.GetImage(dashboard.BackgroundImage);
                                _pnlInstruments.BackgroundImage = dashboardBackground;
                                _pnlInstruments.BackgroundImageLayout = ImageLayout.Stretch;
                            }

                            // load the instruments
                            foreach (InstrumentFormPanel.GaugeRow gaugeRow in currentPanel.GetGaugeRows())
                            {
                                try
                                {
                                    // Each gauge row names the cutout it occupies; the scaled size
                                    // and location of that cutout place the new control.
                                    int gaugeCutoutID = Convert.ToInt32(gaugeRow.CutoutID);
                                    Cutout cutout = dashboard.Cutouts[gaugeCutoutID];

                                    GaugeNavsuite loadedInstrument;

                                    // Gauge rows hold the full class name written by SavePanel. An
                                    // unknown name yields a plain numeric gauge that does not pass
                                    // through GetInstrument, so it gets no channel subscription
                                    // and no selection handlers.
                                    switch (gaugeRow.GaugeType)
                                    {
                                        case "Torrimex.PanelInstruments.Gauge360":
                                            loadedInstrument = GetInstrument(SystemGaugeTypes.Circular360, gaugeRow.ChannelID) as Gauge360;
                                            break;
                                        case "Torrimex.PanelInstruments.Gauge240":
                                            loadedInstrument = GetInstrument(SystemGaugeTypes.Circular240, gaugeRow.ChannelID) as Gauge240;
                                            break;
                                        case "Torrimex.PanelInstruments.GaugeNumeric":
                                            loadedInstrument = GetInstrument(SystemGaugeTypes.Digital, gaugeRow.ChannelID) as GaugeNumeric;
                                            break;
                                        default:
                                            loadedInstrument = new GaugeNumeric();
                                            break;
                                    }

                                    // The stored channel ID and gauge ID override what
                                    // GetInstrument set, so the control name matches the stored
                                    // row for later deletes.
                                    loadedInstrument.ChannelID = gaugeRow.ChannelID;
                                    loadedInstrument.Name = gaugeRow.GaugeID;

                                    // Settings that can no longer be applied, for example because the property does not exist,
                                    // are skipped; the stored values are kept so that they still apply if the channel returns.
                                    foreach (InstrumentFormPanel.GaugeAttributesRow attribute in gaugeRow.GetGaugeAttributesRows())
                                    {
                                        ApplySettingToInstrument(loadedInstrument, attribute.AttributeName, attribute.AttributeValue);
                                    }

                                    // Size and location come from the cutout, not from the gauge
                                    // row, scaled by the theme. Bar gauges then get the pane
                                    // height less the pad.
                                    loadedInstrument.Size = _currentTheme.ScaleSize(cutout.Size);

                                    if (_isInstrumentsBar)
                                    {
                                        loadedInstrument.Height = this.Height - INSTRUMENT_BAR_SIZE_PAD;
                                    }

                                    loadedInstrument.Location = _currentTheme.ScalePoint(cutout.Location);
                                    loadedInstrument.Tag = cutout.ID;

                                    _pnlInstruments.Controls.Add(loadedInstrument);

                                    // Ensure sorting by Z order, the controls, ordered in an ascending way with the 
                                    // control pressed the first at the lowest position into the collection.
                                    loadedInstrument.BringToFront();
                                }
                                catch (Exception ex2)
                                {
                                    // A failing gauge row is traced and skipped, so the rest of
                                    // the panel still draws.
                                    TraceLogFilter.WriteLine(TraceLevel.Error, "Problem in DrawDashboard gauge configuration because: " + ex2.Message);
                                }
                            }
                        }
                    }
                    else
                    {
                        // if no dashboards exist 
                        _currentPanelID = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    TraceLogFilter.WriteLine(TraceLevel.Error, "Problem in DrawDashboard because: " + ex.Message);
                }

            }
            // After any redraw nothing is selected. So the selection-dependent configurator
            // buttons are turned off, and the panel counts as unchanged.
            DisableSelectionDependentButtons();

            _pnlInstruments.ResumeLayout();

            _isClearInProgress = false;

            // Validate changes.
            PanelChanged(false);

            HideGaugesThatDoNotFitInPane();
        }

        /// <summary>
        /// Draw the dashboard containing cutouts with an instrument panel.
        /// Setup the event handler for each instrument which is required by the landing panel
        /// to enable monitoring of instrument selection.
        /// </summary>
        private void DrawDashboardSelector()
        {
            try
            {
                _currentDashboardType = DashboardType.Selector;
                _pnlInstruments.SuspendLayout();

                // Dashboard 0 serves as the selector layout: each of its cutouts carries the ID of
                // a real dashboard, whose thumbnail is drawn inside it.
                Dashboard dashboard = _dashboards.CurrentDashboards[0];

                this.ClearCurrentPanelDundas();
                this._pnlInstruments.BringToFront();

                // Get the dashboard background image
                Image dashboardImage = _currentTheme.GetImage(dashboard.BackgroundImage);
                _pnlInstruments.BackgroundImage = dashboardImage;
                _pnlInstruments.BackgroundImageLayout = ImageLayout.Stretch;

                // Repopulate any new instruments and draw them
                foreach (KeyValuePair<int, Cutout> cutout in dashboard.Cutouts)
                {
                    // Each cutout is a PanelDashboard wrapping a UserControl that shows the
                    // thumbnail. It registers the same selection and validation handlers as
                    // gauges, so panel_Enter records its tag as the chosen dashboard.
                    PanelDashboard instrumentCutout = new PanelDashboard(Color.Black);
                    instrumentCutout.Size = _currentTheme.ScaleSize(cutout.Value.Size);
                    instrumentCutout.Location = _currentTheme.ScalePoint(cutout.Value.Location);

                    instrumentCutout.BackColor = System.Drawing.Color.Transparent;
                    instrumentCutout.Tag = cutout.Value.ID;

                    instrumentCutout.Enter += new EventHandler(panel_Enter);
                    instrumentCutout.SelectedEventHandler += new EventHandler(panel_Enter);
                    instrumentCutout.Validated += new EventHandler(panel_Validated);

                    // The cutout name is its tag text, and the inner control's name is derived
                    // from it.
                    instrumentCutout.Name = instrumentCutout.Tag.ToString();

                    UserControl uc = new UserControl();
                    uc.Dock = DockStyle.Fill;
                    uc.BackgroundImageLayout = ImageLayout.Stretch;
                    uc.BackColor = System.Drawing.Color.Transparent;
                    uc.Name = "UserControl " + instrumentCutout.Name;
                    instrumentCutout.AddControl(uc);

                    string instrumentImageName = _dashboards.CurrentDashboards[cutout.Value.ID].ThumbnailImage;
                    uc.BackgroundImage = _currentTheme.GetImage(instrumentImageName);

                    uc.ResumeLayout();

                    _pnlInstruments.Controls.Add(instrumentCutout);
                    instrumentCutout.BringToFront();
                    instrumentCutout.ResumeLayout();
                }

                // The cutout tagged 1 starts out selected and focused.
                SetSelectionToDefaultGauge();

                _pnlInstruments.ResumeLayout();

                // Set up focus manager for this pane
                SetFocusableControls();
            }
            catch (Exception ex)
            {
                TraceLogFilter.WriteLine(TraceLevel.Error, "Error in DrawDashboardSelector: " + ex.Message);
            }
        }

        /// <summary>
        /// Draw the dashboard containing cutouts.  Setup the event handler for each cutout which is
        /// required by the configurator panel to enable monitoring of cutout selection.
        /// </summary>
        /// <param name="prDashboard"></param>
        private void DrawDashboardConfigurator(Dashboard prDashboard)
        {
            try
            {
                _currentDashboardType = DashboardType.Configurator;
                _pnlInstruments.SuspendLayout();

                // Set the new Dashboard background.
                _pnlInstruments.BackgroundImage = _currentTheme.GetImage(prDashboard.BackgroundImage);

                // Iterate the cutouts for this dashboard and add a placeholder
                // where no gauge is present yet.
                foreach (KeyValuePair<int, Cutout> cutout in prDashboard.Cutouts)
                {
                    // A cutout gets a placeholder only when the current panel has no gauge in it,
                    // or always while a new panel is in progress. For example, for a saved panel
                    // with gauges in cutouts 1 and 3 of four, placeholders go into cutouts 2 and
                    // 4, beside the gauges DrawDashboard already added.
                    string gaugeFilter = "CutoutID=" + cutout.Value.ID.ToString() + " AND PanelID='" + _currentPanelID + "'";
                    DataRow[] gaugeMatches = _globalDataset.Gauge.Select(gaugeFilter);

                    if (gaugeMatches.Length == 0 || _newPanelInProgress)
                    {
                        // Placeholders register the same selection handlers as gauges, so
                        // selecting one enables channel selection for that cutout.
                        TransparentControl blankCutout = new TransparentControl(_currentTheme.GetImage("GaugePlaceholder"));

                        blankCutout.Size = _currentTheme.ScaleSize(cutout.Value.Size);
                        blankCutout.Location = _currentTheme.ScalePoint(cutout.Value.Location);

                        blankCutout.Tag = cutout.Value.ID;

                        blankCutout.SelectedEventHandler += new EventHandler(panel_Enter);
                        blankCutout.Enter += new EventHandler(panel_Enter);
                        blankCutout.Validated += new EventHandler(panel_Validated);

                        _pnlInstruments.Controls.Add(blankCutout);
                        blankCutout.BringToFront();
                    }
                }

                // The configurator starts with nothing selected and the panel unchanged;
                // DoConfigGauge then selects the default cutout.
                this.RemoveSelectionFromAll();
                this.PanelChanged(false);

                _pnlInstruments.ResumeLayout();

                // Set up focus manager for this pane
                SetFocusableControls();
            }
            catch (Exception ex)
            {
                TraceLogFilter.WriteLine(TraceLevel.Error, "Error in DrawDashboardConfigurator: " + ex.Message);
            }
        }

        /// <summary>
        /// Common tail of the accepted edit handlers: it closes the edit dialog, enables saving,
        /// and marks the edited cutout as selected again.
        /// </summary>
        private void ChangedGaugeAttributePostAction()
        {
            // close dialog
            this.CloseDialog();

            // mark as changed
            this.PanelChanged(true);

            // leave the gauge selected
            this.ShowSelection(_currentCutoutControl);
        }
 
        /// <summary>
        /// Clears the currently displayed panel.
        /// This is only used if we are changing to another panel
        /// </summary>
        private void ClearCurrentPanelDundas()
        {
            try
            {
                // Every gauge is unsubscribed from its channel and cleaned up, and every
                // placeholder loses its handlers, before the controls are removed. No gauge is
                // queued for store deletion, so the stored panel is untouched.
                foreach (Control control in _pnlInstruments.Controls)
                {
                    if (control as GaugeNavsuite != null)
                    {
                        this.DeleteGauge(control as GaugeNavsuite, false);
                    }

                    if ((control as TransparentControl) != null)
                    {
                        this.DeleteGaugePlaceholder(control as TransparentControl);
                    }
                }

                _pnlInstruments.Controls.Clear();
            }
            catch (Exception ex)
            {
                TraceLogFilter.WriteLine(TraceLevel.Error, "Unable to ClearCurrentPanel because: " + ex.Message);
            }
        }

        /// <summary>
        /// Marks the panel as changed and available for saved
        /// </summary>
        private void PanelChanged(bool prIsChanged)
        {
            // The changed flag and the finish button always move together, so finishing is
            // possible only when there is something to save.
            if (prIsChanged)
            {
                _panelChanged = true;
                ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_FINISH).State = ButtonState.Normal;
            }
            else
            {
                _panelChanged = false;
                ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_FINISH).State = ButtonState.Inactive;
            }
        }

        /// <summary>
        /// Disables the configuration buttons that need a selected cutout.
        /// </summary>
        private void DisableSelectionDependentButtons()
        {
            // Called after each redraw, when nothing is selected.
            ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_DELETE_INSTRUMENT).State = ButtonState.Inactive;
            ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_SELECT_DATA_CHANNEL).State = ButtonState.Inactive;
            ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_SET_GAUGE_TYPE).State = ButtonState.Inactive;
            ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_CONFIG_ANALOG_GAUGE).State = ButtonState.Inactive;
        }

        /// <summary>
        /// Enables the configuration buttons that need a selected cutout.
        /// </summary>
        private void EnableSelectionDependentButtons()
        {
            // The gauge type and analog setup buttons are left for panel_Enter to set, because
            // they depend on the gauge and its channel.
            ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_DELETE_INSTRUMENT).State = ButtonState.Normal;
            ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_SELECT_DATA_CHANNEL).State = ButtonState.Normal;
        }

       #endregion

        #region Configuration Panel functionality

        /// <summary>
        /// Config Gauge selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigGauge()
        {
            // Channel selection stays off until a cutout is picked. The method then draws
            // placeholders on the current dashboard, selects cutout 1 and maximizes the pane.
            // DoSelectDashboardNext also uses it after a dashboard is chosen.
            ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_SELECT_DATA_CHANNEL).State = ButtonState.Inactive;
            ApplicationMenu.SetCurrentPanel(CONFIG_GAUGE);
            this.DrawDashboardConfigurator(_dashboard);
            this.SetSelectionToDefaultGauge();

            MaximizePane();
        }

        /// <summary>
        /// Config Data Channel selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigGaugeSelectDataChannel()
        {
            // Each opening starts with the active-only filter on, and the tree is filled before
            // the dialog is shown.
            ShowActiveChannels = true;

            // Load channel list
            this.DisplayChannels();
            this.OpenDialog(_SelectDataChannelDialog.Key);
        }

        /// <summary>
        /// Config Gauge Set Gauge Type selected from Dashboard Configurator Menu.
        /// Creates a new guage according to type selected.
        /// </summary>
        public void DoConfigGaugeSetGaugeType(UserSelectableGaugeTypes prGaugeType)
        {
            // Determine if the user has selected the same gauge type...
            bool digitalGauge = (prGaugeType == UserSelectableGaugeTypes.Digital);

            // Nothing is done when the selected gauge is already of the requested kind, that is,
            // numeric with digital requested or circular with analog requested.
            if (_currentCutoutGaugeControl.GetType() == typeof(GaugeNumeric))
            {
                if (digitalGauge)
                {
                    return;
                }
            }
            else if (!digitalGauge)
            {
                return;
            }

            // Get the instrument configuration info.
            string currentChannelID = ((GaugeNavsuite)_currentCutoutGaugeControl).ChannelID;
            // Name, size, location and tag carry over to the replacement, so a saved gauge keeps
            // its store ID and its cutout, and its name is not queued for deletion.
            string currentGaugeName = _currentCutoutGaugeControl.Name;
            Size currentSize = _currentCutoutControl.Size;
            Point currentLocation = _currentCutoutControl.Location;
            object currentTag = _currentCutoutControl.Tag;

            // remove events Enter and Validated
            this.DeleteGauge(_currentCutoutControl as GaugeNavsuite, false);

            GaugeNavsuite newGauge;
            if (digitalGauge)
            {
                newGauge = GetInstrument(SystemGaugeTypes.Digital, currentChannelID) as GaugeNumeric;

                ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_CONFIG_ANALOG_GAUGE).State = ButtonState.Inactive;
            }
            else
            {
                // The analog kind comes from the channel's DefaultGaugeType column, compared with
                // the enum names. Anything else, including a missing row, gives Gauge240.
                ChannelAttributes.ChannelAttributeRow attributes = _ChannelAttributes.ChannelAttribute.FindByChannelID(currentChannelID);
                string initialGaugeType = string.Empty;

                if (attributes != null && attributes["DefaultGaugeType"] != System.DBNull.Value)
                {
                    initialGaugeType = attributes["DefaultGaugeType"].ToString();
                }

                if (initialGaugeType == Enum.GetName(typeof(SystemGaugeTypes), SystemGaugeTypes.Circular240))
                {
                    newGauge = GetInstrument(SystemGaugeTypes.Circular240, currentChannelID) as Gauge240;
                }
                else if (initialGaugeType == Enum.GetName(typeof(SystemGaugeTypes), SystemGaugeTypes.Circular360))
                {
                    newGauge = GetInstrument(SystemGaugeTypes.Circular360, currentChannelID) as Gauge360;
                }
                else
                {
                    newGauge = GetInstrument(SystemGaugeTypes.Circular240, currentChannelID) as Gauge240;
                }

                ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_CONFIG_GAUGE_CONFIG_ANALOG_GAUGE).State = ButtonState.Normal;
            }

            newGauge.ChannelID = currentChannelID;
            newGauge.Name = currentGaugeName;
            newGauge.Size = currentSize;
            newGauge.Location = currentLocation;
            newGauge.Tag = currentTag;

            // The old control is removed and the new one added in the same place; it is then
            // selected and the panel is marked changed.
            _pnlInstruments.Controls.Remove(_currentCutoutControl);
            _currentCutoutControl = newGauge;
            _currentCutoutGaugeControl = newGauge;
            _pnlInstruments.Controls.Add(newGauge);
            newGauge.BringToFront();

            this.PanelChanged(true);
            this.ShowSelection(newGauge);

            this.SetFocusableControls();
        }

        /// <summary>
        /// Config Gauge Delete Gauge selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigGaugeDeleteGauge()
        {
            // The gauge's name is queued for store deletion on the next save, and its channel
            // subscription ends now. A placeholder with the same size, location and tag takes its
            // place. A gauge must be selected, as DeleteGauge reads its name.
            this.DeleteGauge(_currentCutoutControl as GaugeNavsuite, true);

            // Replace gauge with dashboard placeholder.
            TransparentControl blankCutout = new TransparentControl(_currentTheme.GetImage("GaugePlaceholder"));
            blankCutout.Size = _currentCutoutControl.Size;
            blankCutout.Location = _currentCutoutControl.Location;
            blankCutout.Tag = _currentCutoutControl.Tag;

            blankCutout.SelectedEventHandler += new EventHandler(panel_Enter);
            blankCutout.Enter += new EventHandler(panel_Enter);
            blankCutout.Validated += new EventHandler(panel_Validated);

            _pnlInstruments.Controls.Remove(_currentCutoutControl);
            _currentCutoutControl = blankCutout;
            _pnlInstruments.Controls.Add(blankCutout);
            blankCutout.BringToFront();

            this.ShowSelection(_currentCutoutControl);
            this.PanelChanged(true);

            // Delete stays inactive because the selection is now a placeholder.
            ApplicationMenu.GetButton(CONFIG_GAUGE, BTN_DELETE_INSTRUMENT).State = ButtonState.Inactive;
            this.SetFocusableControls();
        }

        /// <summary>
        /// Config Gauge Finished selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigGaugeSaveChanges()
        {
            // Saving, shrinking the pane and redrawing happen in that order, so the redraw reads
            // the rows just written.
            this.SavePanel();
            this.MinimizePane();

            this.DrawDashboard(_currentPanelID);
        }

        /// <summary>
        /// Config Gauge Cancel selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigGaugeCancel()
        {
            // With unsaved edits the user is asked first, and the response handler decides whether
            // to save; without edits the pane closes and redraws at once.
            if (_panelChanged)
            {
                ShowMessageOkCancel(LT.Get("_PanelChangedMsg"),
                                    LT.Get("Confirm Cancel"),
                                    new NavMessageResponseDelegate(this.OnDialogResponseConfigGaugeCancel));
            }
            else
            {
                this.MinimizePane();

                this.DrawDashboard(_currentPanelID);
            }
        }

        /// <summary>
        /// Config Gauge Dial Scale selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigDialGaugeScale()
        {
            // Set current values in menu panel
            double tempResult = ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMin;
            // Fills the scale menu with the gauge's current minimum, maximum and step. The
            // selected gauge must be circular, or the cast fails.
            ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_SCALE, BTN_CONFIG_DIAL_GAUGE_SCALE_MINIMUM).AdditionalButtonText = tempResult.ToString();

            tempResult = ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMax;
            ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_SCALE, BTN_CONFIG_DIAL_GAUGE_SCALE_MAXIMUM).AdditionalButtonText = tempResult.ToString();

            tempResult = ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleStep;
            ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_SCALE, BTN_CONFIG_DIAL_GAUGE_SCALESTEP).AdditionalButtonText = tempResult.ToString();
        }

        /// <summary>
        /// Config Gauge Dial Scale Minimum selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigDialGaugeScaleMinimum()
        {
            // Opens an edit dialog seeded with the current minimum; the typed value arrives in
            // GaugeScaleMinimum_ContentChanged.
            string initialValue = ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMin.ToString();
            this.CreateEditFormDialog(out _editForm, initialValue);
            _editForm.ContentChanged += new NavTextboxContentChangedEventHandler(GaugeScaleMinimum_ContentChanged);
        }

        /// <summary>
        /// Set new values for gauge scale minimum
        /// </summary>
        private void GaugeScaleMinimum_ContentChanged(object sender, NavTextboxContentChangedArgs e)
        {
            string textValue = e.NewContent;
            double doubleValue;

            // Accepted only when the text parses, is under ten characters and stays below the
            // scale maximum; with a maximum of 100, "120" is rejected and "-50" accepted. The step
            // is then checked again against the new range.
            if (double.TryParse(textValue, out doubleValue) && textValue.Length < GAUGE_VALUE_LIMIT &&
                doubleValue < ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMax)
            {
                ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMin = doubleValue;
                ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_SCALE, BTN_CONFIG_DIAL_GAUGE_SCALE_MINIMUM).AdditionalButtonText = textValue;
                ManageScaleStep(((GaugeCircular)_currentCutoutGaugeControl).DundasScaleStep);
                ChangedGaugeAttributePostAction();
            }
            else
            {
                ShowInvalidGaugeParameterMessage(textValue);
            }
        }

        /// <summary>
        /// Config Gauge Dial Scale Maximum selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigDialGaugeScaleMaximum()
        {
            string initialValue = ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMax.ToString();
            this.CreateEditFormDialog(out _editForm, initialValue);
            _editForm.ContentChanged += new NavTextboxContentChangedEventHandler(GaugeScaleMaximum_ContentChanged);
        }

        /// <summary>
        /// Set new values for gauge scale maximum
        /// </summary>
        void GaugeScaleMaximum_ContentChanged(object sender, NavTextboxContentChangedArgs e)
        {
            string textValue = e.NewContent;
            double doubleValue;

            // Mirror of the minimum check: the new maximum must exceed the scale minimum, and the
            // step is then checked again against the new range.
            if (double.TryParse(textValue, out doubleValue) && textValue.Length < GAUGE_VALUE_LIMIT && doubleValue > ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMin)
            {
                ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMax = doubleValue;
                ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_SCALE, BTN_CONFIG_DIAL_GAUGE_SCALE_MAXIMUM).AdditionalButtonText = textValue;
                ManageScaleStep(((GaugeCircular)_currentCutoutGaugeControl).DundasScaleStep);
                this.ChangedGaugeAttributePostAction();
            }
            else
            {
                ShowInvalidGaugeParameterMessage(textValue);
            }
        }

        /// <summary>
        /// Config Gauge Dial Scale Step selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigDialGaugeScaleStep()
        {
            string initialValue = ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleStep.ToString();
            this.CreateEditFormDialog(out _editForm, initialValue);
            _editForm.ContentChanged += new NavTextboxContentChangedEventHandler(GaugeScaleStep_ContentChanged);
        }

        /// <summary>
        /// Set new values for scale step
        /// </summary>
        private void GaugeScaleStep_ContentChanged(object sender, NavTextboxContentChangedArgs e)
        {
            string textValue = e.NewContent;
            double doubleValue;

            double gaugeMaximum = ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMax;

            // Here the step is checked only against the scale maximum, and ManageScaleStep then
            // clamps it into the range; with a scale of 50 to 100, a typed step of 80 passes this
            // check and becomes 50.
            if (double.TryParse(textValue, out doubleValue) && textValue.Length < GAUGE_VALUE_LIMIT && doubleValue < gaugeMaximum)
            {
                ManageScaleStep(doubleValue);
                this.ChangedGaugeAttributePostAction();
            }
            else
            {
                ShowInvalidGaugeParameterMessage(textValue);
            }
        }

        /// <summary>
        /// Adjust, if necessary, the scale step so that it lies between a minimum fraction of the scale range and the whole range.
        /// </summary>
        private void ManageScaleStep(double prScaleStep)
        {
            double newStepValue = prScaleStep;
            double gaugeMaximum = ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMax;
            double gaugeMinimum = ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMin;

            // No step smaller than 0.03 of a sweep of the needle
            if (newStepValue < (gaugeMaximum - gaugeMinimum) * MINIMUM_SCALE_STEP)
            {
                // Example: for a range of 0 to 500, a requested step of 5 is below the floor of 15
                // and is replaced by it. Floors above 1 are rounded to whole numbers; smaller
                // ones, such as 0.3 for a range of 0 to 10, are kept.
                newStepValue = (gaugeMaximum - gaugeMinimum) * MINIMUM_SCALE_STEP;

                if (newStepValue > 1)
                {
                    newStepValue = Math.Round(newStepValue);
                }
            }

            // catch the error "StepSize must not be greater than the scale range."
            if (newStepValue > gaugeMaximum - gaugeMinimum)
            {
                // A step larger than the range is cut to the range; for 50 to 100, a step of 80
                // becomes 50.
                newStepValue = gaugeMaximum - gaugeMinimum;
            }

            // The gauge keeps the exact step while the menu button shows it converted to a whole
            // number, so a step of 0.3 is displayed as 0.
            int roundedDisplayValue = Convert.ToInt32(newStepValue);
            ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleStep = newStepValue;
            ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_SCALE, BTN_CONFIG_DIAL_GAUGE_SCALESTEP).AdditionalButtonText = roundedDisplayValue.ToString();
        }

        /// <summary>
        /// Config Gauge Dial Gauge Range selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigDialGaugeRangeMenu(DialGaugeRangeSelecter prRangeSelection)
        {
            // Loads the on/off state, minimum, maximum and colour of the chosen range into the
            // range menu, including the colour button's value. A selector outside the three ranges
            // shows fixed fallback values.
            GaugeCircular activeGauge = ((GaugeCircular)_currentCutoutGaugeControl);

            // Gauge properties for user selected range
            bool gaugeRangeEnabled;
            double gaugeRangeMin;
            double gaugeRangeMax;
            Color gaugeRangeColor;

            switch (prRangeSelection)
            {
                case DialGaugeRangeSelecter.Range1:
                    gaugeRangeEnabled = activeGauge.DundasRange1Enabled;
                    gaugeRangeMin = activeGauge.DundasRange1Min;
                    gaugeRangeMax = activeGauge.DundasRange1Max;
                    gaugeRangeColor = activeGauge.DundasRange1Color;
                    break;

                case DialGaugeRangeSelecter.Range2:
                    gaugeRangeEnabled = activeGauge.DundasRange2Enabled;
                    gaugeRangeMin = activeGauge.DundasRange2Min;
                    gaugeRangeMax = activeGauge.DundasRange2Max;
                    gaugeRangeColor = activeGauge.DundasRange2Color;
                    break;

                case DialGaugeRangeSelecter.Range3:
                    gaugeRangeEnabled = activeGauge.DundasRange3Enabled;
                    gaugeRangeMin = activeGauge.DundasRange3Min;
                    gaugeRangeMax = activeGauge.DundasRange3Max;
                    gaugeRangeColor = activeGauge.DundasRange3Color;
                    break;

                default:                    
                    gaugeRangeEnabled = false;
                    gaugeRangeMin = 9998;
                    gaugeRangeMax = 9999;
                    gaugeRangeColor = Color.Red;
                    break;
			}

			// Display range attributes
            MultiButton.SetOnOff(ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_RANGE, BTN_CONFIG_DIAL_GAUGE_RANGE_ON_OFF), gaugeRangeEnabled);

            string rangeValue = gaugeRangeMin.ToString();
            ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_RANGE, BTN_CONFIG_DIAL_GAUGE_RANGE_MINIMUM).AdditionalButtonText = rangeValue;

            rangeValue = gaugeRangeMax.ToString();
            ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_RANGE, BTN_CONFIG_DIAL_GAUGE_RANGE_MAXIMUM).AdditionalButtonText = rangeValue;

            rangeValue = gaugeRangeColor.Name;
            MultiButton colorButton = ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_RANGE, BTN_CONFIG_DIAL_GAUGE_RANGE_COLOR);
            colorButton.AdditionalButtonText = rangeValue;
            colorButton.SetValue(rangeValue);
        }

        /// <summary>
        /// Config Gauge Dial Gauge Range OnOff selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigDialGaugeRangeOnOff(DialGaugeRangeSelecter prRangeSelection, bool prIsOn)
        {
            // Set gauge property according to the user's range selection
            GaugeCircular activeGauge = ((GaugeCircular)_currentCutoutGaugeControl);

            // Takes effect on the gauge at once; the change is written only when the panel is
            // saved. A selector outside the three ranges changes nothing on the gauge but still
            // updates the button and marks the panel changed.
            switch (prRangeSelection)
            {
                case DialGaugeRangeSelecter.Range1:
                    activeGauge.DundasRange1Enabled = prIsOn;
                    break;

                case DialGaugeRangeSelecter.Range2:
                    activeGauge.DundasRange2Enabled = prIsOn;
                    break;

                case DialGaugeRangeSelecter.Range3:
                    activeGauge.DundasRange3Enabled = prIsOn;
                    break;
            }

            // Update button
			MultiButton.SetOnOff(ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_RANGE, BTN_CONFIG_DIAL_GAUGE_RANGE_ON_OFF), prIsOn);

            PanelChanged(true);
        }

        /// <summary>
        /// Config Gauge Dial Gauge Range Minimum selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigDialGaugeRangeMinimum(DialGaugeRangeSelecter prRangeSelection)
        {
            _dialGaugeRangeSelecter = prRangeSelection;
            string initialValue;

            GaugeCircular activeGauge = ((GaugeCircular)_currentCutoutGaugeControl);

            switch (prRangeSelection)
            {
                case DialGaugeRangeSelecter.Range1:
                    initialValue = activeGauge.DundasRange1Min.ToString();
                    break;

                case DialGaugeRangeSelecter.Range2:
                     initialValue = activeGauge.DundasRange2Min.ToString();
                   break;

                case DialGaugeRangeSelecter.Range3:
                    initialValue = activeGauge.DundasRange3Min.ToString();
                    break;

                // A selector outside the three ranges opens the dialog with an empty value.
                default:
                    initialValue = string.Empty;
                    break;
            }

            this.CreateEditFormDialog(out _editForm, initialValue);
            _editForm.ContentChanged += new NavTextboxContentChangedEventHandler(GaugeRangeMinimum_ContentChanged);
        }

        /// <summary>
        /// Set new values for gauge range minimum
        /// </summary>
        private void GaugeRangeMinimum_ContentChanged(object sender, NavTextboxContentChangedArgs e)
        {
            string textValue = e.NewContent;
            double doubleValue;

            // A range minimum must parse, be under ten characters and lie below the scale maximum.
            if (double.TryParse(textValue, out doubleValue) && textValue.Length < GAUGE_VALUE_LIMIT &&
                doubleValue < ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMax)
            {
                // Update gauge range minimum with new value and update button
                switch (_dialGaugeRangeSelecter)
                {
                    case DialGaugeRangeSelecter.Range1:
                        ((GaugeCircular)_currentCutoutGaugeControl).DundasRange1Min = doubleValue;
                        ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_RANGE, BTN_CONFIG_DIAL_GAUGE_RANGE_MINIMUM).AdditionalButtonText = textValue;
                        break;

                    case DialGaugeRangeSelecter.Range2:
                        ((GaugeCircular)_currentCutoutGaugeControl).DundasRange2Min = doubleValue;
                        ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_RANGE, BTN_CONFIG_DIAL_GAUGE_RANGE_MINIMUM).AdditionalButtonText = textValue;
                        break;

                    case DialGaugeRangeSelecter.Range3:
                        ((GaugeCircular)_currentCutoutGaugeControl).DundasRange3Min = doubleValue;
                        ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_RANGE, BTN_CONFIG_DIAL_GAUGE_RANGE_MINIMUM).AdditionalButtonText = textValue;
                        break;
                }
                this.ChangedGaugeAttributePostAction();
            }
            else
            {
                ShowInvalidGaugeParameterMessage(textValue);
            }
        }

        /// <summary>
        /// Config Gauge Dial Gauge Range Maximum selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigDialGaugeRangeMaximum(DialGaugeRangeSelecter prRangeSelection)
        {
            this._dialGaugeRangeSelecter = prRangeSelection;
            string initialValue;

            GaugeCircular activeGauge = ((GaugeCircular)_currentCutoutGaugeControl);

            switch (prRangeSelection)
            {
                case DialGaugeRangeSelecter.Range1:
                    initialValue = activeGauge.DundasRange1Max.ToString();
                    break;

                case DialGaugeRangeSelecter.Range2:
                    initialValue = activeGauge.DundasRange2Max.ToString();
                    break;

                case DialGaugeRangeSelecter.Range3:
                    initialValue = activeGauge.DundasRange3Max.ToString();
                    break;

                default:
                    initialValue = string.Empty;
                    break;
            }

            this.CreateEditFormDialog(out _editForm, initialValue);
            _editForm.ContentChanged += new NavTextboxContentChangedEventHandler(GaugeRangeMaximum_ContentChanged);
        }

        /// <summary>
        /// Set new values for gauge range maximum
        /// </summary>
        private void GaugeRangeMaximum_ContentChanged(object sender, NavTextboxContentChangedArgs e)
        {
            string textValue = e.NewContent;
            double doubleValue;

            // A range maximum may equal the scale maximum, whereas a range minimum must be
            // strictly below it.
            if (double.TryParse(textValue, out doubleValue) && textValue.Length < GAUGE_VALUE_LIMIT &&
                doubleValue <= ((GaugeCircular)_currentCutoutGaugeControl).DundasScaleMax)
            {
                // Update gauge range maximum with new value and update button
                switch (_dialGaugeRangeSelecter)
                {
                    case DialGaugeRangeSelecter.Range1:
                        ((GaugeCircular)_currentCutoutGaugeControl).DundasRange1Max = doubleValue;
                        ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_RANGE, BTN_CONFIG_DIAL_GAUGE_RANGE_MAXIMUM).AdditionalButtonText = textValue;
                        break;

                    case DialGaugeRangeSelecter.Range2:
                        ((GaugeCircular)_currentCutoutGaugeControl).DundasRange2Max = doubleValue;
                        ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_RANGE, BTN_CONFIG_DIAL_GAUGE_RANGE_MAXIMUM).AdditionalButtonText = textValue;
                        break;

                    case DialGaugeRangeSelecter.Range3:
                        ((GaugeCircular)_currentCutoutGaugeControl).DundasRange3Max = doubleValue;
                        ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_RANGE, BTN_CONFIG_DIAL_GAUGE_RANGE_MAXIMUM).AdditionalButtonText = textValue;
                        break;
                }
                ChangedGaugeAttributePostAction();
            }
            else
            {
                ShowInvalidGaugeParameterMessage(textValue);
            }
        }

        /// <summary>
        /// Config Gauge Dial Gauge Range Color selected from Dashboard Configurator Menu.
        /// </summary>
        public void DoConfigDialGaugeRangeColor(DialGaugeRangeSelecter prRangeSelection, string prColorName)
        {
            GaugeCircular activeGauge = ((GaugeCircular)_currentCutoutGaugeControl);
            // The colour name is resolved with Color.FromName and applied immediately; the button
            // text shows the name exactly as given.
            Color newColor = System.Drawing.Color.FromName(prColorName);

            switch (prRangeSelection)
            {
                case DialGaugeRangeSelecter.Range1:
                    activeGauge.DundasRange1Color = newColor;
                    break;

                case DialGaugeRangeSelecter.Range2:
                    activeGauge.DundasRange2Color = newColor;
                    break;

                case DialGaugeRangeSelecter.Range3:
                    activeGauge.DundasRange3Color = newColor;
                    break;
            }

            ApplicationMenu.GetButton(CONFIG_DIAL_GAUGE_RANGE, BTN_CONFIG_DIAL_GAUGE_RANGE_COLOR).AdditionalButtonText = prColorName;
            PanelChanged(true);
        }

        /// <summary>
        /// Create a TextEditDialog form
        /// </summary>
        /// <param name="prEditForm">sends back the created form object</param>
        private void CreateEditFormDialog(out NavTextboxEditDialog prEditForm, string prInitialValue)
        {
            // Sizes and places the dialog like the main application, registers it with the pane
            // and opens it. The out parameter hands the dialog back, so the caller's field tracks
            // the open dialog.
            prEditForm = new NavTextboxEditDialog(prInitialValue);

            // Set form attributes
            prEditForm.EditFormClosed += new EditFormClosedDelegate(Common_EditFormClosed);

            prEditForm.DialogMenu = new SoftKeyMenu();

            prEditForm.Size = CurrentTheme.GetSize(ThemeSize.mainApplicationSize);
            prEditForm.Location = CurrentTheme.GetLocation(ThemeLocation.mainApplicationLocation);
            prEditForm.CurrentTheme = CurrentTheme;
            prEditForm.SetupSoftKeyMenu();

            // Register and open
            RegisterDialog(prEditForm);
            OpenDialog(prEditForm.Key);
        }

        private void Common_EditFormClosed(object sender, EventArgs e)
        {
            // Closing any edit dialog re-marks the current cutout as selected, whether or not the
            // value was accepted.
            CloseDialog();

            this.ShowSelection(_currentCutoutControl);
        }
        /// <summary>
        /// Show "_invalidValue" message indicating that data relationships are not correctly maintained.
        /// </summary>
        /// <param name="prInvalidAttribute">Attribute entered into error</param>
        private void ShowInvalidGaugeParameterMessage(string prInvalidAttribute)
        {
            // The rejected text is shown in front of the translated message.
            ShowMessageReturn(prInvalidAttribute + " " + LT.Get("_invalidLongMessage2"), LT.Get("_invalidValue"));
        }
        #endregion

        #region Setup panel functionality

        /// <summary>
        /// Config Panel Name selected from Main Menu.
        /// </summary>
        public void DoRenamePanel()
        {
            // Seeds the dialog with the current name. In the bar's new-panel flow, the same dialog
            // collects the new panel's name.
            this._editForm = new NavTextboxEditDialog(_panelName);

            // Set form attributes
            _editForm.ContentChanged += new NavTextboxContentChangedEventHandler(renameForm_ContentChanged);
            _editForm.EditFormClosed += new EditFormClosedDelegate(renameForm_EditFormClosed);

            _editForm.DialogMenu = new SoftKeyMenu();

            _editForm.Size = CurrentTheme.GetSize(ThemeSize.mainApplicationSize);
            _editForm.Location = CurrentTheme.GetLocation(ThemeLocation.mainApplicationLocation);
            _editForm.CurrentTheme = CurrentTheme;
            _editForm.SetupSoftKeyMenu();

            // Register and open
            RegisterDialog(_editForm);
            OpenDialog(_editForm.Key);
        }

        private void renameForm_EditFormClosed(object sender, EventArgs e)
        {
            this.CloseDialog();
        }

        private void renameForm_ContentChanged(object sender, NavTextboxContentChangedArgs e)
        {
            bool isUniqueName = true;

            // Empty text is ignored and the dialog stays as it is.
            if (e.NewContent != null && e.NewContent != string.Empty)
            {
                // Uniqueness is checked case-insensitively against panels of this pane kind only,
                // so a bar panel and a main panel may share a name; "Engine" clashes with
                // "ENGINE".
                lock (_globalDataset)
                {
                    // check the name doesn't already exist
                    foreach (DataRow row in _globalDataset.Panels.Select("InstrumentsBar=" + _isInstrumentsBar.ToString()))
                    {
                        InstrumentFormPanel.PanelsRow panel = (InstrumentFormPanel.PanelsRow)row;

                        if (panel.PanelName.ToUpper() == e.NewContent.ToUpper())
                        {
                            isUniqueName = false;
                            break;
                        }
                    }
                }

                if (isUniqueName)
                {
                   // rename the panel in the DataCache
                    this.CloseDialog();

                    // An existing panel is renamed in the store at once and a rename event is
                    // published. A panel being created only keeps the name until SavePanel writes
                    // it.
                    if (_currentPanelID != string.Empty && !_newPanelInProgress)
                    {
                        ICacheAccessor ca = new SetPanelNameCacheAccessor(e.NewContent, _currentPanelID);
                        DataCache.Instance.AccessDataCache(ca);
                        EventMediatorFacade.Publish(new InstrumentsPanelsChangedArgs(_currentPanelID, true, false, false));
                    }

                    if (_newPanelInProgress)
                    {
                        _newPanelName = e.NewContent;
                        // A unique name is what enables Next in the new-panel flow.
                        ApplicationMenu.GetButton(SELECT_DASHBOARD_PANEL, BTN_SELECT_DASHBOARD_NEXT).State = ButtonState.Normal;
                    }
                    else
                    {
                        _panelName = e.NewContent;
                    }
                }
                else
                {
                    ShowMessageReturn(LT.Get("_PanelExistsMsg") + ' ' + e.NewContent, LT.Get("Invalid Name"));
                }
            }
        }
        
        /// <summary>
        /// Delete Panel selected from Main Menu.
        /// </summary>
        public void DoDeletePanel()
        {
            ShowMessageOkCancel(LT.Get("_DeleteWarningMsg"),
                                LT.Get("Warning"),
                                new NavMessageResponseDelegate(OnMessageResponseDeletePanel));
        }

        private void OnMessageResponseDeletePanel(object sender, NavMessageResponseEventArgs e)
        {
            // On confirmation, every gauge is queued for deletion and detached and the instrument
            // area is cleared. The queued gauges and then the panel row are removed, and a delete
            // event is published before the main view is redrawn with the default panel.
            if (e.Confirmed)
            { 
                if (_currentPanelID != string.Empty)
                {
                    // remove all instruments on this panel - i.e. unsubscribe them from the Instrument Channel
                    foreach (Control control in _pnlInstruments.Controls)
                    {
                        if (control as GaugeNavsuite != null)
                        {
                            this.DeleteGauge(control as GaugeNavsuite, true);
                        }

                        if ((control as TransparentControl) != null)
                        {
                            this.DeleteGaugePlaceholder(control as TransparentControl);
                        }
                    }
                    
                    _pnlInstruments.Controls.Clear();

                    this.DeleteGaugesFromDataStore(_deletedControls, _currentPanelID);

                    // delete the panel from the DataCache
                    ICacheAccessor deletePanelCacheAccessor = new DeletePanelCacheAccessor(_currentPanelID);
                    DataCache.Instance.AccessDataCache(deletePanelCacheAccessor);
                    this.DisplayPanels();
                }

                // The delete event is published even when no panel was shown, in which case it
                // carries an empty panel ID.
                EventMediatorFacade.Publish(new InstrumentsPanelsChangedArgs(_currentPanelID, false, true, false));

                // ensure that the main panel is selected on return
                ApplicationMenu.SetCurrentPanel(MAIN_PANEL);

                // clear the main panel
                this.DrawDashboard(string.Empty);
            }
        }

        /// <summary>
        /// The delegate on completing a config gauge cancel
        /// </summary>
        private void OnDialogResponseConfigGaugeCancel(object prSender, NavMessageResponseEventArgs e)
        {
            // Confirming the prompt saves the edits. Declining drops them, because the redraw
            // reloads the stored panel. The changed flag is cleared before saving.
            if (e.Confirmed)
            {
                _panelChanged = false;
                this.SavePanel();
            }

            this.MinimizePane();

            this.DrawDashboard(_currentPanelID);
        }
        #endregion



        #region Attribute handling

        /// <summary>
        /// Applies the settings from the instrument settings dataset to the instrument control
        /// </summary>
        /// <param name="prInstrument">target instrument</param>
        /// <param name="prAttributeName">Attribute to be applied</param>
        /// <param name="prAttributeValue">Value to be applied</param>
        private void ApplySettingToInstrument(object prInstrument, string prAttributeName, string prAttributeValue)
        {
            // Quietly skips unknown properties, empty values, values that do not convert and
            // read-only properties; any other exception is swallowed too.
            try
            {
                PropertyInfo prop = prInstrument.GetType().GetProperty(prAttributeName);

                if (prop == null)
                {
                    return;
                }

                if (prAttributeValue == string.Empty || prAttributeValue == null)
                {
                    return;
                }

                // convert the property to something we can use
                object propValue = ConvertPropFromString(prAttributeValue, prop.PropertyType);

                if (propValue != null && prop.CanWrite)
                {
                    prop.SetValue(prInstrument, propValue, null);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Subscribes the supplied instrument to the specified instrument channel
        /// </summary>
        /// <param name="prChannelID">Channel to be subscribed</param>
        /// <param name="prInstrument">instrument</param>
        private void SubscribeToChannel(string prChannelID, IClientChannelObserver prInstrument)
        {
            // A null channel leaves the instrument unsubscribed without an error.
            IClientChannel channel = ClientChannelHandler.Instance.ClientChannels[prChannelID];

            if (channel != null)
            {
                channel.Attach(prInstrument);
            }
        }

        /// <summary>
        /// Unsubscribes the supplied instrument from the specified instrument channel
        /// </summary>
        /// <param name="channelID">Instrument channel ID to be unsubscribed from</param>
        /// <param name="observer">instrument channel observer</param>
        private void UnSubscribeToChannel(string channelID, IClientChannelObserver observer)
        {
            // Skips quietly when there is no channel collection or no channel with that ID.
            ClientChannelHandler cch = ClientChannelHandler.Instance;

            if (cch.ClientChannels != null)
            {
                IClientChannel channel = cch.ClientChannels[channelID];

                if (channel != null)
                {
                    channel.Detach(observer);
                }
            }
        }

        /// <summary>
        /// Converts the supplied string value to the specified type, this is a generic method that implements
        /// conversions for all the primitive types, as well as certain special types, like Color.
        /// </summary>
        /// <param name="propValue">value of a type which is to convert</param>
        /// <param name="objectType">type which needs to conver into</param>
        /// <returns>returns an object which have converted </returns>
        private object ConvertPropFromString(string propValue, Type objectType)
        {
            // Each supported type is tested in turn. Unsupported types, failed parses and
            // malformed colour, font, point or size text all give null, and parse exceptions are
            // published to the exception manager rather than thrown.
            try
            {
                if ((objectType == typeof(object)))
                {
                    return propValue;
                }

                if ((objectType == typeof(System.String)))
                {
                    return propValue;
                }

                if ((objectType == typeof(System.Boolean)))
                {
                    return bool.Parse(propValue);
                }

                if ((objectType == typeof(Byte[])))
                {
                    return Convert.FromBase64String(propValue);
                }

                if ((objectType == typeof(System.Char)))
                {
                    return char.Parse(propValue);
                }

                if ((objectType == typeof(System.UInt16)))
                {
                    return ushort.Parse(propValue);
                }

                if ((objectType == typeof(System.UInt32)))
                {
                    return uint.Parse(propValue);
                }

                if ((objectType == typeof(System.Int32)))
                {
                    return int.Parse(propValue);
                }

                if ((objectType == typeof(System.Int16)))
                {
                    return short.Parse(propValue);
                }

                if ((objectType == typeof(System.Int64)))
                {
                    return Int64.Parse(propValue);

                }

                if ((objectType == typeof(System.Double)))
                {
                    return double.Parse(propValue);
                }

                if ((objectType == typeof(System.Single)))
                {
                    return float.Parse(propValue);
                }

                if ((objectType == typeof(System.Byte)))
                {
                    return byte.Parse(propValue);
                }

                if ((objectType == typeof(System.SByte)))
                {
                    return sbyte.Parse(propValue);
                }

                if ((objectType == typeof(System.Uri)))
                {
                    return propValue == "" ? null : new Uri(propValue);
                }

                if ((objectType == typeof(System.Drawing.Color)))
                {
                    // Colour text that starts with a digit or a minus sign is numeric. A single
                    // value is an ARGB integer, so "-1" gives opaque white; three comma-separated
                    // values are red, green and blue, so "255,0,0" gives red. Text that starts
                    // with a letter is a colour name.
                    if (Char.IsDigit(propValue, 0) || propValue.StartsWith("-"))
                    {
                        string[] values = propValue.Split(',');
                        if (values.Length == 1)
                        {
                            return Color.FromArgb(int.Parse(propValue));
                        }
                        else
                        {
                            try
                            {
                                return Color.FromArgb(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]));
                            }
                            catch
                            {
                                // A failed RGB parse is traced and falls through the remaining
                                // checks to the null return.
                                InstrumentPaneForm.TraceLogFilter.WriteLine(TraceLevel.Error, "Failed to convert RGB color value:" + propValue);
                            }
                        }
                    }
                    else if (char.IsLetter(propValue, 0))
                    {
                        return Color.FromName(propValue);
                    }
                    else
                    {
                       InstrumentPaneForm.TraceLogFilter.WriteLine(TraceLevel.Error, "Problem converting a color value... Value is", propValue);
                        return Color.Transparent;
                    }

                }

                if ((objectType.IsEnum))
                {
                    // Enum names match without regard to case.
                    return Enum.Parse(objectType, propValue, true);
                }

                if ((objectType == typeof(System.String[])))
                {
                    return propValue.Split(',');
                }

                if ((objectType == typeof(Font)))
                {
                    // Font text is the name followed by the size, as written by
                    // GetStringValueToSave; "Serif,8.25,3,1,False" gives Serif at 8.25 points and
                    // ignores the rest.
                    string[] fonts = propValue.Split(',');

                    if (fonts.Length < 2)
                    {
                        TraceLogFilter.WriteLine(TraceLevel.Error, "Not a valid font: "+propValue);
                       return null;
                    }

                    return (new Font(fonts[0], float.Parse(fonts[1])));
                }

                if ((objectType == typeof(Point)))
                {
                    // Points are stored as "X,Y", so "10,20" gives the point 10, 20.
                    string[] points = propValue.Split(',');

                    if (points.Length != 2)
                    {
                        TraceLogFilter.WriteLine(TraceLevel.Error, "Not a valid point: " + propValue);
                    }
                    else
                    {
                        return (new Point(int.Parse(points[0]), int.Parse(points[1])));
                    }
                }
                else if ((objectType == typeof(Size)))
                {
                    string[] sizes = propValue.Split(',');

                    if (sizes.Length != 2)
                    {
                        TraceLogFilter.WriteLine(TraceLevel.Error, "Not a valid size: " + propValue);
                    }
                    else
                    {
                        // Sizes use the text that GetStringValueToSave writes: "Width=10,
                        // Height=20" gives 10 by 20. A part without "=" throws and ends in the
                        // catch below.
                        string sizeWidth = sizes[0].Split('=')[1];
                        string sizeHeight = sizes[1].Split('=')[1];

                        if (sizeWidth.Length == 0 || sizeHeight.Length == 0)
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Error, "Not a valid size: " + propValue);
                        }
                        else
                        {
                            return (new Size(int.Parse(sizeWidth), int.Parse(sizeHeight)));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.Publish(ex);
            }

            return null;
        }

        /// <summary>
        /// Check if the property is marked as being persisted
        /// </summary>
        /// <param name="prProperty">property being examined</param>
        /// <returns>true if the property is persisted</returns>
        private bool IsPersistedProperty(PropertyInfo prProperty)
        {
            object[] attribute = prProperty.GetCustomAttributes(typeof(PersistedProperty), true);

            if (attribute.Length > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method Deletes the list of specified gauges from the databse
        /// </summary>
        /// <param name="prGaugeList">List contains gauge names to be deleted</param>
        /// <param name="prPanelID">PanelKey</param>
        private void DeleteGaugesFromDataStore(ArrayList prGaugeList, string prPanelID)
        {
            try
            {
                // Each queued name is removed from the store as a gauge of the current panel, then
                // the queue is emptied. If a removal throws, the error is traced and the queue is
                // kept.
                foreach (string gaugeID in prGaugeList)
                {
                    DataCache.Instance.AccessDataCache(new RemoveInstrumentCacheAccessor(gaugeID, _currentPanelID));
                }

                _deletedControls.Clear();
            }
            catch (Exception ex)
            {
                TraceLogFilter.WriteLine(TraceLevel.Error, "Error in DeleteGaugesFromDataStore: " + ex.Message);
            }
        }

        /// <summary>
        /// This method returns the value of the property in string format
        /// </summary>
        /// <param name="prop">object of PropertyInfo</param>
        /// <param name="con">Instrument contains the property </param>
        /// <returns>string form of the property</returns>
        private string GetStringValueToSave(PropertyInfo prop, Control con)
        {
            // Returns an empty string for unsupported types, null values and failed reads, which
            // SavePanel treats as nothing to store. Each branch writes the form that
            // ConvertPropFromString reads back.
            string retVal = string.Empty;

            if (prop.PropertyType == typeof(System.Drawing.Font))
            {
                // breakup the font and store its values as a comma separated list
                try
                {
                    object selectedFont = prop.GetValue(con, null);
                    if (selectedFont != null)
                    {
                        Font fontValue = (Font)selectedFont;
                        string fonts = fontValue.ToString();
                        // Font text has the form "[Font: Name=Serif, Size=8.25, Units=3,
                        // GdiCharSet=1, GdiVerticalFont=False]". Keeping the part after each "="
                        // and trimming the trailing "]," gives "Serif,8.25,3,1,False".
                        string[] fontSettings = fonts.Split(',');

                        foreach (string font in fontSettings)
                        {
                            retVal += font.Split('=')[1] + ",";
                        }

                        if (retVal.EndsWith("],"))
                        {
                            retVal = retVal.Remove(retVal.Length - 2);
                        }
                        else
                        {
                            retVal = retVal.Remove(retVal.Length - 1);
                        }
                    }
                }
                catch
                {
                    InstrumentPaneForm.TraceLogFilter.WriteLine(TraceLevel.Error, "Error converting a font to a string InstrumentPaneForm.GetStringValueToSave property = " + prop.Name);
                }
            }
            else if (prop.PropertyType == typeof(System.Drawing.Color))
            {
                // get known color name
                try
                {
                    object selectedColor = prop.GetValue(con, null);
                    if (selectedColor != null)
                    {
                        Color colorValue = (Color)selectedColor;
                        // Colours are stored by known colour name, so Color.Red becomes "Red",
                        // which ConvertPropFromString resolves with Color.FromName.
                        retVal = colorValue.ToKnownColor().ToString();
                    }
                }
                catch
                {
                    InstrumentPaneForm.TraceLogFilter.WriteLine(TraceLevel.Error, "Error converting a color to a string InstrumentPaneForm.GetStringValueToSave property = " + prop.Name);
                }
            }
            else if (prop.PropertyType == typeof(System.Drawing.Point))
            {
                // create a string X,Y
                try
                {
                    object selectedPoint = prop.GetValue(con, null);
                    if (selectedPoint != null)
                    {
                        Point pointValue = (Point)selectedPoint;
                        // Stored as "X,Y", the form the point branch of ConvertPropFromString
                        // splits.
                        retVal = pointValue.X.ToString() + "," + pointValue.Y.ToString();
                    }
                }
                catch
                {
                    InstrumentPaneForm.TraceLogFilter.WriteLine(TraceLevel.Error, "Error converting a point to a string InstrumentPaneForm.GetStringValueToSave property = " + prop.Name);
                }
            }
            else if (prop.PropertyType == typeof(System.Drawing.PointF))
            {
                // create a string X,Y
                try
                {
                    object selectedPoint = prop.GetValue(con, null);
                    if (selectedPoint != null)
                    {
                        PointF pointValue = (PointF)selectedPoint;
                        retVal = pointValue.X.ToString() + "," + pointValue.Y.ToString();
                    }
                }
                catch
                {
                    InstrumentPaneForm.TraceLogFilter.WriteLine(TraceLevel.Error, "Error converting a pointF to a string InstrumentPaneForm.GetStringValueToSave property = " + prop.Name);
                }
            }
            else if (prop.PropertyType == typeof(System.Drawing.Size))
            {
                // create a string Width=these,Height=these
                try
                {
                    object selectedSize = prop.GetValue(con, null);
                    if (selectedSize != null)
                    {
                        Size sizeValue = (Size)selectedSize;
                        // Size text "{Width=10, Height=20}" loses its braces and becomes
                        // "Width=10, Height=20".
                        retVal = sizeValue.ToString();

                        if (retVal.StartsWith("{"))
                        {
                            retVal = retVal.Substring(1, retVal.Length - 2);
                        }
                    }
                }
                catch
                {
                    InstrumentPaneForm.TraceLogFilter.WriteLine(TraceLevel.Error, "Error converting a size to a string InstrumentPaneForm.GetStringValueToSave property = " + prop.Name);
                }
            }
            else if (prop.PropertyType.IsEnum)
            {
                try
                {
                    object selectedEnums = prop.GetValue(con, null);
                    if (selectedEnums != null)
                    {
                        retVal = selectedEnums.ToString();
                    }
                }
                catch
                {
                    InstrumentPaneForm.TraceLogFilter.WriteLine(TraceLevel.Error, "Error converting an enum to a string InstrumentPaneForm.GetStringValueToSave property = " + prop.Name);
                }
            }
            else if (prop.PropertyType == typeof(System.String))
            {
                try
                {
                    object selectedString = prop.GetValue(con, null);
                    if (selectedString != null)
                    {
                        retVal = selectedString.ToString();
                    }
                }
                catch
                {
                    InstrumentPaneForm.TraceLogFilter.WriteLine(TraceLevel.Error, "Error converting a property to a string InstrumentPaneForm.GetStringValueToSave property = " + prop.Name);
                }
            }
            else if (prop.PropertyType.IsArray)
            {
                if (prop.PropertyType == typeof(System.String[]))
                {
                    object selectedArray = prop.GetValue(con, null);
                    if (selectedArray != null)
                    {
                        string[] array = (string[])selectedArray;
                        for (int index = 0; index < array.Length; index++)
                        {
                            // Array elements are joined with commas and the trailing comma is
                            // dropped, so {"a","b"} is stored as "a,b".
                            retVal += array[index] + ",";
                        }

                        if (retVal.EndsWith(","))
                        {
                            retVal = retVal.Remove(retVal.Length - 1);
                        }
                    }
                }
            }
            else if (prop.PropertyType == typeof(System.Int32))
            {
                try
                {
                    object selectedValue = prop.GetValue(con, null);
                    if (selectedValue != null)
                    {
                        retVal = selectedValue.ToString();
                    }
                }
                catch
                {
                    InstrumentPaneForm.TraceLogFilter.WriteLine(TraceLevel.Error, "Error converting an int32 to a string InstrumentPaneForm.GetStringValueToSave property = " + prop.Name);
                }
            }
            else if (prop.PropertyType == typeof(System.Double))
            {
                try
                {
                    object selectedValue = prop.GetValue(con, null);
                    if (selectedValue != null)
                    {
                        retVal = selectedValue.ToString();
                    }
                }
                catch
                {
                    InstrumentPaneForm.TraceLogFilter.WriteLine(TraceLevel.Error, "Error converting a double to a string InstrumentPaneForm.GetStringValueToSave property = " + prop.Name);
                }
            }
            else if (prop.PropertyType == typeof(System.Boolean))
            {
                try
                {
                    object selectedBool = prop.GetValue(con, null);
                    if (selectedBool != null)
                    {
                        // We want to ignore the Gauge.Current property as it should be false on a new Panel load
                        if (prop.Name == "Current")
                        {
                            retVal = "false";
                        }
                        else
                        {
                            retVal = selectedBool.ToString();
                        }
                    }
                }
                catch
                {
                    InstrumentPaneForm.TraceLogFilter.WriteLine(TraceLevel.Error, "Error converting a bool to a string InstrumentPaneForm.GetStringValueToSave property = " + prop.Name);
                }

            }

            return retVal;
        }

        /// <summary>
        /// This method maximizes the task pane
        /// </summary>
        private void MaximizePane()
        {
            // The same event type is published to grow or to shrink the pane. The PaneIsMaximized
            // check keeps each method from publishing when the pane is already in the state it
            // wants.
            if (!PaneIsMaximized)
            {
                EventMediatorFacade.Publish(new InstrumentAutoMinMaxEventArgs());
            }
        }

        /// <summary>
        /// This method minimizes the task pane
        /// </summary>
        private void MinimizePane()
        {
            if (PaneIsMaximized)
            {
                EventMediatorFacade.Publish(new InstrumentAutoMinMaxEventArgs());                
            }
        }

        #endregion
        
        #region Delete Gauge

        /// <summary>
        /// This method deletes the instrument, it removes from the instrument repository maintained on the panel
        /// to delete the instrument from database set the flag "prRemoveFromDataStore" to true and gauge name in deletedControl array list
        /// Also it unsubcribes the instrment from the channel it's subscribed to.
        /// </summary>
        /// <param name="prGauge">This is the gauge to be deleted</param>
        /// <param name="prRemoveFromDataStore">if set to true gauge is being deleted from the database too</param>
        private void DeleteGauge(GaugeNavsuite prGauge, bool prRemoveFromDataStore)
        {
            // Queuing the name is optional, because callers that reuse the name or have already
            // queued it pass false. The gauge is always unsubscribed, cleaned up and stripped of
            // the three handlers GetInstrument attached. Removing with a new delegate works
            // because delegates to the same method and target compare equal.
            if (prRemoveFromDataStore)
            {
                _deletedControls.Add(prGauge.Name);
            }

            this.UnSubscribeToChannel(prGauge.ChannelID, prGauge);
            prGauge.CleanUp();

            ((ICutout)prGauge).SelectedEventHandler -= new EventHandler(panel_Enter);
            prGauge.Enter -= new EventHandler(panel_Enter);
            prGauge.Validated -= new EventHandler(panel_Validated);
        }

        private void DeleteGaugePlaceholder(TransparentControl prTransparentControl)
        {
            // Placeholders hold no channel, so only their three handlers are removed.
            prTransparentControl.SelectedEventHandler -= new EventHandler(panel_Enter);
            prTransparentControl.Enter -= new EventHandler(panel_Enter);
            prTransparentControl.Validated -= new EventHandler(panel_Validated);
        }

        #endregion

        #region Panel change functionality

        /// <summary>
        /// Called through the event mediator for panel events. It reloads the panel table, then
        /// redraws and returns to the main menu when the event concerns the shown panel and reports
        /// a delete or change, falling back to the default panel after a delete. The load list is
        /// refreshed in every case.
        /// </summary>
        [EventHandlerAttribute(typeof(InstrumentsPanelsChangedArgs))]
        private void OnInstrumentsPanelChanged(string panelChanged, bool renamed, bool deleted, bool changed)
        {
            _globalDataset = DataCache.Instance.GetDataSet(typeof(InstrumentFormPanel), true) as InstrumentFormPanel;

            if (panelChanged == _currentPanelID)
            {
                if (deleted || changed)
                {
                    if (deleted)
                    {
                        _currentPanelID = string.Empty;
                    }
                    this.DrawDashboard(_currentPanelID);
                    ApplicationMenu.SetCurrentPanel(MAIN_PANEL);
                }
            }
            this.DisplayPanels();
        }
        #endregion



        #region Load Panel
        /// <summary>
        /// Construct a list of delegates - match order to defined actions in resourceConfigInstruments.xml
        /// </summary>
        public ArrayList GetLoadPanelDelegates()
        {
            ArrayList delegates = new ArrayList();
            // The load dialog has a single action, so the list holds one handler.
            delegates.Add(new MultiChangedEventHandler(this.DoReturnFromLoadPanel));
            return delegates;
        }

        /// <summary>
        /// Populates the GUI LoadPanel Grid with all the Panel names
        /// </summary>
        public void DisplayPanels()
        {
            // Each row's code is the panel ID, which DoReturnFromLoadPanel reads back to draw the
            // chosen panel.
            this._LoadPanelDialog.GridDeleteAllRows();

            lock (this._globalDataset.Panels)
            {
                foreach (DataRow row in _globalDataset.Panels.Select("InstrumentsBar='" + _isInstrumentsBar.ToString() + "'"))
                {
                    InstrumentFormPanel.PanelsRow panel = (InstrumentFormPanel.PanelsRow)row;
                    _LoadPanelDialog.GridAddRow(panel.PanelID, new string[] { panel.PanelName });
                }

                _LoadPanelDialog.GridScrollToTop();
            }
        }

        #endregion

        #region Load Panel call-back functions

        private void DoReturnFromLoadPanel(object sender, MultiChangedEventArgs e)
        {
           // The selection is read before it is cleared and the dialog closed. Only the first
           // selected code is drawn, and with no selection the current panel stays shown.
           string[] linkCodes = _LoadPanelDialog.GridSelectedRowCodes();
            _LoadPanelDialog.GridSetRowSelectedAll(false, false);
            this.CloseDialog();

            if (linkCodes != null && linkCodes.Length > 0)
            {
                this.DrawDashboard(linkCodes[0]);
            }
        }

        #endregion

        #region Select instrument channel
        /// <summary>
        /// Construct a list of delegates - match order to defined actions in resourceConfigInstruments.xml
        /// </summary>
        public ArrayList GetSelectChannelDelegates()
        {
            // Position matters: select first, then cancel, then the active-channel toggle.
            ArrayList delegates = new ArrayList();
            delegates.Add(new MultiChangedEventHandler(this.DoSelectDataChannel));
            delegates.Add(new MultiChangedEventHandler(this.DoCancelChooseChannel));
            delegates.Add(new MultiChangedEventHandler(this.DoActiveChannels));

            return delegates;
        }
        #endregion

        #region Select instrument channel call-back functions
        /// <summary>
        /// Populates the GUI SelectInstrument with the list of Instruments
        /// </summary>
        public void DisplayChannels()
        {
            // Sorted channels are grouped into tree branches by translated group name.
            // channelGroups mirrors the branch order, so a group's list index is its branch index;
            // groups A, B, A give branches 0 and 1, and the third channel joins branch 0.
            ArrayList channelGroups = new ArrayList();
            string branchName = string.Empty;
            int branchIndex = 0;

            // clear map of previously displayed items
            _SelectDataChannelDialog.TreeClearAll();

            ClientChannelHandler cch = ClientChannelHandler.Instance;

            // Firstly, sort channels.
            if (cch.ClientChannels != null)
            {
                List<ClientChannel> channels = new List<ClientChannel>();

                // Every entry is cast to ClientChannel so the list can be sorted with its
                // InstanceSorter, so each channel must be of that class.
                foreach (IClientChannel channel in cch.ClientChannels)
                {
                    channels.Add((ClientChannel)channel);
                }

                channels.Sort(ClientChannel.InstanceSorter);

                // Secondly iterate sorted collection and add to tree.
                for (int i = 0; i < channels.Count; i++)
                {
                    IClientChannel clientChannel = channels[i];

                    // Only include active channels in the list, or inactive ones if the user has requested a complete list
                    if (clientChannel.IsAvailable || !_ShowActiveChannels)
                    {
                        ChannelAttributes.ChannelAttributeRow channelAttributes = _ChannelAttributes.ChannelAttribute.FindByChannelID(clientChannel.ChannelID);

                        // Channels without an attribute row or an abbreviation are left out of the
                        // tree, even when available.
                        if (channelAttributes != null && channelAttributes["Abbreviation"] != System.DBNull.Value)
                        {
                            string channelAbbreviation = channelAttributes.Abbreviation;
                            string channelText = LT.Get(clientChannel.ChannelName);

                            if (channelAbbreviation != null)
                            {
                                branchName = LT.Get(clientChannel.UserChannelGroup);

                                if (channelGroups.Contains(branchName))
                                {
                                    branchIndex = (channelGroups.LastIndexOf(branchName));
                                }
                                else
                                {
                                    channelGroups.Add(branchName);
                                    branchIndex = (channelGroups.Count - 1);
                                    _SelectDataChannelDialog.TreeAddBranch(branchName);
                                }

                                // add channel on
                                channelAbbreviation = LT.GetOptional(channelAbbreviation);
                                // The leaf code is the channel ID. The label is the translated
                                // name plus the optional translated abbreviation in brackets, such
                                // as "Speed (SPD)", or the name alone when the abbreviation
                                // translates to empty.
                                _SelectDataChannelDialog.TreeAddLeafToBranch(branchIndex, clientChannel.ChannelID,
                                                               channelText + (channelAbbreviation == string.Empty ? "" : " (" + channelAbbreviation + ")"));
                            }
                        }
                    }
                }
            }

            // populate GUI
            _SelectDataChannelDialog.TreeGenerateStructure();

            // Select stays inactive until DisplayChannelTreeRowSelected sees a chosen leaf.
            _SelectDataChannelDialog.DialogMenu.GetButton(MAIN_PANEL, BTN_SELECT).State = ButtonState.Inactive;

            _SelectDataChannelDialog.TreeScrollToTop();
        }

        public void DisplayChannelTreeRowSelected(object sender, NodeClickedEventArgs e)
        {
            if (_SelectDataChannelDialog.TreeGetSelectedLeafCodes().Length > 0)
            {
                _SelectDataChannelDialog.DialogMenu.GetButton(MAIN_PANEL, BTN_SELECT).State = ButtonState.Normal;
            }
            else
            {
                _SelectDataChannelDialog.DialogMenu.GetButton(MAIN_PANEL, BTN_SELECT).State = ButtonState.Inactive;
            }
        }

        public void DoSelectDataChannel(object sender, MultiChangedEventArgs e)
        {
            bool deleteOriginalGauge = false;
            // Takes the first selected leaf; Select is enabled only once at least one leaf is
            // selected.
            _ChannelID = _SelectDataChannelDialog.TreeGetSelectedLeafCodes()[0];
            CloseDialog();

            // Every newly chosen channel starts as a numeric gauge; its type can be changed
            // afterwards from the configurator menu.
            GaugeNumeric newGauge = GetInstrument(SystemGaugeTypes.Digital, _ChannelID) as GaugeNumeric;

            if (newGauge != null)
            {
                // A replaced gauge's name is queued for deletion here, so DeleteGauge below is
                // called without queuing it a second time. A replaced placeholder only loses its
                // handlers.
                if (_currentCutoutControl as GaugeNavsuite != null)
                {
                    this._deletedControls.Add(_currentCutoutControl.Name);
                    deleteOriginalGauge = true;
                }

                // Set default properties according to original gauge
                newGauge.Size = _currentCutoutControl.Size;
                newGauge.Location = _currentCutoutControl.Location;
                newGauge.Tag = _currentCutoutControl.Tag;

                if (deleteOriginalGauge)
                {
                    this.DeleteGauge(_currentCutoutControl as GaugeNavsuite, false);
                }
                else
                {
                    this.DeleteGaugePlaceholder(_currentCutoutControl as TransparentControl);
                }

                // Add the new gauge over the old gauge
                _pnlInstruments.Controls.Remove(_currentCutoutControl);
                _pnlInstruments.Controls.Add(newGauge);
                _currentCutoutControl = newGauge;
                _currentCutoutGaugeControl = newGauge;
                newGauge.BringToFront();
                newGauge.Select();

                PanelChanged(true);
                this.SetFocusableControls();
            }
        }

        private void DoCancelChooseChannel(object sender, MultiChangedEventArgs e)
        {
            this.CloseDialog();
        }

        private void DoActiveChannels(object sender, MultiChangedEventArgs e)
        {
            // The toggle's domain data "On" means only available channels are listed, and the tree
            // is refilled at once.
            this.ShowActiveChannels = (e.EventTemplate.DomainData == "On");
            this.DisplayChannels();
        }
        #endregion

        #region Panel delegates and handlers
        /// <summary>
        /// Construct a list delegates - match order to defined actions in resourceConfigInstruments.xml
        /// </summary>
        public ArrayList GetNamePanelDelegates()
        {
            ArrayList delegates = new ArrayList();
            delegates.Add(new MultiChangedEventHandler(this.DoNamePanel));
            delegates.Add(new MultiChangedEventHandler(this.DoCancelNameDialog));
            return delegates;
        }

        private void DoNamePanel(object sender, MultiChangedEventArgs e)
        {
            // Empty text keeps the old name; accepted text is cleared from the dialog so it starts
            // empty next time.
            if (_NamePanelDialog.TextBoxValue != string.Empty)
            {
                _panelName = _NamePanelDialog.TextBoxValue;
                _NamePanelDialog.TextBoxValue = string.Empty;
            }

            this.CloseDialog();
        }

        private void DoCancelNameDialog(object sender, MultiChangedEventArgs e)
        {
            _NamePanelDialog.TextBoxValue = string.Empty;
            this.CloseDialog();
        }

        public void NamePanelDialogContentChanged(object sender, NavTextboxContentChangedArgs e)
        {
            // OK is usable only while the text is not empty.
            if (e.NewContent == null || e.NewContent == string.Empty)
            {
                _NamePanelDialog.DialogMenu.GetButton(MAIN_PANEL, BTN_OK).State = ButtonState.Inactive;
            }
            else
            {
                _NamePanelDialog.DialogMenu.GetButton(MAIN_PANEL, BTN_OK).State = ButtonState.Normal;
            }
        }
        #endregion
        /// <summary>
        /// Designer-style setup that runs first in the constructor. The grey pane background is
        /// covered by the black instrument area added afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlPane.BackColor = Color.LightGray;
            this.AllowDrop = true;
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.Name = "InstrumentPaneForm";
            this._HelpProvider.SetShowHelp(this, false);
            this.Text = "InstrumentPaneForm";
        }

		protected override MenuIndicatorMode UseMenuIndicator()
		{
			return MenuIndicatorMode.PaneButtonAbove;
		}

        public override void AppUIModeChanged(UIMode newMode)
        {
            // In normal mode, focus returns to the menu panel's last focused control or its first
            // button. In any other mode it goes to the selected cutout, or else the last gauge.
            // Nothing changes when neither exists.
            IFocusable newFocus = null;

            if (newMode == UIMode.Normal)
            {
                newFocus = _ApplicationMenu.CurrentPanel.LastFocus ?? _ApplicationMenu.CurrentPanel.GetFirstButton();
            }
            else
            {
                newFocus = (_currentCutoutControl as IFocusable) ?? _currentCutoutGaugeControl as IFocusable;
            }
            
            if (newFocus != null)
            {
                _PaneFocusManager.SetFocus(newFocus);
            }
        }
    }
}
