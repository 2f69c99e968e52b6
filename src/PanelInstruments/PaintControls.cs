using System;
using System.Drawing;
using System.Windows.Forms;

using Torrimex.Navsuite.Common.UI;

namespace Torrimex.PanelInstruments
{
    /// <summary>
    /// This class is a Panel with the ability to not
    /// paint the background with the GetImage() call
    /// </summary>
    internal class PanelNoBackgroundPaint : Panel
    {
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // do nothing
        }
    }

    /// <summary>
    /// This class provides a transparent control that 
    /// is capable of being drawn over and leaving a 
    /// transparent background for the controls below this controls
    /// </summary>
    public class TransparentControl : UserControl, ICutout, IFocusable
    {
        private bool _focused = false;
        private bool _selected = false;
        private bool _overrideFocused = false;

        private Color _focusColor = Color.CornflowerBlue;
        private Color _selectColor = Color.Red;
        private Color _notSelectedOrFocusedColor = Color.Transparent;
        private Color _backgroundColor = Color.Transparent;

        private Image _foregroundImage;

        private bool _paintBackground = false;

        /// <summary>
        /// Creates a TransparentControl based on the supplied 
        /// foreground image
        /// </summary>
        /// <param name="prForegroundImage">The image that comprises the outline foreground of the cutout</param>
        public TransparentControl(Image prForegroundImage)
        {
            _foregroundImage = prForegroundImage;
        }

        /// <summary>
        /// Tells the control to show the background
        /// around the outline that was provided.
        /// </summary>
        protected void ShowBackground()
        {
            _paintBackground = true;
            this.Invalidate();
        }

        /// <summary>
        /// Tells the control to hide the background
        /// around the outline that was provided.
        /// </summary>
        protected void HideBackground()
        {
            _paintBackground = false;
            InvalidateEx();
            this.Invalidate();
        }

        /// <summary>
        /// Overrides the CreateParams call to handle
        /// drawing the background correctly
        /// </summary>
        protected override CreateParams CreateParams
        {
            get 
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x20;
                return cp;
            }
        }

        /// <summary>
        /// Does an Invalidate on the parent of the control so that 
        /// it lets go of what it has.
        /// </summary>
        protected void InvalidateEx()
        {
            if (Parent == null)
                return;
            Rectangle rc = new Rectangle(Location, Size);
            Parent.Invalidate(rc, true);
        }

        /// <summary>
        /// Overrides the OnPaintBackground call to handle
        /// drawing the background correctly.
        /// </summary>
        /// <param name="pevent">The current paint event</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            //do nothing
        }

        /// <summary>
        /// Overrides the OnPaint call to handle drawing the background correctly
        /// </summary>
        /// <param name="e">The current paint event</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_paintBackground)
            {
                Brush brush;
                if (_focused && !_overrideFocused)
                {
                    brush = new SolidBrush(_focusColor);
                }
                else
                {
                    brush = new SolidBrush(_selectColor);
                }
                e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
                brush.Dispose();
            }
            e.Graphics.DrawImage(_foregroundImage, 0, 0, Width, Height);
        }

        /// <summary>
        /// Sets the selected colour
        /// </summary>
        public Color SelectColor
        {
            set { _selectColor = value; }
        }

        /// <summary>
        /// Sets the focused colour
        /// </summary>
        public Color FocusColor
        {
            set { _focusColor = value; }
        }

        /// <summary>
        /// Sets the not selected or focussed colour
        /// </summary>
        public Color NotSelectedOrFocusedColor
        {
            set { _notSelectedOrFocusedColor = value; }
        }
        
        /// <summary>
        /// Gets or sets if the control is selected
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (value)
                {
                    _selected = true;
                    _overrideFocused = true;
                    _backgroundColor = _selectColor;
                    ShowBackground();
                }
                else
                {
                    _selected = false;
                    _overrideFocused = false;
                    if (!_focused)
                    {
                        HideBackground();
                    }
                }
            }
        }

        /// <summary>
        /// The event that gets fired when this item is selected
        /// </summary>
        public event System.EventHandler SelectedEventHandler;


        #region IFocusable Members
        /// <summary>
        /// The size of the focus indicator
        /// </summary>
        public Size FocusSize
        {
            get { return this.Size; }
        }

        /// <summary>
        /// The center of the focus indicator. 
        /// </summary>
        public System.Drawing.Point FocusCenter
        {
            get
            {
                Point focusCenter = Location;
                focusCenter.Offset(Width >> 1, Height >> 1);
                return focusCenter;
            }
        }

        /// <summary>
        /// Displays the focus indicator
        /// </summary>
        bool IFocusable.ShowFocus
        {
            get { return _focused; }
            set
            {
                if (value)
                {
                    _focused = true;
                    ShowBackground();
                }
                else
                {
                    _focused = false;
                    _overrideFocused = false;
                    if (_selected)
                    {
                        ShowBackground();
                    }
                    else
                    {
                        HideBackground();
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether a control can currently get focus by an object
        /// outside of the indiviudal control class. 
        /// </summary>
        public bool CanGetFocus
        {
            get { return this.Visible; }
        }

        /// <summary>
        /// Returns whether a focusable control handles the focus request
        /// </summary>
        public bool HandleFocusRequest(FocusRequest req)
        {
            //Not handled in this class
            return false;
        }

        /// <summary>
        /// Lets the control know that it is receiving focus from a previously
        /// focused control. 
        /// </summary>
        public void ReceiveFocusFrom(IFocusable previous)
        {
            //Not handled in this class
        }

        /// <summary>
        /// Allows the implementing focusable items to react to the tick key
        /// being pressed while this object has focus.
        /// </summary>
        /// <returns>Whether the focusable has reacted on the key press</returns>
        public bool HandleTickKey()
        {
            //we are having a selection event occur
            if (SelectedEventHandler != null)
            {
                SelectedEventHandler(this, new System.EventArgs());
            }
            return true;
        }
        /// <summary>
        /// Allows the implementing focusable items to react to the cross key
        /// being pressed while this object has focus. 
        /// </summary>
        /// <returns>Whether the focusable has reacted on the key press</returns>
        public bool HandleCrossKey()
        {
            return false;
        }
        /// <summary>
        /// Returns the parent of the Focusable.
        /// </summary>
        /// <remarks>
        /// Used for root level controls. 
        /// </remarks>
        System.Windows.Forms.Control IFocusable.Parent
        {
            get { return this.Parent; }
        }

        #endregion . IFocusable
    }

    /// <summary>
    /// A selectable cutout of the dashboard selector: a frame whose border shows
    /// whether it is selected or focused, around an inner panel holding the added
    /// control (the thumbnail of a layout). A mouse click on it, or the tick key
    /// while it has focus, raises <see cref="SelectedEventHandler"/>.
    /// </summary>
    public class PanelDashboard : UserControl, ICutout, IFocusable
    {
        private const int BORDER_WIDTH = 4;

        private bool _focused = false;
        private bool _selected = false;

        private Color _focusColor = Color.CornflowerBlue;
        private Color _selectColor = Color.Red;
        private Color _notSelectedOrFocusedColor;
        private Color _borderColor;

        private PanelNoBackgroundPaint _innerPanel;

        /// <summary>
        /// Creates a PanelDashboard whose border has the given colour while it
        /// is neither selected nor focused.
        /// </summary>
        /// <param name="prNotSelectedOrFocusedColor">The border colour when neither selected nor focused</param>
        public PanelDashboard(Color prNotSelectedOrFocusedColor)
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);

            _notSelectedOrFocusedColor = prNotSelectedOrFocusedColor;
            _borderColor = prNotSelectedOrFocusedColor;

            _innerPanel = new PanelNoBackgroundPaint();
            _innerPanel.Dock = DockStyle.Fill;
            _innerPanel.Click += new EventHandler(Cutout_Click);

            Padding = new Padding(BORDER_WIDTH);
            Controls.Add(_innerPanel);
            Click += new EventHandler(Cutout_Click);
        }

        /// <summary>
        /// Adds a control to the inner panel; a click on it selects this cutout.
        /// </summary>
        /// <param name="prControl">The control to show inside the border</param>
        public void AddControl(Control prControl)
        {
            prControl.Click += new EventHandler(Cutout_Click);
            _innerPanel.Controls.Add(prControl);
        }

        /// <summary>
        /// Paints the border in the colour of the current state.
        /// </summary>
        /// <param name="e">The current paint event</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // the inner panel covers all but the border, so filling the client area paints the border
            if (_borderColor.A != 0)
            {
                using (Brush brush = new SolidBrush(_borderColor))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }
        }

        /// <summary>
        /// Sets the border colour and repaints.
        /// </summary>
        private void SetBorderColor(Color prColor)
        {
            _borderColor = prColor;
            Invalidate();
        }

        /// <summary>
        /// A click on the cutout or on the added control selects the cutout, as the tick key does.
        /// </summary>
        private void Cutout_Click(object sender, EventArgs e)
        {
            HandleTickKey();
        }

        #region ICutout Members

        /// <summary>
        /// Gets or sets if the control is selected
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                SetBorderColor(value ? _selectColor : (_focused ? _focusColor : _notSelectedOrFocusedColor));
            }
        }

        /// <summary>
        /// The event that gets fired when this item is selected
        /// </summary>
        public event EventHandler SelectedEventHandler;

        #endregion

        #region IFocusable Members

        /// <summary>
        /// The size of the focus indicator
        /// </summary>
        public Size FocusSize { get { return Size; } }

        /// <summary>
        /// The center of the focus indicator.
        /// </summary>
        public Point FocusCenter
        {
            get
            {
                Point focusCenter = Location;
                focusCenter.Offset(Width >> 1, Height >> 1);
                return focusCenter;
            }
        }

        /// <summary>
        /// Displays the focus indicator
        /// </summary>
        bool IFocusable.ShowFocus
        {
            get { return _focused; }
            set
            {
                _focused = value;
                SetBorderColor(value ? _focusColor : (_selected ? _selectColor : _notSelectedOrFocusedColor));
            }
        }

        /// <summary>
        /// Returns whether a control can currently get focus.
        /// </summary>
        public bool CanGetFocus { get { return Visible; } }

        /// <summary>
        /// Spatial requests are not handled in this class.
        /// </summary>
        public bool HandleFocusRequest(FocusRequest req) { return false; }

        /// <summary>
        /// Not handled in this class.
        /// </summary>
        public void ReceiveFocusFrom(IFocusable previous) { }

        /// <summary>
        /// The tick key selects this cutout.
        /// </summary>
        /// <returns>Whether the focusable has reacted on the key press</returns>
        public bool HandleTickKey()
        {
            if (SelectedEventHandler != null)
            {
                SelectedEventHandler(this, EventArgs.Empty);
            }
            return true;
        }

        /// <summary>
        /// The cross key is not handled in this class.
        /// </summary>
        public bool HandleCrossKey() { return false; }

        /// <summary>
        /// Returns the parent of the Focusable.
        /// </summary>
        Control IFocusable.Parent { get { return Parent; } }

        #endregion
    }
}
