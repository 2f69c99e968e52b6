/*
 * Queues each test body onto one background STA thread that drains a blocking collection, while
 * the calling test thread waits for it and then rethrows any failure with its original stack.
 * Before each body the panel and settings data sets are cleared, and afterwards every open form is
 * disposed, so tests do not see one another's windows. AddPanel writes panels and gauges straight
 * through cache accessors, which the tests call before Host() opens the window. The other
 * extension methods walk a pane's control tree, press menu buttons, pass keys and text, and call
 * Application.DoEvents after each action so queued UI messages are handled before a test asserts.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using InstrumentHost;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Applications.Instrument;
using Torrimex.Navsuite.ClientChannelHandling;
using Torrimex.Navsuite.ClientChannels;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.Data.LocalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.UI;
using Torrimex.PanelInstruments;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Instrument.Tests
{
    /// <summary>
    /// Runs every test on one UI thread, with an empty data cache, all channels unavailable and the
    /// node online, and drives the panes of InstrumentHost windows as a user does.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Test bodies waiting for the UI thread; the collection is never completed, so the
        /// consuming loop lasts for the whole process.
        /// </summary>
        private static readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        static Ui()
        {
            // Points NAVSUITE_DATA at a path under the temp folder made unique per process by a
            // GUID, set before the thread starts running any test.
            Environment.SetEnvironmentVariable("NAVSUITE_DATA", Path.Combine(Path.GetTempPath(), "instrument-tests-" + Guid.NewGuid()));
            Thread thread = new Thread(() => { foreach (Action action in _work.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            // Windows Forms controls need a single-threaded apartment, and the state must be set
            // before Start or the call throws.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Blocks the calling thread until the queued body has run on the UI thread, so xUnit sees
        /// the result as if the test ran inline.
        /// </summary>
        public static void Run(Action prTest)
        {
            // Written only on the UI thread and read only after done.Wait returns, which orders
            // the write before the read.
            ExceptionDispatchInfo failure = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            _work.Add(() =>
            {
                try
                {
                    Panels.Clear();
                    Settings.Clear();
                    NodeStatusRegister.Instance.Online = true;
                    foreach (ClientChannel channel in ClientChannelHandler.Instance.ClientChannels) channel.SetUnavailable();
                    prTest();
                }
                catch (Exception ex) { failure = ExceptionDispatchInfo.Capture(ex); }
                finally
                {
                    // The open forms are copied to a list first because disposing a form changes
                    // Application.OpenForms while it is being enumerated.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
                    // Set in finally so the waiting thread is released even when the body throws.
                    done.Set();
                }
            });
            done.Wait();
            // Rethrowing through ExceptionDispatchInfo keeps the stack trace from the UI thread.
            failure?.Throw();
        }

        public static InstrumentFormPanel Panels => (InstrumentFormPanel)DataCache.Instance.GetDataSet(typeof(InstrumentFormPanel), true);

        public static InstrumentSettings Settings => (InstrumentSettings)DataCache.Instance.GetDataSet(typeof(InstrumentSettings), true);

        /// <summary>
        /// Pumps messages after Show so the messages queued by showing the form are handled before
        /// the test touches its panes.
        /// </summary>
        public static HostForm Host()
        {
            HostForm host = new HostForm();
            host.Show();
            Application.DoEvents();
            return host;
        }

        public static InstrumentPaneForm Main(this HostForm prHost) => (InstrumentPaneForm)prHost.MainPane;

        public static InstrumentPaneForm Bar(this HostForm prHost) => (InstrumentPaneForm)prHost.BarPane;

        /// <summary>A panel made through the cache accessors, with gauges given as (cutout, type, channel).</summary>
        public static string AddPanel(string prName, int prDashboard, bool prBar, params (int cutout, Type type, string channel)[] prGauges)
        {
            // The dashboard number is passed as a string, and the accessor's result is the new
            // panel's ID.
            string panelID = (string)DataCache.Instance.AccessDataCache(new Torrimex.Navsuite.Applications.Instrument.DataCacheAccessors.AddPanelCacheAccessor(prName, prDashboard.ToString(), prBar));
            foreach (var gauge in prGauges)
            {
                // Each gauge gets a fresh GUID as its ID; the channel goes into two argument
                // positions, and the remaining arguments are the same fixed strings for every
                // gauge.
                DataCache.Instance.AccessDataCache(new Torrimex.Navsuite.Applications.Instrument.DataCacheAccessors.AddInstrumentToPanelCacheAccessor(
                    panelID, Guid.NewGuid().ToString(), gauge.cutout.ToString(), gauge.type.FullName, "DundasWinGauge.dll", gauge.channel, "", gauge.channel, "0", "0", "10", "10"));
            }
            return panelID;
        }

        public static void Feed(this HostForm prHost, string prLine)
        {
            prHost.ApplyFeedLine(prLine);
            Application.DoEvents();
        }

        public static void Press(this PaneBaseControl prPane, string prButton)
        {
            // Looks the button up only on the menu panel now shown, so a button from another menu
            // panel is not found; a disabled button fails the test with its name instead of being
            // clicked.
            MultiButton button = prPane.ApplicationMenu.GetButton(prPane.ApplicationMenu.CurrentPanelName, prButton);
            Assert.True(button.Enabled, prButton + " is inactive");
            button.PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Cutouts are matched by their Tag as an int; Single throws when no child or several
        /// children carry the ID.
        /// </summary>
        public static Control Cutout(this InstrumentPaneForm prPane, int prID) =>
            prPane._pnlInstruments.Controls.Cast<Control>().Single(c => (int)c.Tag == prID);

        /// <summary>
        /// Throws InvalidCastException when the cutout holds a gauge of another type.
        /// </summary>
        public static T Gauge<T>(this InstrumentPaneForm prPane, int prCutout) where T : GaugeNavsuite => (T)prPane.Cutout(prCutout);

        /// <summary>Selects a cutout: the tick key on it.</summary>
        public static void Pick(this InstrumentPaneForm prPane, int prCutout)
        {
            ((IFocusable)prPane.Cutout(prCutout)).HandleTickKey();
            Application.DoEvents();
        }

        /// <summary>A key as the window hands it to the pane.</summary>
        public static void Key(this PaneBaseControl prPane, Keys prKey)
        {
            prPane.HandleShellKey(prKey);
            Application.DoEvents();
        }

        /// <summary>Types into the open text edit dialog and presses its OK.</summary>
        public static void Type(this PaneBaseControl prPane, string prText)
        {
            // Takes the last edit dialog in the pane's control collection when more than one is
            // present.
            NavTextboxEditDialog edit = prPane.Controls.OfType<NavTextboxEditDialog>().Last();
            edit.TextBox.Text = prText;
            edit.DialogMenu.GetButton("btnOK").PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Lets tests check that a refused entry left the edit dialog open or that an accepted one
        /// closed it.
        /// </summary>
        public static bool EditOpen(this PaneBaseControl prPane) => prPane.Controls.OfType<NavTextboxEditDialog>().Any();

        /// <summary>The text of the message shown, or null.</summary>
        public static string Message(this PaneBaseControl prPane) => prPane.Controls.Find("MessageText", true).FirstOrDefault()?.Text;

        /// <summary>
        /// The button is found anywhere under the pane by "btnMessage" plus the given name, for
        /// example "btnMessageOK".
        /// </summary>
        public static void Answer(this PaneBaseControl prPane, string prButton)
        {
            ((Button)prPane.Controls.Find("btnMessage" + prButton, true).Single()).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Chooses a channel in the Data Channel dialog and presses Select.</summary>
        public static void ChooseChannel(this InstrumentPaneForm prPane, string prChannelID)
        {
            prPane.Press("btnConfigGaugeSelectDataChannel");
            TreeView tree = Find<TreeView>(prPane._SelectDataChannelDialog);
            // Only second-level tree nodes are searched, matching their Tag against the channel
            // ID; Single throws when the channel is absent or listed twice.
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(b => b.Nodes.Cast<TreeNode>()).Single(n => (string)n.Tag == prChannelID);
            prPane._SelectDataChannelDialog.DialogMenu.GetButton("btnSelect").PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Flattens the same two levels as ChooseChannel, so top-level nodes never appear in the
        /// result.
        /// </summary>
        public static string[] ChannelTree(this InstrumentPaneForm prPane) =>
            Find<TreeView>(prPane._SelectDataChannelDialog).Nodes.Cast<TreeNode>().SelectMany(b => b.Nodes.Cast<TreeNode>()).Select(n => (string)n.Tag).ToArray();

        /// <summary>
        /// The Load Panel list box items are returned as their ToString texts.
        /// </summary>
        public static string[] PanelList(this InstrumentPaneForm prPane) =>
            Find<ListBox>(prPane._LoadPanelDialog).Items.Cast<object>().Select(i => i.ToString()).ToArray();

        /// <summary>
        /// Depth-first search that checks each child before descending into it and returns the
        /// first match, or null when nothing under the parent is of type T.
        /// </summary>
        public static T Find<T>(Control prParent) where T : Control
        {
            foreach (Control child in prParent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Reads the "Default" pointer of the "Default" circular gauge.
        /// </summary>
        public static double Pointer(this GaugeCircular prGauge) => prGauge.CircularGauges["Default"].Pointers["Default"].Value;
    }
}
