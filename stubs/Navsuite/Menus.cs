// Stand-in for the Navsuite shell's soft-key menus (Torrimex.Navsuite.Common.UI, Torrimex.Navsuite.Common,
// Torrimex.Navsuite.Applications.Common.MenuController): named panels of multi-state buttons built from
// the application's resourceConfigInstruments.xml, each button wired to the delegate at its index.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.SharedLocalModules;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// Application menus, by the name of their entry in the menu configuration.
    /// </summary>
    public enum ApplicationMenu
    {
        InstrumentPanelPanel
    }

    /// <summary>
    /// Dialog menus, by the name of their entry in the menu configuration.
    /// </summary>
    public enum ApplicationDialogMenu
    {
        InstrumentPanelLoadPanel,
        InstrumentPanelSelectDataChannel,
        InstrumentPanelNamePanel
    }
}

namespace Torrimex.Navsuite.Common.UI
{
    public enum ButtonState
    {
        Normal,
        Inactive
    }

    /// <summary>
    /// What a button, or one of its children, stands for: its text and its domain data.
    /// </summary>
    public class ButtonTemplate
    {
        public string Text;
        public string DomainData;

        public ButtonTemplate(string prText, string prDomainData)
        {
            Text = prText;
            DomainData = prDomainData;
        }
    }

    public class MultiChangedEventArgs : EventArgs
    {
        private ButtonTemplate _eventTemplate;

        public MultiChangedEventArgs(ButtonTemplate prEventTemplate)
        {
            _eventTemplate = prEventTemplate;
        }

        public ButtonTemplate EventTemplate
        {
            get { return _eventTemplate; }
        }
    }

    public delegate void MultiChangedEventHandler(object sender, MultiChangedEventArgs e);

    /// <summary>
    /// A soft-key button: a caption with additional text, optionally a list of children that a
    /// click (or the tick key) steps through, calling the button's delegate with the child reached.
    /// </summary>
    public class MultiButton : Button, IFocusable
    {
        private string _caption;
        private string _additionalButtonText = string.Empty;
        private ButtonState _state = ButtonState.Normal;
        private int _currentSelectedChildIndex;
        private bool _showFocus;
        private List<ButtonTemplate> _children = new List<ButtonTemplate>();
        private MultiChangedEventHandler _handler;

        internal MultiButton(string prName, string prCaption, MultiChangedEventHandler prHandler)
        {
            Name = prName;
            _caption = prCaption;
            _handler = prHandler;
            Size = new Size(112, 40);
            BackColor = SystemColors.Control;
            UpdateText();
        }

        internal void AddChild(string prText, string prDomainData)
        {
            _children.Add(new ButtonTemplate(prText, prDomainData));
        }

        public ButtonState State
        {
            get { return _state; }
            set
            {
                _state = value;
                Enabled = (value == ButtonState.Normal);
            }
        }

        public string AdditionalButtonText
        {
            get { return _additionalButtonText; }
            set
            {
                _additionalButtonText = value ?? string.Empty;
                UpdateText();
            }
        }

        public int CurrentSelectedChildIndex
        {
            get { return _currentSelectedChildIndex; }
            set { _currentSelectedChildIndex = value; }
        }

        public ButtonTemplate GetChildAtIndex(int prIndex)
        {
            return _children[prIndex];
        }

        /// <summary>
        /// Selects the child whose domain data is the value given.
        /// </summary>
        public void SetValue(string prDomainData)
        {
            int index = _children.FindIndex(c => c.DomainData == prDomainData);

            if (index >= 0)
            {
                _currentSelectedChildIndex = index;
            }
        }

        /// <summary>
        /// Shows an On/Off button in the state given.
        /// </summary>
        public static void SetOnOff(MultiButton prButton, bool prIsOn)
        {
            prButton.SetValue(prIsOn ? "On" : "Off");
            prButton.AdditionalButtonText = prButton.GetChildAtIndex(prButton.CurrentSelectedChildIndex).Text;
        }

        private void UpdateText()
        {
            Text = _additionalButtonText.Length == 0 ? _caption : _caption + "\n" + _additionalButtonText;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            if (_state != ButtonState.Normal)
            {
                return;
            }

            ButtonTemplate template = new ButtonTemplate(_caption, Name);

            if (_children.Count > 0)
            {
                _currentSelectedChildIndex = (_currentSelectedChildIndex + 1) % _children.Count;
                template = _children[_currentSelectedChildIndex];
            }

            if (_handler != null)
            {
                _handler(this, new MultiChangedEventArgs(template));
            }
        }

        #region IFocusable Members

        Control IFocusable.Parent
        {
            get { return Parent; }
        }

        public Size FocusSize
        {
            get { return Size; }
        }

        public Point FocusCenter
        {
            get { return new Point(Left + Width / 2, Top + Height / 2); }
        }

        public bool CanGetFocus
        {
            get { return Visible && Enabled; }
        }

        public bool ShowFocus
        {
            get { return _showFocus; }
            set
            {
                _showFocus = value;
                BackColor = value ? Color.CornflowerBlue : SystemColors.Control;
            }
        }

        public bool HandleFocusRequest(FocusRequest req)
        {
            return false;
        }

        public void ReceiveFocusFrom(IFocusable previous)
        {
            SoftKeyPanel panel = Parent as SoftKeyPanel;

            if (panel != null)
            {
                panel.LastFocus = this;
            }
        }

        public bool HandleTickKey()
        {
            OnClick(EventArgs.Empty);
            return true;
        }

        public bool HandleCrossKey()
        {
            return false;
        }

        #endregion
    }

