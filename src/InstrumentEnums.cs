namespace Torrimex.Navsuite.Applications.Instrument
{
    /// <summary>
    /// The kinds of gauge the application can create.
    /// </summary>
    public enum SystemGaugeTypes
    {
        /// <summary>
        /// Member names double as the DefaultGaugeType text that DoConfigGaugeSetGaugeType compares
        /// against with Enum.GetName, so renaming a member changes which stored defaults match.
        /// </summary>
        Circular240,
        Circular360,
        Digital
    }

    /// <summary>
    /// The gauge kinds offered to the user; the analog kind is resolved to a
    /// <see cref="SystemGaugeTypes"/> by the channel's default gauge type.
    /// </summary>
    public enum UserSelectableGaugeTypes
    {
        Digital,
        Analog
    }

    /// <summary>
    /// The colour range of a dial gauge being configured.
    /// </summary>
    public enum DialGaugeRangeSelecter
    {
        /// <summary>
        /// Chooses which of the three DundasRangeN property groups a range menu action reads or
        /// writes.
        /// </summary>
        Range1,
        Range2,
        Range3
    }

    /// <summary>
    /// What the instrument area currently shows.
    /// </summary>
    public enum DashboardType
    {
        /// <summary>A panel with its gauges.</summary>
        Dashboard,
        /// <summary>The thumbnails of the selectable layouts.</summary>
        Selector,
        /// <summary>A panel being configured, with placeholders in the empty cutouts.</summary>
        Configurator
    }
}
