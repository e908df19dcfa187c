/*
 * Groups one aircraft's state: a unit string, a selected value, a radio list, the ADF block and
 * the Mi8 fields.
 */
using System.Collections.Generic;

namespace tormeria
{
    public class AircraftData
    {
        public string unit = "";
        public int selected = 0;
        public List<Radios> radios = new List<Radios> { };
        public Adf adf = new Adf();
        public Mi8 mi8 = new Mi8();
    }
}
