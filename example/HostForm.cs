/*
 * Hosts an instrument application in a Windows Forms window. The constructor initialises the
 * application, builds the main and bar panes each in its own panel slot, registers the form with
 * the event mediator, lays the slots out and activates the main pane. One field tracks the active
 * pane and another the maximized one; the min/max event toggles maximization and re-lays the
 * slots. On Load, Main starts a background thread that reads standard input line by line and hands
 * each line to the UI thread, where ApplyFeedLine sets a channel's value or makes it unavailable.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Applications.Instrument;
using Torrimex.Navsuite.ClientChannelHandling;
using Torrimex.Navsuite.ClientChannels;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace InstrumentHost
{
    /// <summary>
    /// The host's part of the suite's shell: one window with the main instrument pane above and the
    /// instrument bar below, each with its soft-key menu beside it, the pane the user works in activated,
    /// maximize/restore on request, and channel values fed from standard input.
    /// </summary>
    public class HostForm : Form
    {
        /// <summary>
        /// Height of the bar slot in pixels: with an 800x600 client area the main slot gets (0, 0,
        /// 800, 440) and the bar slot gets (0, 440, 800, 160).
        /// </summary>
        private const int BAR_HEIGHT = 160;

        private InstrumentApplication _application = new InstrumentApplication();
        private Control _mainPane;
        private Control _barPane;
        /// <summary>
        /// Null until a pane is first activated; a pane that failed to load is a Label and never
        /// becomes active.
        /// </summary>
        private PaneBaseControl _activePane;
        /// <summary>
        /// Null while neither pane is maximized.
        /// </summary>
        private PaneBaseControl _maximizedPane;

        public HostForm()
        {
            Text = "Instrument";
            ClientSize = new Size(800, 600);
            _application.Initialise();
            _mainPane = CreatePane(string.Empty);
            _barPane = CreatePane("Bar");
            // OnInstrumentAutoMinMax carries the handler attribute for the min/max event.
            EventMediatorFacade.Subscribe(this, true);
            LayoutPanes();

            // When the main pane failed, it is a Label, so no pane starts active.
            if (_mainPane is PaneBaseControl)
            {
                ActivatePane((PaneBaseControl)_mainPane);
            }
        }

        /// <summary>
        /// The main pane, or the label giving the reason it is unavailable.
        /// </summary>
        public Control MainPane
        {
            get { return _mainPane; }
        }

        /// <summary>
        /// The instrument bar pane, or the label giving the reason it is unavailable.
        /// </summary>
        public Control BarPane
        {
            get { return _barPane; }
        }

        private Control CreatePane(string prSubType)
        {
            AppUnavailableReason reason;
            // Returns null and sets the reason when the pane cannot be made; the empty subtype
            // asks for the main pane, "Bar" for the bar.
            PaneBaseControl pane = _application.ChangePaneContents(new ChangePaneContentsEventArgs(prSubType), out reason);
            Control control = pane;
            Panel slot = new Panel();

            if (pane == null)
            {
                Label unavailable = new Label();
                // For the main pane the empty subtype leaves two spaces, as in "Instrument
                // unavailable: ...".
                unavailable.Text = "Instrument " + prSubType + " unavailable: " + reason;
                unavailable.TextAlign = ContentAlignment.MiddleCenter;
                control = unavailable;
            }
            else
            {
                // Focus entering either the pane or its menu area makes that pane the active one.
                pane.Enter += delegate { ActivatePane(pane); };
                pane.MenuArea.Enter += delegate { ActivatePane(pane); };
                slot.Controls.Add(pane.MenuArea);
            }

            control.Dock = DockStyle.Fill;
            slot.Controls.Add(control);
            // Moving the filled control to the front makes it dock last, so Fill takes only the
            // space that docked siblings such as the menu area leave.
            control.BringToFront();
            Controls.Add(slot);
            // The slot panel is the control's Parent, which LayoutPanes sizes and hides.
            return control;
        }

        private void ActivatePane(PaneBaseControl prPane)
        {
            // Focus moving between a pane and its own menu area does not deactivate and reactivate
            // it.
            if (_activePane == prPane)
            {
                return;
            }

            if (_activePane != null)
            {
                _activePane.DeactivatePane();
            }

            _activePane = prPane;
            prPane.ActivatePane();
        }

        [EventHandlerAttribute(typeof(InstrumentAutoMinMaxEventArgs))]
        private void OnInstrumentAutoMinMax()
        {
            // A second event restores the maximized pane; with no active pane, only the layout is
            // redone.
            if (_maximizedPane != null)
            {
                _maximizedPane.PaneIsMaximized = false;
                _maximizedPane = null;
            }
            else if (_activePane != null)
            {
                _maximizedPane = _activePane;
                _maximizedPane.PaneIsMaximized = true;
            }

            LayoutPanes();
        }

        /// <summary>
        /// Keys the focused control leaves go to the pane the user works in.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The active pane gets the key first, and only a key it does not handle goes to the
            // default processing.
            return (_activePane != null && _activePane.HandleShellKey(keyData)) || base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Setting ClientSize in the constructor raises a resize before the panes exist; the
            // bar pane is created last, so checking it covers both.
            if (_barPane != null)
            {
                LayoutPanes();
            }
        }

        private void LayoutPanes()
        {
            Rectangle area = ClientRectangle;
            // Only the slot of the maximized pane stays visible, and it fills the whole client
            // area.
            _mainPane.Parent.Visible = (_maximizedPane == null || _maximizedPane == _mainPane);
            _barPane.Parent.Visible = (_maximizedPane == null || _maximizedPane == _barPane);

            if (_maximizedPane != null)
            {
                _maximizedPane.Parent.Bounds = area;
            }
            else
            {
                _mainPane.Parent.Bounds = new Rectangle(0, 0, area.Width, area.Height - BAR_HEIGHT);
                _barPane.Parent.Bounds = new Rectangle(0, area.Height - BAR_HEIGHT, area.Width, BAR_HEIGHT);
            }
        }

        /// <summary>
        /// Applies one line of the channel feed: "ChannelID value" sets the value,
        /// "ChannelID" alone makes the channel unavailable.
        /// </summary>
        public void ApplyFeedLine(string prLine)
        {
            // A carriage return left at the end of the line would otherwise end up in the channel
            // ID or value.
            string line = prLine.TrimEnd('\r');

            if (line.Length == 0)
            {
                return;
            }

            // The line is split at the first space, so "A 1 2" sets channel "A" to "1 2".
            int space = line.IndexOf(' ');
            string channelID = space < 0 ? line : line.Substring(0, space);
            ClientChannel channel = ClientChannelHandler.Instance.ClientChannels[channelID] as ClientChannel;

            if (channel == null)
            {
                Console.Error.WriteLine("Unknown channel: " + channelID);
            }
            else if (space < 0)
            {
                channel.SetUnavailable();
            }
            else
            {
                channel.SetValue(line.Substring(space + 1));
            }
        }

        private void ReadFeed(TextReader prInput)
        {
            string line;

            while ((line = prInput.ReadLine()) != null)
            {
                // The loop variable is shared by every delegate, so each queued call needs its own
                // copy of the line.
                string fed = line;
                // The line is queued for the UI thread without waiting, because channels are
                // updated only there.
                BeginInvoke(new MethodInvoker(delegate { ApplyFeedLine(fed); }));
            }
        }

        [STAThread]
        public static void Main()
        {
            HostForm host = new HostForm();
            // BeginInvoke needs the window handle, which exists once Load is raised.
            host.Load += delegate
            {
                Thread reader = new Thread(delegate () { host.ReadFeed(Console.In); });
                // The reader blocks in ReadLine, so it must not keep the process alive after the
                // window closes.
                reader.IsBackground = true;
                reader.Start();
            };
            Application.Run(host);
        }
    }
}
