/*
 * A circular gauge with a 240 degree scale and a digital numeric readout placed inside the dial.
 * Each incoming text value is parsed into both the needle and the readout. When a damping factor
 * is set, the Value setter only stores the text, and the base class later calls SetDampedValue to
 * apply it. Text that cannot be parsed hides the needle and sets the readout to zero.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.PanelInstruments
{
    public class Gauge240 : GaugeCircular
    {
        /// <summary>
        /// The readout is held in a field so the theme setters can recolor it after construction.
        /// </summary>
        Dundas.Gauges.WinControl.NumericIndicator numericIndicator1 = new Dundas.Gauges.WinControl.NumericIndicator();

        /// <summary>
        /// The base constructor runs first and creates the "Default" gauge and scale, so the index
        /// [0] lookups below depend on that setup.
        /// </summary>
        public Gauge240() : base()
        {
            this.CircularGauges[0].Scales[0].StartAngle = 60;
            this.CircularGauges[0].Scales[0].SweepAngle = 240;
            this.Name = "GaugeNavsuite240";

            numericIndicator1.BackColor = System.Drawing.Color.Gainsboro;
            numericIndicator1.BackGradientEndColor = System.Drawing.Color.DarkGray;
            numericIndicator1.BackGradientType = Dundas.Gauges.WinControl.GradientType.LeftRight;
            numericIndicator1.DecimalColor = System.Drawing.Color.Black;
            numericIndicator1.Decimals = 2;
            numericIndicator1.DigitColor = System.Drawing.Color.Black;
            numericIndicator1.IndicatorStyle = Dundas.Gauges.WinControl.NumericIndicatorStyle.Digital;
            numericIndicator1.LedDimColor = System.Drawing.Color.Empty;
            numericIndicator1.Location.X = 30;
            numericIndicator1.Location.Y = 72;
            numericIndicator1.Name = "Default";
            // This parent path ties the readout to the circular gauge named "Default" built by the
            // base class, so it moves and scales with the dial.
            numericIndicator1.Parent = "CircularGauges.Default";
            numericIndicator1.SeparatorColor = System.Drawing.Color.White;
            numericIndicator1.ShadowOffset = 1F;
            numericIndicator1.ShowDecimalPoint = true;
            numericIndicator1.Size.Height = 10;
            numericIndicator1.Size.Width = 40;
            // This is the reading shown until the first value is applied through SetValue.
            numericIndicator1.Value = 46.28;
            this.NumericIndicators.Add(numericIndicator1);
        }

        /// <summary>
        /// Dundas "Numeric Indicator" color settings 
        /// </summary>
        public Color ThemeCircularNumericBack
        {
            set
            {
                numericIndicator1.BackColor = value;
            }
        }

        public Color ThemeCircularNumericBackGradientEnd
        {
            set
            {
                numericIndicator1.BackGradientEndColor = value;
            }
        }

        /// <summary>
        /// Digits and the decimal point share one color, so the readout stays a single color.
        /// </summary>
        public Color ThemeCircularNumericDigit
        {
            set
            {
                numericIndicator1.DigitColor = value;
                numericIndicator1.DecimalColor = value;
            }
        }

        /// <summary>
        /// The getter reads the needle, not the readout, so after bad input it returns the last
        /// parsed value even though the needle is hidden.
        /// </summary>
        public override string Value
        {
            get
            {
                return this.CircularGauges["Default"].Pointers["Default"].Value.ToString();
            }
            set
            {
                // With damping on, only the latest text is kept; several sets before the next
                // SetDampedValue call leave just the last one to be shown.
                if (_dampingFactor > 0.0)
                {
                    _dampedValue = value;
                }
                else
                {
                    SetValue(value);
                }
            }
        }
        /// <summary>
        /// Applies whatever text the Value setter stored last while damping was on.
        /// </summary>
        protected override void SetDampedValue(object sender, EventArgs e)
        {
            SetValue(_dampedValue);
        }
        private void SetValue(string prValue)
        {
            double theValue = 0;
            // Parsing uses the application's number format, so the decimal separator follows that
            // format. For example, "12.5" moves the needle and the readout to 12.5 and shows the
            // needle, while "--" fails to parse and takes the branch below.
            if (double.TryParse(prValue, System.Globalization.NumberStyles.Float, Torrimex.Toolkit.LanguageTranslation.LT.NumberFmt, out theValue))
            {
                this.CircularGauges["Default"].Pointers["Default"].Value = theValue;
                this.NumericIndicators[0].Value = theValue;

                this.CircularGauges["Default"].Pointers["Default"].Visible = true;

            }
            else
            {
                //data display error
                this.CircularGauges["Default"].Pointers["Default"].Visible = false;
                this.NumericIndicators[0].Value = 0;
            }
        }
    }
}
