// Stand-in for the Navsuite shell (Torrimex.Navsuite.Applications.Common): the application and pane base
// classes that the host drives, the pane's dialogs and messages, key handling and the theme.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.UI;

namespace Torrimex.Navsuite.Applications.Common
{
    public enum AppUnavailableReason
    {
        None,
        NotOnline
    }

    public enum MenuIndicatorMode
    {
        None,
        PaneButtonAbove
    }

    /// <summary>
    /// Where the user works: the menu (Normal) or the pane's content.
    /// </summary>
    public enum UIMode
    {
        Normal,
        PaneContent
    }

    public enum ThemeSize
    {
        mainApplicationSize
    }

    public enum ThemeLocation
    {
        mainApplicationLocation
    }

    public class ChangePaneContentsEventArgs : EventArgs
    {
        public string ApplicationSubType;

        public ChangePaneContentsEventArgs(string prApplicationSubType)
        {
            ApplicationSubType = prApplicationSubType;
        }
    }

    /// <summary>
    /// A theme read from Resources/Theme.xml: named colours, images from Resources/Images,
    /// named sizes and locations, and the scales from design to screen units across and down.
    /// </summary>
    public class Theme
    {
        private static Theme _default;

        private string _folder;
        private double _scaleX = 1.0;
        private double _scaleY = 1.0;
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, Size> _sizes = new Dictionary<string, Size>();
        private Dictionary<string, Point> _locations = new Dictionary<string, Point>();
        private Dictionary<string, Image> _images = new Dictionary<string, Image>();

        public Theme(string prFile)
        {
            _folder = Path.GetDirectoryName(prFile);
            XmlDocument document = new XmlDocument();
            document.Load(prFile);
            _scaleX = double.Parse(document.DocumentElement.GetAttribute("ScaleX"), System.Globalization.CultureInfo.InvariantCulture);
            _scaleY = double.Parse(document.DocumentElement.GetAttribute("ScaleY"), System.Globalization.CultureInfo.InvariantCulture);

            foreach (XmlElement element in document.DocumentElement.ChildNodes)
            {
                string name = element.GetAttribute("Name");

                if (element.Name == "Color")
                {
                    _colors[name] = ColorTranslator.FromHtml(element.GetAttribute("Value"));
                }
                else if (element.Name == "Size")
                {
                    _sizes[name] = new Size(int.Parse(element.GetAttribute("Width")), int.Parse(element.GetAttribute("Height")));
                }
                else if (element.Name == "Location")
                {
                    _locations[name] = new Point(int.Parse(element.GetAttribute("X")), int.Parse(element.GetAttribute("Y")));
                }
            }
        }

        /// <summary>
        /// The theme shipped beside the application: Resources/Theme.xml.
        /// </summary>
        public static Theme Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new Theme(Path.Combine(DataDirectoryHelper.ResourcesPath, "Theme.xml"));
                }

