/*
 * Serializable value type pairing a device's relative position with its parent device's position;
 * as a struct it is copied on assignment, and both values default to 0.
 */
using System;

namespace PDI_SercosVisu.SercosVisu
{
    //Zusammengestzte Struktur bestehend aus Relativeposition und Referenzdeviceposition

    [Serializable]
    public struct SercosLocation
    {
        int relativePosition;
        int parentDevicePosition;

        public int RelativePosition
        {
            get { return relativePosition; }
            set { relativePosition = value; }
        }

        public int ParentDevicePosition
        {
            get { return parentDevicePosition; }
            set { parentDevicePosition = value; }
        }
    }
}
