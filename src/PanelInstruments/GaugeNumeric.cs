/*
 * Numeric readout gauge that shows a title, a value and units as three text labels on a rounded
 * black frame. The constructor builds the frame and labels, registering them under the names
 * "Title", "Value" and "Units" that the base class and the theme setters look up. DoUpdate copies
 * a channel's availability, title, unit and text value into the properties, substituting
 * LT.NoValue for nulls. When damping is on, a new Value is only staged, and the inherited timer
 * later pushes it to the value label through SetDampedValue.
 */
#region Using Directives

using System;
using System.Drawing;
using Dundas.Gauges.WinControl;
using Torrimex.Navsuite.ClientChannels;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Toolkit.LanguageTranslation;


#endregion


namespace Torrimex.PanelInstruments
{

    public class GaugeNumeric : GaugeNavsuite
    {
        #region data

        private GaugeLabel gaugeLabel3 = new GaugeLabel();

        #endregion

        public GaugeNumeric()
        {

            // 
            // Numeric
            // 
            this.BackColor = Color.Transparent;
            this.BackFrame.BackColor = Color.Black;
            this.BackFrame.BackGradientType = GradientType.None;
            // A transparent border matches the base class's default neutral colour, so an
            // unselected, unfocused gauge shows no border.
            this.BackFrame.BorderColor = Color.Transparent;
            this.BackFrame.BorderWidth = 4;
            this.BackFrame.FrameColor = Color.Gray;
            this.BackFrame.FrameGradientType = GradientType.None;
            this.BackFrame.FrameShape = BackFrameShape.RoundedRectangular;
            this.BackFrame.FrameStyle = BackFrameStyle.Simple;
            this.BackFrame.FrameWidth = 4F;
            this.InternalBackgroundPaint = false;

            // 
            // gaugeLabel1
            // 
            this.gaugeLabel1.BackColor = Color.Empty;
            this.gaugeLabel1.BackGradientEndColor = Color.Empty;
            this.gaugeLabel1.Location.X=0;
            this.gaugeLabel1.Location.Y=12;
            // The name "Title" is the key that the base Title setter and ThemeTitleText use in
            // Labels; renaming it breaks those lookups.
            this.gaugeLabel1.Name = "Title";
            this.gaugeLabel1.Parent = "";
            this.gaugeLabel1.Size.Height=25;
            this.gaugeLabel1.Size.Width=100;
            this.gaugeLabel1.Text = "Title";
            this.gaugeLabel1.TextAlignment = ContentAlignment.TopCenter;
            this.gaugeLabel1.TextColor = Color.Gold;
            this.gaugeLabel1.Font = new Font("Tahoma",25f,FontStyle.Bold);

            // 
            // gaugeLabel2
            // 
            this.gaugeLabel2.BackColor = Color.Empty;
            this.gaugeLabel2.BackGradientEndColor = Color.Empty;
            this.gaugeLabel2.BorderColor = Color.Chartreuse;  
            this.gaugeLabel2.Location.X=0;
            this.gaugeLabel2.Location.Y=63;
            // The name "Units" is the key used by the base Units setter and ThemeUnitsText.
            this.gaugeLabel2.Name = "Units";
            this.gaugeLabel2.Parent = "";
            this.gaugeLabel2.Size.Height=25;
            this.gaugeLabel2.Size.Width=100;
            this.gaugeLabel2.Text = "Units";
            this.gaugeLabel2.TextAlignment = ContentAlignment.BottomCenter;
            this.gaugeLabel2.TextColor = Color.Gold;
            this.gaugeLabel2.Font = new Font("Tahoma",25f,FontStyle.Bold);

            // 
            // gaugeLabel3
            // 
            this.gaugeLabel3.BackColor = Color.Empty;
            this.gaugeLabel3.BackGradientEndColor = Color.Empty;
            this.gaugeLabel3.BorderColor = Color.Chartreuse;
            this.gaugeLabel3.Location.X=0;
            this.gaugeLabel3.Location.Y = 33;
            // The name "Value" is the key used by ThemeValueText. The Value property itself uses
            // the field directly.
            this.gaugeLabel3.Name = "Value";
            this.gaugeLabel3.Parent = "";
            this.gaugeLabel3.Size.Height=35;
            this.gaugeLabel3.Size.Width=100;
            this.gaugeLabel3.Text = LT.NoValue;
            this.gaugeLabel3.TextAlignment = ContentAlignment.MiddleCenter;
            this.gaugeLabel3.TextColor = Color.Gold;
            this.gaugeLabel3.Font = new Font("Tahoma",35f,FontStyle.Bold);

            // Adding the labels here is what makes the base class's Labels["Title"] and
            // Labels["Units"] lookups succeed.
            this.Labels.Add(gaugeLabel1);
            this.Labels.Add(gaugeLabel2);
            this.Labels.Add(gaugeLabel3);
            this.Location = new Point(0, 0);
            this.Name = "dgNumeric";
            this.Size = new Size(732, 480);
            this.TabIndex = 0;
        }

