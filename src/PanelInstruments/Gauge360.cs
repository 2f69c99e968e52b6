/*
 * A circular gauge whose scale covers a full 360 degrees, from 0 to 360, for readings that wrap
 * around such as headings. The Value setter cuts a degree-marked text down to its first three
 * characters. It then either stores that text for the damped update or applies it at once. Text
 * that cannot be parsed hides the needle.
 */
using System;
using System.Windows.Forms;

namespace Torrimex.PanelInstruments
{
    public class Gauge360 : GaugeCircular
    {

        public Gauge360() : base()
        {
            this.CircularGauges[0].Scales[0].StartAngle = 180;
            this.CircularGauges[0].Scales[0].SweepAngle = 360;
            // Raising the maximum from the base class's 240 to 360 makes one scale unit equal one
            // degree of sweep.
            this.CircularGauges[0].Scales[0].Maximum = 360;
            // This switches off the Dundas pointer dampening that the base class turns on. The
            // _dampingFactor path in the Value setter still works as before.
            this.CircularGauges[0].Pointers[0].DampeningEnabled = false;
            this.Name = "GaugeNavsuite360";
        }

        public override string Value
        {
            get
            {
                return this.CircularGauges["Default"].Pointers["Default"].Value.ToString();
            }
            set
            {
                string display;
                // For example, "045°T" becomes "045". The cut is fixed at three characters, so it
                // assumes a zero-padded three-digit number in front of the degree sign.
                if (value.Contains("°"))
                {
                    display = value.Substring(0, 3);
                }
                else
                {
                    display = value;
                }

                if (_dampingFactor > 0.0)
                {
                    _dampedValue = display;
                }
                else
                {
                    SetValue(display);
                }
            }
        }
        protected override void SetDampedValue(object sender, EventArgs e)
        {
            SetValue(_dampedValue);
        }
        /// <summary>
        /// Unlike Gauge240 there is no numeric readout, so a failed parse only hides the needle and
        /// the last good position stays.
        /// </summary>
        private void SetValue(string prValue)
        {
            double theValue = 0;
            if (double.TryParse(prValue, System.Globalization.NumberStyles.Float, Torrimex.Toolkit.LanguageTranslation.LT.NumberFmt, out theValue))
            {
                this.CircularGauges["Default"].Pointers["Default"].Value = theValue;
                this.CircularGauges["Default"].Pointers["Default"].Visible = true;

            }
            else
            {
                //data display error
                this.CircularGauges["Default"].Pointers["Default"].Visible = false;
            }
        }
    }
}
