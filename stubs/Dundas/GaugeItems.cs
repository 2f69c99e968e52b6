// Stand-in for the Dundas gauge library (Dundas.Gauges.WinControl): the parts of a gauge
// (circular gauges, pointers, ranges, scales, labels, numeric indicators), their settings
// objects and the named collections that hold them. Values are kept as set; a change to
// anything that is drawn repaints the owning GaugeContainer.

using System;
using System.Collections.Generic;
using System.Drawing;

namespace Dundas.Gauges.WinControl
{
    #region Base types and collection

    /// <summary>
    /// Base of every gauge part: knows its owner (a container or another part) so that a
    /// change can repaint the GaugeContainer it ends up in.
    /// </summary>
    public abstract class GaugeObject
    {
        /// <summary>The GaugeContainer or GaugeObject this part belongs to (null while loose).</summary>
        internal object Owner { get; set; }

        /// <summary>Repaints the owning container, if there is one yet (found up the owner chain).</summary>
        internal void Changed()
        {
            object owner = Owner;
            while (owner is GaugeObject)
            {
                owner = ((GaugeObject)owner).Owner;
            }
            GaugeContainer container = owner as GaugeContainer;
            if (container != null)
            {
                container.RequestRepaint();
            }
        }
    }

    /// <summary>
    /// A gauge part that is found in its collection by Name.
    /// </summary>
    public abstract class GaugeItem : GaugeObject
    {
        public string Name { get; set; } = string.Empty;
    }

    /// <summary>
    /// A list of gauge parts with Add, an index and a by-name indexer. Adding an item makes
    /// the collection's owner the item's owner.
    /// </summary>
    public class GaugeItemCollection<T> where T : GaugeItem
    {
        private readonly object _owner;
        private readonly List<T> _items = new List<T>();

        internal GaugeItemCollection(object prOwner)
        {
            _owner = prOwner;
        }

        /// <summary>The items in order, for painting.</summary>
        internal List<T> Items { get { return _items; } }

        public T this[int prIndex] { get { return _items[prIndex]; } }

        /// <summary>The item whose Name is prName; throws ArgumentException when there is none.</summary>
        public T this[string prName]
        {
            get
            {
                T item = Find(prName);
                if (item == null)
                {
                    throw new ArgumentException("No gauge item named '" + prName + "'.", "prName");
                }
                return item;
            }
        }

        public void Add(T prItem)
        {
            if (prItem == null)
            {
                throw new ArgumentNullException("prItem");
            }
            prItem.Owner = _owner;
            _items.Add(prItem);
            prItem.Changed();
        }

        internal T Find(string prName)
        {
            return _items.Find(item => item.Name == prName);
        }
    }

    /// <summary>
    /// A position in percent of the parent's size; X and Y can be set one by one.
    /// </summary>
    public class GaugeLocation
    {
        internal GaugeLocation(float prX, float prY) { X = prX; Y = prY; }

        public float X { get; set; }
        public float Y { get; set; }
    }

    /// <summary>
    /// A size in percent of the parent's size; Width and Height can be set one by one.
    /// </summary>
    public class GaugeSize
    {
        internal GaugeSize(float prWidth, float prHeight) { Width = prWidth; Height = prHeight; }

        public float Width { get; set; }
        public float Height { get; set; }
    }

    #endregion

    #region Frame and scale settings

    /// <summary>
    /// The frame painted behind a container or a circular gauge. FrameWidth is in percent of
    /// the smaller side; BorderWidth is in pixels.
    /// </summary>
    public class BackFrame : GaugeObject
    {
        private Color _backColor = Color.Empty;
        private Color _frameColor = Color.Empty;
        private Color _borderColor = Color.Empty;
        private int _borderWidth;
        private float _frameWidth;
        private BackFrameShape _frameShape = BackFrameShape.Circular;

        internal BackFrame(object prOwner) { Owner = prOwner; }

        public Color BackColor { get { return _backColor; } set { _backColor = value; Changed(); } }
        public Color FrameColor { get { return _frameColor; } set { _frameColor = value; Changed(); } }
        public Color BorderColor { get { return _borderColor; } set { _borderColor = value; Changed(); } }
        public int BorderWidth { get { return _borderWidth; } set { _borderWidth = value; Changed(); } }
        public float FrameWidth { get { return _frameWidth; } set { _frameWidth = value; Changed(); } }
        public BackFrameShape FrameShape { get { return _frameShape; } set { _frameShape = value; Changed(); } }
        public GradientType BackGradientType { get; set; }
        public GradientType FrameGradientType { get; set; }
        public BackFrameStyle FrameStyle { get; set; }
        public float ShadowOffset { get; set; }
    }

