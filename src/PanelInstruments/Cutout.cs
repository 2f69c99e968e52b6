/*
 * Holds a cutout's integer ID and its location and size as public fields.
 */
using System.Drawing;

namespace Torrimex.PanelInstruments
{
    public class Cutout
    {
        public int ID;
        public Point Location;
        public Size Size;

        public Cutout()
        {
        }
    }
}
