/*
 * Builds the shared circular dial for panel instruments: one gauge named "Default" holding one
 * needle, one scale, three range bands that start hidden, and Title and Units labels. Subclasses
 * change the scale's angles through index [0], while every property here looks the parts up by
 * name, so the order in which they are added and their names must stay as they are. The write-only
 * Theme properties recolor parts. The persisted Dundas properties read and write the scale and
 * range settings, and range colors also decide the color of the scale labels inside each band.
 * DoUpdate copies a channel's availability, units, title and text value onto the gauge.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.ClientChannels;

namespace Torrimex.PanelInstruments
{
    public class GaugeCircular : GaugeNavsuite
    {
        /// <summary>
        /// Shared by all three ranges, so the bands sit at the same distance from the scale and
        /// have the same width.
        /// </summary>
        const float RANGE_DISTANCE_FROM_SCALE = 7;
        const float RANGE_WIDTH = 20;
        /// <summary>
        /// Start and end are both zero, so a range that is switched on covers nothing until its Min
        /// and Max are set.
        /// </summary>
        const double RANGE_DEFAULT_START_VALUE = 0;
        const double RANGE_DEFAULT_STOP_VALUE = 0;

        /// <summary>
        /// These are instance fields, not const, because Color is a struct and cannot be a
        /// compile-time constant.
        /// </summary>
        System.Drawing.Color TICK_MARK_COLOR = Color.Linen;
        /// <summary>
        /// ARGB color: nearly opaque white, used for scale labels outside any colored band.
        /// </summary>
        System.Drawing.Color SCALE_LABEL_COLOR = Color.FromArgb(226, 255, 255, 255);
        System.Drawing.Color SCALE_LABEL_COLOR_INVERSION = Color.Tomato;

        public GaugeCircular()
        {
            Dundas.Gauges.WinControl.CircularGauge circularGauge1 = new Dundas.Gauges.WinControl.CircularGauge();
            Dundas.Gauges.WinControl.CircularPointer circularPointer1 = new Dundas.Gauges.WinControl.CircularPointer();
            Dundas.Gauges.WinControl.CircularRange circularRange1 = new Dundas.Gauges.WinControl.CircularRange();
            Dundas.Gauges.WinControl.CircularRange circularRange2 = new Dundas.Gauges.WinControl.CircularRange();
            Dundas.Gauges.WinControl.CircularRange circularRange3 = new Dundas.Gauges.WinControl.CircularRange();
            Dundas.Gauges.WinControl.CircularScale circularScale1 = new Dundas.Gauges.WinControl.CircularScale();
            Dundas.Gauges.WinControl.GaugeLabel gaugeLabel1 = new Dundas.Gauges.WinControl.GaugeLabel();
            // All parts are built inside BeginInit/EndInit so the control applies the settings as
            // one batch.
            Dundas.Gauges.WinControl.GaugeLabel gaugeLabel2 = new Dundas.Gauges.WinControl.GaugeLabel();

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // _gauge
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            circularGauge1.BackFrame.BackColor = System.Drawing.Color.Black;
            circularGauge1.BackFrame.FrameShape = Dundas.Gauges.WinControl.BackFrameShape.Circular;
            circularGauge1.BackFrame.FrameStyle = Dundas.Gauges.WinControl.BackFrameStyle.WithOutPanel;
            circularGauge1.BackFrame.BackGradientType = Dundas.Gauges.WinControl.GradientType.None;
            circularGauge1.BackFrame.FrameWidth = 10;
            circularGauge1.BackFrame.ShadowOffset = 4F;
            circularGauge1.Location.X = 0;
            circularGauge1.Location.Y = 0;
            circularGauge1.Name = "Default";
            circularGauge1.PivotPoint.X = 50;
            circularGauge1.PivotPoint.Y = 50;
            circularGauge1.Size.Height = 100;
            circularGauge1.Size.Width = 100;
            circularPointer1.CapFillColor = System.Drawing.Color.Gray;
            circularPointer1.CapFillGradientEndColor = System.Drawing.Color.Gainsboro;
            circularPointer1.CapFillGradientType = Dundas.Gauges.WinControl.GradientType.LeftRight;
            circularPointer1.CapReflection = true;
            circularPointer1.CapWidth = 35;
            // Subclasses can turn this off; Gauge360 does.
            circularPointer1.DampeningEnabled = true;
            circularPointer1.DistanceFromScale = 5;
            circularPointer1.FillColor = System.Drawing.Color.Red;
            circularPointer1.FillGradientEndColor = System.Drawing.Color.SandyBrown;
            circularPointer1.Name = "Default";
            circularPointer1.NeedleStyle = Dundas.Gauges.WinControl.NeedleStyle.ArrowWithTails;
            circularPointer1.Placement = Dundas.Gauges.WinControl.Placement.Inside;
            circularPointer1.ShadowOffset = 4F;
            circularPointer1.Width = 14;
            circularGauge1.Pointers.Add(circularPointer1);
            circularRange1.Name = "Range1";
            circularRange1.DistanceFromScale = RANGE_DISTANCE_FROM_SCALE;
            circularRange1.EndWidth = RANGE_WIDTH;
            circularRange1.FillColor = System.Drawing.Color.Red;
            circularRange1.FillGradientType = Dundas.Gauges.WinControl.RangeGradientType.None;
            circularRange1.InRangeLabelColor = SCALE_LABEL_COLOR;
            circularRange1.InRangeTickMarkColor = TICK_MARK_COLOR;
            circularRange1.StartValue = RANGE_DEFAULT_START_VALUE;
            circularRange1.EndValue = RANGE_DEFAULT_STOP_VALUE;
            circularRange1.StartWidth = RANGE_WIDTH;
            // Hidden until DundasRange1Enabled is set to true.
            circularRange1.Visible = false;
            circularGauge1.Ranges.Add(circularRange1);

            circularRange2.Name = "Range2";
            circularRange2.DistanceFromScale = RANGE_DISTANCE_FROM_SCALE;
            circularRange2.EndWidth = RANGE_WIDTH;
            circularRange2.FillColor = System.Drawing.Color.Red;
            circularRange2.FillGradientType = Dundas.Gauges.WinControl.RangeGradientType.None;
            circularRange2.InRangeLabelColor = SCALE_LABEL_COLOR;
            circularRange2.InRangeTickMarkColor = TICK_MARK_COLOR;
            circularRange2.StartValue = RANGE_DEFAULT_START_VALUE;
            circularRange2.EndValue = RANGE_DEFAULT_STOP_VALUE;
            circularRange2.StartWidth = RANGE_WIDTH;
            circularRange2.Visible = false;
            circularGauge1.Ranges.Add(circularRange2);

            circularRange3.Name = "Range3";
            circularRange3.DistanceFromScale = RANGE_DISTANCE_FROM_SCALE;
            circularRange3.EndWidth = RANGE_WIDTH;
            circularRange3.FillColor = System.Drawing.Color.Red;
            circularRange3.FillGradientType = Dundas.Gauges.WinControl.RangeGradientType.None;
            circularRange3.InRangeLabelColor = SCALE_LABEL_COLOR;
            circularRange3.InRangeTickMarkColor = TICK_MARK_COLOR;
            circularRange3.StartValue = RANGE_DEFAULT_START_VALUE;
            circularRange3.EndValue = RANGE_DEFAULT_STOP_VALUE;
            circularRange3.StartWidth = RANGE_WIDTH;
            circularRange3.Visible = false;
            circularGauge1.Ranges.Add(circularRange3);

            circularScale1.BorderWidth = 1;
            circularScale1.FillColor = System.Drawing.Color.Transparent;
            circularScale1.FillGradientEndColor = System.Drawing.Color.Black;
            circularScale1.FillGradientType = Dundas.Gauges.WinControl.GradientType.LeftRight;
            circularScale1.LabelStyle.Font = new System.Drawing.Font("Eurostile", 15.75F, System.Drawing.FontStyle.Bold);
            circularScale1.LabelStyle.RotateLabels = false;
            // A label every 30 units: 0, 30, 60 and so on up to the 240 maximum, unless
            // DundasScaleStep changes it.
            circularScale1.LabelStyle.Interval = 30;
            circularScale1.LabelStyle.TextColor = SCALE_LABEL_COLOR;
            circularScale1.MajorTickMark.BorderWidth = 0;
            circularScale1.MajorTickMark.FillColor = System.Drawing.Color.Tomato;
            circularScale1.MajorTickMark.Length = 16;
            circularScale1.MajorTickMark.Shape = Dundas.Gauges.WinControl.MarkerStyle.Wedge;
            circularScale1.MajorTickMark.Width = 4;
            // This 0 to 240 range matches the 240 degree sweep, so by default one unit takes one
            // degree of arc.
            circularScale1.Maximum = 240;
            circularScale1.MinorTickMark.BorderWidth = 0;
            circularScale1.MinorTickMark.FillColor = TICK_MARK_COLOR;
            circularScale1.Name = "Default";
            circularScale1.Radius = 36;
            circularScale1.StartAngle = 60;
            circularScale1.SweepAngle = 240;
            circularScale1.Width = 4;
            // With "#.##" a value of 0 prints as an empty string, so the zero label is blank.
            circularScale1.LabelStyle.FormatString = "#.##";
            circularGauge1.Scales.Add(circularScale1);

            gaugeLabel1.BackColor = System.Drawing.Color.Empty;
            gaugeLabel1.BackGradientEndColor = System.Drawing.Color.Empty;
            gaugeLabel1.Font = new System.Drawing.Font("Eurostile", 9.75F, System.Drawing.FontStyle.Bold);
            gaugeLabel1.Location.X = 30;
            gaugeLabel1.Location.Y = 28;
            gaugeLabel1.Name = "Title";
            // Both labels are placed in the 100 by 100 coordinates of the "Default" gauge, which
            // is why it is named here as their parent.
            gaugeLabel1.Parent = "CircularGauges.Default";
            gaugeLabel1.Size.Height = 20;
            gaugeLabel1.Size.Width = 40;
            // Title and Units both show the translated no-value text until DoUpdate supplies real
            // ones.
            gaugeLabel1.Text = Torrimex.Toolkit.LanguageTranslation.LT.NoValue;
            gaugeLabel1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            gaugeLabel1.TextColor = System.Drawing.Color.Gold;
            this.Labels.Add(gaugeLabel1);

            gaugeLabel2.BackColor = System.Drawing.Color.Empty;
            gaugeLabel2.BackGradientEndColor = System.Drawing.Color.Empty;
            gaugeLabel2.Font = new System.Drawing.Font("Eurostile", 8.25F, System.Drawing.FontStyle.Bold);
            gaugeLabel2.Location.X = 30;
            gaugeLabel2.Location.Y = 54;
            gaugeLabel2.Name = "Units";
            gaugeLabel2.Parent = "CircularGauges.Default";
            gaugeLabel2.Size.Height = 20;
            gaugeLabel2.Size.Width = 40;
            gaugeLabel2.Text = Torrimex.Toolkit.LanguageTranslation.LT.NoValue;
            gaugeLabel2.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            gaugeLabel2.TextColor = System.Drawing.Color.Gold;
            this.Labels.Add(gaugeLabel2);

            // The gauge is added after all of its parts, and EndInit comes after that, so the
            // finished gauge is what gets laid out.
            CircularGauges.Add(circularGauge1);
            this.Dock = System.Windows.Forms.DockStyle.None;
            this.InternalBackgroundPaint = false;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "_gauge";
            this.Size = new System.Drawing.Size(100, 100);
            this.TabIndex = 0;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #region Public Properties

        /// <summary>
        /// The Theme properties have only setters, so callers push colors in but cannot read them
        /// back.
        /// </summary>
        public Color ThemeCircularBackground
        {
            set
            {
                this.CircularGauges["Default"].BackFrame.BackColor = value;
            }
        }

        public Color ThemeCircularFrame
        {
            set
            {
                this.CircularGauges["Default"].BackFrame.FrameColor = value;
            }
        }

        public Color ThemeCircularPointer
        {
            set
            {
                this.CircularGauges["Default"].Pointers["Default"].FillColor = value;
            }
        }

        public Color ThemeCircularPointerGradientEnd
        {
            set
            {
                this.CircularGauges["Default"].Pointers["Default"].FillGradientEndColor = value;
            }
        }

        public Color ThemeCircularPointerCap
        {
            set
            {
                this.CircularGauges["Default"].Pointers["Default"].CapFillColor = value;
            }
        }

        public Color ThemeCircularPointerCapGradientEnd
        {
            set
            {
                this.CircularGauges["Default"].Pointers["Default"].CapFillGradientEndColor = value;
            }
        }

        /// <summary>
        /// Scale labels inside the bands follow the new color too, but a later change to a range's
        /// color or to whether it is on resets them through SetInRangeLabelColor.
        /// </summary>
        public Color ThemeCircularScaleLabel
        {
            set
            {
                this.CircularGauges["Default"].Scales["Default"].LabelStyle.TextColor = value;

                this.CircularGauges["Default"].Ranges["Range1"].InRangeLabelColor = value;
                this.CircularGauges["Default"].Ranges["Range2"].InRangeLabelColor = value;
                this.CircularGauges["Default"].Ranges["Range3"].InRangeLabelColor = value;
            }
        }

        public Color ThemeCircularScaleMajorTick
        {
            set
            {
                this.CircularGauges["Default"].Scales["Default"].MajorTickMark.FillColor = value;
            }
        }

        /// <summary>
        /// Minor ticks inside the bands are given the same color, so they look the same whether or
        /// not they fall in a band.
        /// </summary>
        public Color ThemeCircularScaleMinorTick
        {
            set
            {
                this.CircularGauges["Default"].Scales["Default"].MinorTickMark.FillColor = value;

                this.CircularGauges["Default"].Ranges["Range1"].InRangeTickMarkColor = value;
                this.CircularGauges["Default"].Ranges["Range2"].InRangeTickMarkColor = value;
                this.CircularGauges["Default"].Ranges["Range3"].InRangeTickMarkColor = value;
            }
        }

        public Color ThemeCircularTitleText
        {
            set
            {
                this.Labels["Title"].TextColor = value;
            }
        }

        public Color ThemeCircularUnitsText
        {
            set
            {
                this.Labels["Units"].TextColor = value;
            }
        }

        /// <summary>
        /// Persisted properties are saved with the panel layout. Changing a maximum here does not
        /// change the sweep angle, so the scale's mapping from degrees to units changes with it.
        /// </summary>
        [PersistedProperty]
        public double DundasScaleMax
        {
            get
            {
                return this.CircularGauges["Default"].Scales["Default"].Maximum;
            }
            set
            {
                this.CircularGauges["Default"].Scales["Default"].Maximum = value;
            }
        }

        [PersistedProperty]
        public double DundasScaleMin
        {
            get
            {
                return this.CircularGauges["Default"].Scales["Default"].Minimum;
            }
            set
            {
                this.CircularGauges["Default"].Scales["Default"].Minimum = value;
            }
        }

        [PersistedProperty]
        public double DundasScaleStep
        {
            get
            {
                return this.CircularGauges["Default"].Scales["Default"].LabelStyle.Interval;
            }
            // Labels and major ticks share one interval, so each label keeps a major tick. For
            // example, a step of 20 gives labels and major ticks at 0, 20, 40 and so on.
            set
            {
                this.CircularGauges["Default"].Scales["Default"].LabelStyle.Interval = value;
                this.CircularGauges["Default"].Scales["Default"].MajorTickMark.Interval = value;
            }
        }


        [PersistedProperty]
        public bool DundasRange1Enabled
        {
            get
            {
                return this.CircularGauges["Default"].Ranges["Range1"].Visible;
            }
            set
            {
                // Visibility changes first; then the scale labels inside the band are recolored to
                // match the range.
                this.CircularGauges["Default"].Ranges["Range1"].Visible = value;

                if (value)
                {
                    // The label color is worked out from Range1's fill color, the same value the
                    // other two ranges use when they are switched on.
                    SetInRangeLabelColor(this.CircularGauges["Default"].Ranges["Range1"], this.DundasRange1Color);
                }
                else
                {
                    // With the band hidden, its labels go back to the plain scale-label color.
                    this.CircularGauges["Default"].Ranges["Range1"].InRangeLabelColor = SCALE_LABEL_COLOR;
                }
            }
        }

        [PersistedProperty]
        public double DundasRange1Max
        {
            get
            {
                return this.CircularGauges["Default"].Ranges["Range1"].EndValue;
            }
            set
            {
                // EndValue is not checked against StartValue or against the scale limits.
                this.CircularGauges["Default"].Ranges["Range1"].EndValue = value;
            }
        }

        [PersistedProperty]
        public double DundasRange1Min
        {
            get
            {
                return this.CircularGauges["Default"].Ranges["Range1"].StartValue;
            }
            set
            {
                this.CircularGauges["Default"].Ranges["Range1"].StartValue = value;
            }
        }

        [PersistedProperty]
        public Color DundasRange1Color
        {
            get
            {
                return this.CircularGauges["Default"].Ranges["Range1"].FillColor;
            }
            // The fill color and the label color inside the band change together, even while the
            // range is hidden.
            set
            {
                Dundas.Gauges.WinControl.CircularRange range = this.CircularGauges["Default"].Ranges["Range1"];

                range.FillColor = value;
                SetInRangeLabelColor(range, value);
            }
        }


        [PersistedProperty]
        public bool DundasRange2Enabled
        {
            get
            {
                return this.CircularGauges["Default"].Ranges["Range2"].Visible;
            }
            set
            {
                this.CircularGauges["Default"].Ranges["Range2"].Visible = value;

                if (value)
                {
                    // Like Range1, this reads DundasRange1Color, not DundasRange2Color, when it
                    // picks the label color.
                    SetInRangeLabelColor(this.CircularGauges["Default"].Ranges["Range2"], this.DundasRange1Color);
                }
                else
                {
                    this.CircularGauges["Default"].Ranges["Range2"].InRangeLabelColor = SCALE_LABEL_COLOR;
                }
            }
        }

        [PersistedProperty]
        public double DundasRange2Max
        {
            get
            {
                return this.CircularGauges["Default"].Ranges["Range2"].EndValue;
            }
            set
            {
                this.CircularGauges["Default"].Ranges["Range2"].EndValue = value;
            }
        }

        [PersistedProperty]
        public double DundasRange2Min
        {
            get
            {
                return this.CircularGauges["Default"].Ranges["Range2"].StartValue;
            }
            set
            {
                this.CircularGauges["Default"].Ranges["Range2"].StartValue = value;
            }
        }

        [PersistedProperty]
        public Color DundasRange2Color
        {
            get
            {
                return this.CircularGauges["Default"].Ranges["Range2"].FillColor;
            }
            set
            {
                Dundas.Gauges.WinControl.CircularRange range = this.CircularGauges["Default"].Ranges["Range2"];

                range.FillColor = value;
                SetInRangeLabelColor(range, value);
            }
        }




        [PersistedProperty]
        public bool DundasRange3Enabled
        {
            get
            {
                return this.CircularGauges["Default"].Ranges["Range3"].Visible;
            }
            set
            {
                this.CircularGauges["Default"].Ranges["Range3"].Visible = value;

                if (value)
                {
                    // The label color again comes from DundasRange1Color.
                    SetInRangeLabelColor(this.CircularGauges["Default"].Ranges["Range3"], this.DundasRange1Color);
                }
                else
                {
                    this.CircularGauges["Default"].Ranges["Range3"].InRangeLabelColor = SCALE_LABEL_COLOR;
                }
            }
        }

        [PersistedProperty]
        public double DundasRange3Max
        {
            get
            {
                return this.CircularGauges["Default"].Ranges["Range3"].EndValue;
            }
            set
            {
                this.CircularGauges["Default"].Ranges["Range3"].EndValue = value;
            }
        }

        [PersistedProperty]
        public double DundasRange3Min
        {
            get
            {
                return this.CircularGauges["Default"].Ranges["Range3"].StartValue;
            }
            set
            {
                this.CircularGauges["Default"].Ranges["Range3"].StartValue = value;
            }
        }

        [PersistedProperty]
        public Color DundasRange3Color
        {
            get
            {
                return this.CircularGauges["Default"].Ranges["Range3"].FillColor;
            }
            set
            {
                Dundas.Gauges.WinControl.CircularRange range = this.CircularGauges["Default"].Ranges["Range3"];

                range.FillColor = value;
                SetInRangeLabelColor(range, value);
            }
        }

        /// <summary>
        /// Read-only access to the fixed label colors, for callers that need to match the gauge's
        /// scale text.
        /// </summary>
        public Color ScaleLabelColor
        {
            get
            {
                return this.SCALE_LABEL_COLOR;
            }
        }

        public Color ScaleLabelColorInversion
        {
            get
            {
                return this.SCALE_LABEL_COLOR_INVERSION;
            }
        }

        /// <summary>
        /// Currently all ranges have the same label color.  Therefore label color is based on the 
        /// color for the first range.  Set the scale label color to the same as the range.  If the
        /// range is inverted, inverse the scale label.
        /// </summary>        
        /// <param name="prRange"></param>
        /// <param name="prColor"></param>
        private void SetInRangeLabelColor(Dundas.Gauges.WinControl.CircularRange prRange, Color prColor)
        {
            // The test compares Color.Name, so only the named color Yellow matches.
            // Color.FromArgb(255, 255, 0) has the name "ffffff00" and gets the normal label color.
            // Yellow gets Tomato labels instead, so they stay readable on the yellow band.
            if (prColor.Name == Color.Yellow.Name)
            {
                prRange.InRangeLabelColor = SCALE_LABEL_COLOR_INVERSION;
            }
            else
            {
                prRange.InRangeLabelColor = SCALE_LABEL_COLOR;
            }
        }

        #endregion

        /// <summary>
        /// Called with each channel update; it copies the channel's state onto the gauge's display
        /// properties.
        /// </summary>
        public override void DoUpdate(IClientChannel channel)
        {
            IsActive = channel.IsAvailable;
            string unit = channel.ChannelUnitInfo.CurrentDisplayUnit;
            string id = channel.ChannelID;
            if ((id.Contains("Vessel.Heading.Ground")) || (id.Contains("Vessel.Heading.Compass")))
            {
                // The last character of the heading text is taken as a reference letter. For
                // example, unit "deg" with text "045T" becomes "deg T"; any other final character
                // leaves the unit as it is.
                string headingReference = channel.TextValue.Substring(channel.TextValue.Length - 1);
                if ((headingReference == "T") || (headingReference == "M"))
                {
                    unit += " " + headingReference;
                }
            }
            Units = unit;
            Title = channel.DisplayTitle;
            // Value is virtual, so Gauge240 and Gauge360 do their own parsing and damping on this
            // text.
            Value = channel.TextValue;
        }
    }
}
