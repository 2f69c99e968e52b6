/*
 * Base gauge control that joins a Dundas GaugeContainer with channel-observer and keyboard-focus
 * behaviour. Subclasses override Value, IsActive, DoUpdate and SetDampedValue; the base versions
 * do nothing. A Windows Forms timer, switched on by a positive DampingFactor, calls SetDampedValue
 * at that interval so subclasses can show values on a fixed beat. Selection and focus are drawn by
 * recolouring BorderColor on a GaugeNumeric and BackColor on anything else. Clearing ShowFocus
 * restores either the select colour or the neutral colour, depending on Selected.
 */
#region Using Directives

using System;
using System.Drawing;
using Dundas.Gauges.WinControl;
using Torrimex.Navsuite.ClientChannels;
using Torrimex.Navsuite.Common.UI;
using System.Windows.Forms;

#endregion


namespace Torrimex.PanelInstruments
{
    public class GaugeNavsuite : GaugeContainer, IClientChannelObserver,IFocusable,ICutout
    {
        /// <summary>
        /// GaugeNumeric shows this text when its channel becomes unavailable.
        /// </summary>
        protected const string INACTIVE_TEXT = "---";

        #region data

        private Color _focusColor = Color.CornflowerBlue;
        private Color _selectColor = Color.Red;
        private Color _notSelectedOrFocusedColor = Color.Transparent; 
       
        private bool _selected;

        protected bool _IsActive;
        /// <summary>
        /// Holds the latest incoming value between timer ticks when damping is on.
        /// </summary>
        protected string _dampedValue = string.Empty;
        protected double _dampingFactor;
        protected Timer _dampingTimer;

        /// <summary>
        /// These labels are only created here. The Title and Units getters read these fields, while
        /// the setters look labels up by name in Labels. The two agree only once a subclass adds
        /// these labels under the names "Title" and "Units".
        /// </summary>
        protected GaugeLabel gaugeLabel1 = new GaugeLabel();
        protected GaugeLabel gaugeLabel2 = new GaugeLabel();

        private string _Channel = string.Empty;
        private string _ChannelID = string.Empty;

        #endregion

        public GaugeNavsuite()
        {
            // The timer starts disabled, so SetDampedValue never runs until DampingFactor is given
            // a positive value.
            _dampingTimer = new Timer();
            _dampingTimer.Enabled = false;
            _dampingTimer.Tick += new EventHandler(SetDampedValue);
        }

        /// <summary>
        /// Unhooks and releases the timer, and a second call does nothing. After CleanUp, setting
        /// DampingFactor throws NullReferenceException because the timer is gone. Any exception is
        /// rethrown as a plain Exception carrying only the prefixed message.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                if (_dampingTimer != null)
                {

                    _dampingTimer.Enabled = false;
                    // Removing a newly created delegate works because delegate equality compares
                    // the target and method, not the instance.
                    _dampingTimer.Tick -= new EventHandler(SetDampedValue);
                    _dampingTimer = null;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GaugeNavsuite Cleanup: " + ex.Message);
            }
        }

        #region properties

        /// <summary>
        /// The value is the timer interval in milliseconds; for example, 500 gives a tick every
        /// half second. Zero or a negative value disables the timer, so Interval is only ever given
        /// positive values.
        /// </summary>
        public int DampingFactor
        {
            set
            {
                _dampingFactor = value;
                if (_dampingFactor > 0)
                {
                    _dampingTimer.Interval = value;
                    _dampingTimer.Enabled = true;
                }
                else
                {
                    _dampingTimer.Enabled = false;
                }
            }
        }

        public string Title
        {
            get { return gaugeLabel1.Text; }
            set
            {
                // All leading '@' characters are removed; for example, "@@Depth" shows as "Depth".
                // The label is written only when its text actually changes.
                string text = value.TrimStart('@');

                if (this.Labels["Title"].Text != text)
                {
                    this.Labels["Title"].Text = text;
                }
            }
        }

        public string Units
        {
            get { return gaugeLabel2.Text; }
            set
            {
                if (this.Labels["Units"].Text != value)
                {
                    this.Labels["Units"].Text = value;
                }
            }
        }

        public string Channel
        {
            get { return _Channel; }
            set { _Channel = value; }
        }

        public string ChannelID
        {
            get { return _ChannelID; }
            set { _ChannelID = value; }
        }

        /// <summary>
        /// In the base class the setter ignores its value; GaugeNumeric overrides both accessors.
        /// </summary>
        public virtual bool IsActive
        {
            get { return _IsActive; }
            set { }
        }

        /// <summary>
        /// The base getter always returns an empty string and the setter discards input.
        /// </summary>
        public virtual string Value
        {
            get { return string.Empty; }
            set { }
        }


        #endregion

        #region methods