    /// <summary>
    /// One named row of buttons of a soft-key menu.
    /// </summary>
    public class SoftKeyPanel : FlowLayoutPanel
    {
        private IFocusable _lastFocus;

        internal SoftKeyPanel(string prName)
        {
            Name = prName;
            Dock = DockStyle.Fill;
            WrapContents = true;
        }

        /// <summary>
        /// The button of this panel that had the focus last.
        /// </summary>
        public IFocusable LastFocus
        {
            get { return _lastFocus; }
            set { _lastFocus = value; }
        }

        public MultiButton GetFirstButton()
        {
            foreach (Control control in Controls)
            {
                if (control is MultiButton && ((MultiButton)control).CanGetFocus)
                {
                    return (MultiButton)control;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// A soft-key menu: named panels of buttons, one shown at a time.
    /// </summary>
    public class SoftKeyMenu : UserControl
    {
        private Dictionary<string, SoftKeyPanel> _panels = new Dictionary<string, SoftKeyPanel>();
        private SoftKeyPanel _currentPanel;
        private bool _available = true;

        public event EventHandler CurrentPanelChanged;

        public SoftKeyMenu()
        {
            Height = 48;
            BackColor = Color.DimGray;
        }

        /// <summary>
        /// The focus manager of the pane that shows this menu.
        /// </summary>
        internal PaneFocusManager FocusManager { get; set; }

        internal SoftKeyPanel AddPanel(string prName)
        {
            SoftKeyPanel panel = new SoftKeyPanel(prName);
            _panels[prName] = panel;
            Controls.Add(panel);
            panel.Visible = (_currentPanel == null);

            if (_currentPanel == null)
            {
                _currentPanel = panel;
            }

            return panel;
        }

        /// <summary>
        /// Whether the application's menu is available to the user.
        /// </summary>
        public bool Available
        {
            get { return _available; }
            set
            {
                _available = value;
                Visible = value;
            }
        }

        public string CurrentPanelName
        {
            get { return _currentPanel == null ? null : _currentPanel.Name; }
        }

        public SoftKeyPanel CurrentPanel
        {
            get { return _currentPanel; }
        }

        /// <summary>
        /// Shows the named panel; the keyboard focus, when it was in the menu, moves to the new panel.
        /// </summary>
        public void SetCurrentPanel(string prPanelName)
        {
            bool hadFocus = ContainsFocus;
            _currentPanel = _panels[prPanelName];
            _currentPanel.Visible = true;

            foreach (SoftKeyPanel panel in _panels.Values)
            {
                panel.Visible = (panel == _currentPanel);
            }

            if (hadFocus && _currentPanel.GetFirstButton() != null)
            {
                _currentPanel.GetFirstButton().Select();
            }

            if (CurrentPanelChanged != null)
            {
                CurrentPanelChanged(this, EventArgs.Empty);
            }
        }

        public MultiButton GetButton(string prPanelName, string prButtonName)
        {
            return (MultiButton)_panels[prPanelName].Controls[prButtonName];
        }

        public MultiButton GetButton(string prButtonName)
        {
            foreach (SoftKeyPanel panel in _panels.Values)
            {
                if (panel.Controls.ContainsKey(prButtonName))
                {
                    return (MultiButton)panel.Controls[prButtonName];
                }
            }

            return null;
        }

        /// <summary>
        /// Gives the focus to the current panel's last focused button, else its first button.
        /// </summary>
        public void InitFocus()
        {
            if (FocusManager != null && _currentPanel != null)
            {
                FocusManager.SetFocus(_currentPanel.LastFocus ?? _currentPanel.GetFirstButton());
            }
        }
    }
}

namespace Torrimex.Navsuite.Applications.Common
{
    /// <summary>
    /// Builds soft-key menus from Resources/resourceConfigInstruments.xml: each button calls the
    /// delegate at the index its configuration names.
    /// </summary>
    public class MenuController
    {
        private XmlDocument _configuration = new XmlDocument();

        public MenuController()
        {
            _configuration.Load(Path.Combine(DataDirectoryHelper.ResourcesPath, "resourceConfigInstruments.xml"));
        }

        public SoftKeyMenu GetMenu(ApplicationMenu prMenu, ArrayList prDelegates)
        {
            return BuildMenu(prMenu.ToString(), prDelegates);
        }

        public SoftKeyMenu GetMenu(ApplicationDialogMenu prMenu, ArrayList prDelegates, string prKey)
        {
            SoftKeyMenu menu = BuildMenu(prMenu.ToString(), prDelegates);
            menu.Name = prKey;
            return menu;
        }

        private SoftKeyMenu BuildMenu(string prMenuName, ArrayList prDelegates)
        {
            SoftKeyMenu menu = new SoftKeyMenu();
            menu.Name = prMenuName;
            XmlNode menuNode = _configuration.SelectSingleNode("/Menus/Menu[@Name='" + prMenuName + "']");

            foreach (XmlElement panelNode in menuNode.SelectNodes("Panel"))
            {
                SoftKeyPanel panel = menu.AddPanel(panelNode.GetAttribute("Name"));

                foreach (XmlElement buttonNode in panelNode.SelectNodes("Button"))
                {
                    int index = int.Parse(buttonNode.GetAttribute("Delegate"));
                    MultiButton button = new MultiButton(buttonNode.GetAttribute("Name"), buttonNode.GetAttribute("Text"),
                                                         (MultiChangedEventHandler)prDelegates[index]);

                    foreach (XmlElement childNode in buttonNode.SelectNodes("Child"))
                    {
                        button.AddChild(childNode.GetAttribute("Text"), childNode.GetAttribute("DomainData"));
                    }

                    panel.Controls.Add(button);
                }
            }

            return menu;
        }
    }
}
