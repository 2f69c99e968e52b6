using System;

namespace Torrimex.PanelInstruments
{
    /// <summary>
    /// A cutout of a dashboard that the user can select: a gauge, a gauge placeholder
    /// or a thumbnail of the dashboard selector.
    /// </summary>
    public interface ICutout
    {
        /// <summary>
        /// Gets or sets whether the cutout is selected (shown by its selection colour).
        /// </summary>
        bool Selected { get; set; }

        /// <summary>
        /// Raised when the user selects the cutout (tick key or mouse click).
        /// </summary>
        event EventHandler SelectedEventHandler;
    }
}