        protected virtual void SetDampedValue(object sender, EventArgs e)
        {      
        }

        /// <summary>
        /// Implementation of IClientChannelObserver
        /// </summary>
        public virtual void DoUpdate(IClientChannel channel)
        {
        }

        #endregion

        #region Focusing

        public Color SelectColor
        {
            set
            {
                _selectColor = value;
            }
        }

        public Color FocusColor
        {
            set
            {
                _focusColor = value;
            }
        }

        public Color NotSelectedOrFocusedColor
        {
            set
            {
                _notSelectedOrFocusedColor = value;
            }
        }
        /// <summary>
        /// Selecting or deselecting recolours immediately, which replaces any focus colour
        /// currently shown until ShowFocus is set again.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (value)
                {
                    _selected = true;
                    if (this is GaugeNumeric)
                    {
                        ((GaugeNumeric)this).BorderColor = _selectColor;
                    }
                    else
                    {
                        BackColor = _selectColor;
                    }
                }
                else
                {
                    _selected = false;
                    if (this is GaugeNumeric)
                    {
                        ((GaugeNumeric)this).BorderColor = _notSelectedOrFocusedColor;
                    }
                    else
                    {
                        BackColor = _notSelectedOrFocusedColor;
                    }
                }
                
              
                
            }
        }

        /// <summary>
        /// Backing delegate for the explicit add/remove accessors below. HandleTickKey invokes it.
        /// </summary>
        private EventHandler _SelectedEventHandler;

        public event EventHandler SelectedEventHandler
        {
            add
            {
                _SelectedEventHandler += value;
            }
            remove
            {
                _SelectedEventHandler -= value;
            }
        }

        #endregion

        #region IFocusable implementation

        Control IFocusable.Parent
        {
            get
            {
                return Parent;
            }
        }

        public Size FocusSize
        {
            get
            {
                return Size;
            }
        }

        /// <summary>
        /// The centre is the control's Location shifted by half its width and height, using right
        /// shifts. For example, location (10,20) with size 100x50 gives (60,45).
        /// </summary>
        public Point FocusCenter
        {
            get
            {
                Point p = new Point(
                    this.Location.X,
                    this.Location.Y);
                p.Offset(Width >> 1, Height >> 1);
                return p;
            }
        }

        public bool CanGetFocus
        {
            get
            {
                // Hidden gauges are never focus candidates.
                return Visible;
            }
        }

        /// <summary>
        /// Navmanise the spatial request and pass on to appropriate window
        /// </summary>
        public bool HandleFocusRequest(FocusRequest req)
        {
            return false;//the request is not handled here.  
        }

        public void ReceiveFocusFrom(IFocusable previous)
        {
        }

        public bool ShowFocus
        {
            get
            {
                // Focus is inferred from the current colour, so if the focus colour equals the
                // select colour, a selected gauge also reads as focused.
                if (this is GaugeNumeric)
                {
                    return ((GaugeNumeric)this).BorderColor == _focusColor; 
                }
                else
                {
                    return BackColor == _focusColor;
                }
            }
            set
            {
                if (value)
                {
                    if (this is GaugeNumeric)
                    {
                        ((GaugeNumeric)this).BorderColor = _focusColor;
                    }
                    else
                    {
                        BackColor = _focusColor;
                    }
                }
                else
                {
                    // When focus is removed, the select colour takes precedence over the neutral
                    // colour, so a selected gauge stays marked.
                    if (_selected)
                    {
                        if (this is GaugeNumeric)
                        {
                            ((GaugeNumeric)this).BorderColor = _selectColor;
                        }
                        else
                        {
                            BackColor = _selectColor;
                        }
                    }
                    else
                    {
                        if (this is GaugeNumeric)
                        {
                            ((GaugeNumeric)this).BorderColor = _notSelectedOrFocusedColor;
                        }
                        else
                        {
                            BackColor = _notSelectedOrFocusedColor;
                        }
                    }
                }

              

            }
        }
        /// <summary>
        /// Tell the focusable to respond to the 'tick' key.... the return value must
        /// be used to report whether the focusable has used up all the kbd hits, so
        /// other processes don't get a go....
        /// </summary>
        public bool HandleTickKey()
        {
            // The null check covers the case of no subscribers. The key is reported as consumed
            // even when nobody is listening.
            if (_SelectedEventHandler != null)
            {
                _SelectedEventHandler(this,new EventArgs());
            }

            return true;
        }

        /// <summary>
        /// Tell the focusable to respond to the 'cross' key.... the return value must
        /// be used to report whether the focusable has used up all the kbd hits, so
        /// other processes don't get a go....
        /// </summary>
        public bool HandleCrossKey()
        {
            // The cross key is never consumed, so it always passes on to other handlers.
            return false;
        }
        #endregion

    }
}