    /// <summary>
    /// How the numbers of a scale are shown (kept; the stand-in draws no scale labels).
    /// </summary>
    public class ScaleLabelStyle : GaugeObject
    {
        internal ScaleLabelStyle(object prOwner) { Owner = prOwner; }

        public double Interval { get; set; } = 10;
        public Color TextColor { get; set; }
        public Font Font { get; set; } = SystemFonts.DefaultFont;
        public string FormatString { get; set; } = string.Empty;
        public bool RotateLabels { get; set; }
    }

    /// <summary>
    /// Major or minor tick marks of a scale (kept; the stand-in draws no ticks).
    /// </summary>
    public class TickMark : GaugeObject
    {
        internal TickMark(object prOwner) { Owner = prOwner; }

        public double Interval { get; set; }
        public int BorderWidth { get; set; }
        public Color FillColor { get; set; }
        public float Length { get; set; }
        public MarkerStyle Shape { get; set; }
        public float Width { get; set; }
    }

    #endregion

    #region Circular gauge parts

    /// <summary>
    /// A round gauge: a frame, scales, ranges and pointers. Location and Size are in percent
    /// of the container, PivotPoint in percent of the gauge.
    /// </summary>
    public class CircularGauge : GaugeItem
    {
        public CircularGauge()
        {
            BackFrame = new BackFrame(this);
            Pointers = new GaugeItemCollection<CircularPointer>(this);
            Ranges = new GaugeItemCollection<CircularRange>(this);
            Scales = new GaugeItemCollection<CircularScale>(this);
        }

        public BackFrame BackFrame { get; private set; }
        public GaugeLocation Location { get; } = new GaugeLocation(0, 0);
        public GaugeSize Size { get; } = new GaugeSize(100, 100);
        public GaugeLocation PivotPoint { get; } = new GaugeLocation(50, 50);
        public GaugeItemCollection<CircularPointer> Pointers { get; private set; }
        public GaugeItemCollection<CircularRange> Ranges { get; private set; }
        public GaugeItemCollection<CircularScale> Scales { get; private set; }
    }

    /// <summary>
    /// The scale of a circular gauge. Angles are in degrees, 0 = straight down, clockwise;
    /// Radius is in percent of the gauge's smaller side.
    /// </summary>
    public class CircularScale : GaugeItem
    {
        private double _minimum;
        private double _maximum = 100;
        private float _startAngle;
        private float _sweepAngle = 360;
        private float _radius = 40;

        public CircularScale()
        {
            LabelStyle = new ScaleLabelStyle(this);
            MajorTickMark = new TickMark(this);
            MinorTickMark = new TickMark(this);
        }

        public double Minimum { get { return _minimum; } set { _minimum = value; Changed(); } }
        public double Maximum { get { return _maximum; } set { _maximum = value; Changed(); } }
        public float StartAngle { get { return _startAngle; } set { _startAngle = value; Changed(); } }
        public float SweepAngle { get { return _sweepAngle; } set { _sweepAngle = value; Changed(); } }
        public float Radius { get { return _radius; } set { _radius = value; Changed(); } }
        public float Width { get; set; }
        public int BorderWidth { get; set; }
        public Color FillColor { get; set; }
        public Color FillGradientEndColor { get; set; }
        public GradientType FillGradientType { get; set; }
        public ScaleLabelStyle LabelStyle { get; private set; }
        public TickMark MajorTickMark { get; private set; }
        public TickMark MinorTickMark { get; private set; }

        /// <summary>The Dundas angle (0 = down, clockwise) at which prValue sits, clamped to the scale.</summary>
        internal float AngleOf(double prValue)
        {
            double span = _maximum - _minimum;
            double fraction = span == 0 ? 0 : (prValue - _minimum) / span;
            fraction = Math.Max(0, Math.Min(1, fraction));
            return (float)(_startAngle + fraction * _sweepAngle);
        }
    }

    /// <summary>
    /// The needle of a circular gauge, drawn from the pivot at the angle of Value on the
    /// gauge's first scale. Width and DistanceFromScale are in percent of the scale radius.
    /// </summary>
    public class CircularPointer : GaugeItem
    {
        private double _value;
        private bool _visible = true;
        private Color _fillColor = Color.Red;
        private float _width = 5;
        private float _distanceFromScale;

