/*
 * Empty attribute with no data, visible only within this assembly.
 */
using System;

namespace Torrimex.PanelInstruments
{
    internal class PersistedProperty : Attribute
    {
        public PersistedProperty()
        {
        }
    }
}
