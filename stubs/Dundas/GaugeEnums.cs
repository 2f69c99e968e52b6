// Stand-in for the Dundas gauge library (Dundas.Gauges.WinControl): the enumerations the
// Navsuite gauges name, with only the values they use.

namespace Dundas.Gauges.WinControl
{
    /// <summary>How a surface is shaded. The stand-in paints plain colours and ignores gradients.</summary>
    public enum GradientType { None, LeftRight }

    /// <summary>Outline of a back frame: an ellipse for Circular, a rectangle otherwise.</summary>
    public enum BackFrameShape { Circular, RoundedRectangular }

    /// <summary>Look of a back frame (kept, not used by the stand-in's painting).</summary>
    public enum BackFrameStyle { Simple, WithOutPanel }

    /// <summary>Needle shape of a circular pointer (the stand-in draws every needle as a line).</summary>
    public enum NeedleStyle { ArrowWithTails }

    /// <summary>Where a pointer sits relative to its scale (kept; pointers are drawn inside).</summary>
    public enum Placement { Inside }

    /// <summary>How a range is shaded. The stand-in paints plain colours.</summary>
    public enum RangeGradientType { None }

    /// <summary>Shape of a tick mark (tick marks are not drawn by the stand-in).</summary>
    public enum MarkerStyle { Wedge }

    /// <summary>Look of a numeric indicator (the stand-in draws plain text digits).</summary>
    public enum NumericIndicatorStyle { Digital }
}