        public double Value { get { return _value; } set { _value = value; Changed(); } }
        public bool Visible { get { return _visible; } set { _visible = value; Changed(); } }
        public Color FillColor { get { return _fillColor; } set { _fillColor = value; Changed(); } }
        public float Width { get { return _width; } set { _width = value; Changed(); } }
        public float DistanceFromScale { get { return _distanceFromScale; } set { _distanceFromScale = value; Changed(); } }
        public bool DampeningEnabled { get; set; }
        public Color FillGradientEndColor { get; set; }
        public Color CapFillColor { get; set; }
        public Color CapFillGradientEndColor { get; set; }
        public GradientType CapFillGradientType { get; set; }
        public bool CapReflection { get; set; }
        public float CapWidth { get; set; }
        public NeedleStyle NeedleStyle { get; set; }
        public Placement Placement { get; set; }
        public float ShadowOffset { get; set; }
    }

    /// <summary>
    /// A coloured band along the scale from StartValue to EndValue, drawn inside the scale.
    /// Widths and DistanceFromScale are in percent of the scale radius.
    /// </summary>
    public class CircularRange : GaugeItem
    {
        private double _startValue;
        private double _endValue;
        private bool _visible = true;
        private Color _fillColor = Color.Red;
        private float _startWidth = 10;
        private float _endWidth = 10;
        private float _distanceFromScale;

        public double StartValue { get { return _startValue; } set { _startValue = value; Changed(); } }
        public double EndValue { get { return _endValue; } set { _endValue = value; Changed(); } }
        public bool Visible { get { return _visible; } set { _visible = value; Changed(); } }
        public Color FillColor { get { return _fillColor; } set { _fillColor = value; Changed(); } }
        public float StartWidth { get { return _startWidth; } set { _startWidth = value; Changed(); } }
        public float EndWidth { get { return _endWidth; } set { _endWidth = value; Changed(); } }
        public float DistanceFromScale { get { return _distanceFromScale; } set { _distanceFromScale = value; Changed(); } }
        public RangeGradientType FillGradientType { get; set; }
        public Color InRangeLabelColor { get; set; }
        public Color InRangeTickMarkColor { get; set; }
    }

    #endregion

    #region Labels and numeric indicators

    /// <summary>
    /// A text in a rectangle (percent of its parent: the container, or the circular gauge
    /// named by Parent "CircularGauges.Name"). The font is shrunk when the text does not fit.
    /// </summary>
    public class GaugeLabel : GaugeItem
    {
        private string _text = string.Empty;
        private Font _font = SystemFonts.DefaultFont;
        private Color _textColor = Color.Black;
        private ContentAlignment _textAlignment = ContentAlignment.TopLeft;
        private Color _backColor = Color.Empty;
        private Color _borderColor = Color.Empty;

        public string Text { get { return _text; } set { _text = value; Changed(); } }
        public Font Font { get { return _font; } set { _font = value; Changed(); } }
        public Color TextColor { get { return _textColor; } set { _textColor = value; Changed(); } }
        public ContentAlignment TextAlignment { get { return _textAlignment; } set { _textAlignment = value; Changed(); } }
        public Color BackColor { get { return _backColor; } set { _backColor = value; Changed(); } }
        public Color BorderColor { get { return _borderColor; } set { _borderColor = value; Changed(); } }
        public Color BackGradientEndColor { get; set; }
        public GaugeLocation Location { get; } = new GaugeLocation(0, 0);
        public GaugeSize Size { get; } = new GaugeSize(100, 100);
        public string Parent { get; set; } = string.Empty;
    }

    /// <summary>
    /// A box showing Value with Decimals decimals, DigitColor on BackColor. Location and
    /// Size are in percent of its parent, as for GaugeLabel.
    /// </summary>
    public class NumericIndicator : GaugeItem
    {
        private double _value;
        private int _decimals;
        private Color _backColor = Color.Black;
        private Color _digitColor = Color.Lime;
        private bool _showDecimalPoint = true;

        public double Value { get { return _value; } set { _value = value; Changed(); } }
        public int Decimals { get { return _decimals; } set { _decimals = value; Changed(); } }
        public Color BackColor { get { return _backColor; } set { _backColor = value; Changed(); } }
        public Color DigitColor { get { return _digitColor; } set { _digitColor = value; Changed(); } }
        public bool ShowDecimalPoint { get { return _showDecimalPoint; } set { _showDecimalPoint = value; Changed(); } }
        public Color BackGradientEndColor { get; set; }
        public GradientType BackGradientType { get; set; }
        public Color DecimalColor { get; set; }
        public Color LedDimColor { get; set; }
        public Color SeparatorColor { get; set; }
        public NumericIndicatorStyle IndicatorStyle { get; set; }
        public float ShadowOffset { get; set; }
        public GaugeLocation Location { get; } = new GaugeLocation(0, 0);
        public GaugeSize Size { get; } = new GaugeSize(100, 100);
        public string Parent { get; set; } = string.Empty;
    }

    #endregion
}
