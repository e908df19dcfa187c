/*
 * Holds one radio's state: its name, frequency, channel and on flag, all defaulted.
 */
namespace tormeria
{
    public class Radios
    {
        public string name = "";
        public double freq = 0.0;
        public int channel = 0;
        public bool on = false;
    }
}