        /// <summary>
        /// With damping on, the setter only stores the value, and the next timer tick displays
        /// whatever was stored last. For example, with a factor of 1000 and values 1, 2 and 3
        /// arriving within one second, only 3 is shown. Without damping the label updates at once.
        /// </summary>
        public override string Value
        {
            get { return gaugeLabel3.Text; }
            set
            {
                if (_dampingFactor > 0)
                {
                    _dampedValue = value;
                }
                else
                {
                    //set value manually
                    SetValue(value);
                }
            }
        }

        /// <summary>
        /// Setting IsActive to false shows "---", but setting it to true does not restore a value;
        /// the next Value assignment does. While damping is on, the next timer tick writes the
        /// staged value over "---".
        /// </summary>
        public override bool IsActive
        {
            get { return _IsActive; }
            set
            {
                _IsActive = value;
                if (!value)
                {
                    SetValue(INACTIVE_TEXT);
                }
            }
        }

        /// <summary>
        /// The base class recolours this border to show selection and focus on numeric gauges.
        /// </summary>
        public Color BorderColor
        {
            get { return this.BackFrame.BorderColor; }
            set { this.BackFrame.BorderColor = value; }
        }

        # region Theme properties
        public Color ThemeFrame
        {
            set { this.BackFrame.FrameColor = value; }
        }

        public Color ThemeBackground
        {
            set { this.BackFrame.BackColor = value; }
        }

        public Color ThemeTitleText
        {
            set { this.Labels["Title"].TextColor = value; }
        }

        public Color ThemeValueText
        {
            set { this.Labels["Value"].TextColor = value; }
        }

        public Color ThemeUnitsText
        {
            set { this.Labels["Units"].TextColor = value; }
        }
        #endregion

        #region methods

        public override void DoUpdate(IClientChannel channel)
        {
            // Because Value is assigned later in this method, the inactive text set here is
            // replaced straight away when damping is off.
            IsActive = channel.IsAvailable;

            if (channel.DisplayTitle == null)
            {
                Title = LT.NoValue;
            }
            else
            {
                Title = channel.DisplayTitle;
            }
            if (channel.ChannelUnitInfo.CurrentDisplayUnit == null)
            {
                Units = LT.NoValue;
            }
            else if (channel.ChannelID == "Vessel.Pos")
            {
                Units = string.Empty;
            }
            else
            {
                Units = channel.ChannelUnitInfo.CurrentDisplayUnit;
            }
            if (channel.TextValue == null)
            {
                Value = LT.NoValue;
            }
            else
            {
                Value = channel.TextValue;
            }
        }

        /// <summary>
        /// Runs on each timer tick and shows the most recently staged value, even if it has not
        /// changed.
        /// </summary>
        protected override void SetDampedValue(object sender, EventArgs e)
        {
            SetValue(_dampedValue);
        }

        private void SetValue(string prValue)
        {
           
            // Writing only on change skips assigning an identical string to the label.
            if (this.gaugeLabel3.Text != prValue)
            {
                this.gaugeLabel3.Text = prValue;
            }
        }
        #endregion
    }
}
