/*
 * Plain data holders for ADF state: a power flag, a selector, a signal value and a list of
 * frequencies.
 */
using System.Collections.Generic;

namespace tormeria
{
    public class adffreq
    {
        public double freq = 0.0;
    }

    public class Adf
    {
        public bool ison = false;
        public int selector = 0;
        public int signal = 0;
        public List<adffreq> adffreq = new List<adffreq> { };
    }
}