                return _default;
            }
        }

        public Color GetColor(string prName)
        {
            return _colors[prName];
        }

        public Image GetImage(string prName)
        {
            Image image;

            if (!_images.TryGetValue(prName, out image))
            {
                image = Image.FromFile(Path.Combine(Path.Combine(_folder, "Images"), prName + ".png"));
                _images[prName] = image;
            }

            return image;
        }

        public Size GetSize(ThemeSize prSize)
        {
            return _sizes[prSize.ToString()];
        }

        public Point GetLocation(ThemeLocation prLocation)
        {
            return _locations[prLocation.ToString()];
        }

        public Size ScaleSize(Size prSize)
        {
            return new Size((int)Math.Round(prSize.Width * _scaleX), (int)Math.Round(prSize.Height * _scaleY));
        }

        public Point ScalePoint(Point prPoint)
        {
            return new Point((int)Math.Round(prPoint.X * _scaleX), (int)Math.Round(prPoint.Y * _scaleY));
        }

        /// <summary>
        /// Converts a horizontal screen dimension back to the design (default) dimension.
        /// </summary>
        public int SetXDimensionForDefault(int prValue)
        {
            return (int)Math.Round(prValue / _scaleX);
        }

        /// <summary>
        /// Converts a vertical screen dimension back to the design (default) dimension.
        /// </summary>
        public int SetYDimensionForDefault(int prValue)
        {
            return (int)Math.Round(prValue / _scaleY);
        }
    }

    /// <summary>
    /// The controller of one pane: builds its application menu and its dialogs.
    /// </summary>
    public abstract class ControllerBase
    {
        protected PaneBaseControl _pane;

        public abstract void SetUpApplicationMenu(MenuController menuController);

        public abstract void SetUpDialogs(MenuController menuController);
    }

    /// <summary>
    /// An application of the suite: the host asks it for panes.
    /// </summary>
    public abstract class ApplicationBase
    {
        public abstract AppUnavailableReason GetAppUnavailableReason(ChangePaneContentsEventArgs paneArgs);

        protected abstract PaneBaseControl DeliverPaneChild(ChangePaneContentsEventArgs paneArgs);

        public abstract void Initialise();

        /// <summary>
        /// The host's entry: the pane for these arguments with its menu and dialogs set up,
        /// or null with the reason when the application is unavailable.
        /// </summary>
        public PaneBaseControl ChangePaneContents(ChangePaneContentsEventArgs prArgs, out AppUnavailableReason prReason)
        {
            prReason = GetAppUnavailableReason(prArgs);

            if (prReason != AppUnavailableReason.None)
            {
                return null;
            }

            PaneBaseControl pane = DeliverPaneChild(prArgs);
            MenuController menuController = new MenuController();
            pane.Controller.SetUpApplicationMenu(menuController);
            pane.Controller.SetUpDialogs(menuController);
            return pane;
        }
    }

    /// <summary>
    /// A pane of the shell: its content panel, application menu, dialogs, messages and keys.
    /// </summary>
    public abstract class PaneBaseControl : UserControl
    {
        protected Panel pnlPane = new Panel();
        protected HelpProvider _HelpProvider = new HelpProvider();
        protected SoftKeyMenu _ApplicationMenu;
        protected PaneFocusManager _PaneFocusManager = new PaneFocusManager();
        protected Theme _currentTheme = Theme.Default;

        private ControllerBase _controller;
        private bool _available = true;
        private bool _paneIsMaximized;
        private bool _loaded;
        private IFocusable _paneLastFocus;
        private UIMode _uiMode = UIMode.Normal;
        private Dictionary<string, NavDialog> _dialogs = new Dictionary<string, NavDialog>();
        private List<NavDialog> _openDialogs = new List<NavDialog>();
        private Panel _message;
        private Control _focusBeforeMessage;
        private Panel _menuArea = new Panel();

        protected PaneBaseControl()
        {
            // The window keeps the active control: its menu lies outside the pane, so a control selected in the
            // pane while the menu has the focus would otherwise enter the pane again from each Enter handler.
            SetStyle(ControlStyles.ContainerControl, false);
            pnlPane.Dock = DockStyle.Fill;
            Controls.Add(pnlPane);
        }

        #region Properties

        public ControllerBase Controller
        {
            get { return _controller; }
            set { _controller = value; }
        }

        public SoftKeyMenu ApplicationMenu
        {
            get { return _ApplicationMenu; }
            set
            {
                if (_ApplicationMenu != null)
                {
                    _menuArea.Controls.Remove(_ApplicationMenu);
                }

                _ApplicationMenu = value;
                _ApplicationMenu.FocusManager = _PaneFocusManager;
                _ApplicationMenu.Dock = DockStyle.Fill;
                _menuArea.Height = _ApplicationMenu.Height;
                _menuArea.Dock = UseMenuIndicator() == MenuIndicatorMode.PaneButtonAbove ? DockStyle.Top : DockStyle.Bottom;
                _menuArea.Controls.Add(_ApplicationMenu);
            }
        }

        /// <summary>
        /// The pane's soft-key menu as the shell shows it beside the pane, outside the pane's bounds, docked on
        /// the side the pane asks for: the application menu, covered by the open dialog's menu while there is one.
        /// </summary>
        public Panel MenuArea
        {
            get { return _menuArea; }
        }

        public Theme CurrentTheme
        {
            get { return _currentTheme; }
        }

        /// <summary>
        /// Whether the application is available in this pane.
        /// </summary>
        public bool Available
        {
            get { return _available; }
            set { _available = value; }
        }

        /// <summary>
        /// Shows the pane's border (in the theme's PaneBorder colour), the sign of the pane the user works in.
        /// </summary>
        public bool BorderVisible
        {
            get { return pnlPane.Padding.All > 0; }
            set { pnlPane.Padding = new Padding(value ? 2 : 0); }
        }

        /// <summary>
        /// Set by the host while the pane is maximized.
        /// </summary>
        public bool PaneIsMaximized
        {
            get { return _paneIsMaximized; }
            set { _paneIsMaximized = value; }
        }

        public IFocusable PaneLastFocus
        {
            get { return _paneLastFocus; }
            set { _paneLastFocus = value; }
        }

        public bool HasOpenDialogs
        {
            get { return _openDialogs.Count > 0; }
        }

        #endregion

        #region Overridables

        protected virtual UIMode PaneMode
        {
            get { return UIMode.Normal; }
        }

        protected virtual MenuIndicatorMode UseMenuIndicator()
        {
            return MenuIndicatorMode.None;
        }

        public virtual void ActivatePane()
        {
            BorderVisible = true;
            SetFocusableControls();
        }

        public virtual void DeactivatePane()
        {
            BorderVisible = false;
        }

        public virtual void Cleanup()
        {
        }

        public virtual void PaneHasResized()
        {
        }

        public virtual void AppUIModeChanged(UIMode newMode)
        {
        }

        /// <summary>
        /// The focusables: the open dialog's menu, else the application menu.
        /// </summary>
        protected virtual void SetFocusableControls()
        {
            SoftKeyMenu menu = HasOpenDialogs ? _openDialogs[_openDialogs.Count - 1].DialogMenu : _ApplicationMenu;
            _PaneFocusManager.SetFocusableControls(true, menu);

            if (menu != null)
            {
                menu.FocusManager = _PaneFocusManager;
                menu.InitFocus();
            }
        }

        protected virtual void RefreshTheme()
        {
            pnlPane.BackColor = _currentTheme.GetColor("PaneBorder");
        }

        #endregion

        /// <summary>
        /// Applies a theme to the pane, as the host does when the user changes it.
        /// </summary>
        public void ApplyTheme(Theme prTheme)
        {
            _currentTheme = prTheme;
            RefreshTheme();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _loaded = true;
            ApplyTheme(_currentTheme);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (_loaded)
            {
                PaneHasResized();
            }
        }

        #region Dialogs

        public void RegisterDialog(NavDialog prDialog)
        {
            _dialogs[prDialog.Key] = prDialog;
            prDialog.Pane = this;
        }

        public void OpenDialog(string prKey)
        {
            NavDialog dialog = _dialogs[prKey];

            if (dialog.FillsPane)
            {
                dialog.Bounds = ClientRectangle;
                dialog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }

            _openDialogs.Remove(dialog);
            _openDialogs.Add(dialog);
            dialog.ReturnFocus = FocusedControl();
            Controls.Add(dialog);
            _menuArea.Controls.Add(dialog.DialogMenu);
            dialog.DialogMenu.BringToFront();
            dialog.Visible = true;
            dialog.BringToFront();
            dialog.SelectNextControl(dialog, true, true, true, true);
            SetFocusableControls();
        }

        /// <summary>
        /// Closes the dialog on top.
        /// </summary>
        public void CloseDialog()
        {
            if (HasOpenDialogs)
            {
                CloseDialog(_openDialogs[_openDialogs.Count - 1]);
            }
        }

        internal void CloseDialog(NavDialog prDialog)
        {
            if (_openDialogs.Remove(prDialog))
            {
                ReturnFocus(prDialog.ReturnFocus);
                Controls.Remove(prDialog);
                _menuArea.Controls.Remove(prDialog.DialogMenu);
                SetFocusableControls();
            }
        }

        /// <summary>
        /// The control that has the keyboard focus in this pane's window.
        /// </summary>
        private Control FocusedControl()
        {
            Control focused = FindForm();

            while (focused is ContainerControl && ((ContainerControl)focused).ActiveControl != null)
            {
                focused = ((ContainerControl)focused).ActiveControl;
            }

            return focused;
        }

        /// <summary>
        /// Gives the keyboard focus back to the control that had it before a dialog or message,
        /// so that closing it does not move the focus into the pane's content.
        /// </summary>
        private void ReturnFocus(Control prControl)
        {
            if (prControl != null && !prControl.IsDisposed && (Contains(prControl) || _menuArea.Contains(prControl)) && prControl.CanFocus)
            {
                FindForm().ActiveControl = prControl;
                prControl.Focus();
            }
        }

        #endregion

        #region Messages

        /// <summary>
        /// Asks the user; the callback hears whether OK (confirmed) or Cancel was chosen.
        /// </summary>
        public void ShowMessageOkCancel(string prText, string prTitle, NavMessageResponseDelegate prCallback)
        {
            ShowMessage(prText, prTitle, prCallback, "OK", "Cancel");
        }

        /// <summary>
        /// Tells the user something, closed with Return.
        /// </summary>
        public void ShowMessageReturn(string prText, string prTitle)
        {
            ShowMessage(prText, prTitle, null, "Return");
        }

        private void ShowMessage(string prText, string prTitle, NavMessageResponseDelegate prCallback, params string[] prButtons)
        {
            CloseMessage();
            _focusBeforeMessage = FocusedControl();
            _message = new Panel();
            _message.Name = "Message";
            _message.BorderStyle = BorderStyle.FixedSingle;
            _message.BackColor = Color.LightYellow;
            _message.Size = new Size(Math.Min(360, Width - 8), Math.Min(140, Height - 8));
            _message.Location = new Point((Width - _message.Width) / 2, (Height - _message.Height) / 2);

            Label text = new Label();
            text.Name = "MessageText";
            text.Text = prTitle + "\n\n" + prText;
            text.Dock = DockStyle.Fill;
            _message.Controls.Add(text);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 36;
            _message.Controls.Add(buttons);

            for (int index = 0; index < prButtons.Length; index++)
            {
                Button button = new Button();
                button.Name = "btnMessage" + prButtons[index];
                button.Text = prButtons[index];
                bool confirmed = (index == 0);
                button.Click += delegate { AnswerMessage(prCallback, confirmed); };
                buttons.Controls.Add(button);
            }

            Controls.Add(_message);
            _message.BringToFront();
            buttons.Controls[0].Select();
        }

        private void AnswerMessage(NavMessageResponseDelegate prCallback, bool prConfirmed)
        {
            CloseMessage();

            if (prCallback != null)
            {
                prCallback(this, new NavMessageResponseEventArgs(prConfirmed));
            }
        }

        private void CloseMessage()
        {
            if (_message != null)
            {
                ReturnFocus(_focusBeforeMessage);
                Controls.Remove(_message);
                _message.Dispose();
                _message = null;
            }
        }

        #endregion

        #region Keys

        /// <summary>
        /// The shell's keys: arrows move the focus, Enter is the tick key, Escape the cross key
        /// (or closes the open dialog), Tab moves between the menu and the pane's content.
        /// An open dialog or message keeps the other keys for its own controls (returns false).
        /// </summary>
        public bool HandleShellKey(Keys prKey)
        {
            if (_message != null)
            {
                return false;
            }

            if (HasOpenDialogs)
            {
                NavDialog dialog = _openDialogs[_openDialogs.Count - 1];

                if (prKey == Keys.Escape && !dialog.HandleCrossKey())
                {
                    CloseDialog(dialog);
                }

                return prKey == Keys.Escape;
            }

            switch (prKey)
            {
                case Keys.Up:
                    return _PaneFocusManager.Move(FocusRequest.Up);
                case Keys.Down:
                    return _PaneFocusManager.Move(FocusRequest.Down);
                case Keys.Left:
                    return _PaneFocusManager.Move(FocusRequest.Left);
                case Keys.Right:
                    return _PaneFocusManager.Move(FocusRequest.Right);
                case Keys.Enter:
                    return _PaneFocusManager.HandleTickKey();
                case Keys.Escape:
                    return _PaneFocusManager.HandleCrossKey();
                case Keys.Tab:
                    _uiMode = (_uiMode == UIMode.Normal) ? UIMode.PaneContent : UIMode.Normal;
                    AppUIModeChanged(_uiMode);
                    return true;
            }

            return false;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return HandleShellKey(keyData) || base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion
    }
}
