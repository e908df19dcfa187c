/*
 * Two integer state fields for the Mi8, both starting at zero.
 */
namespace tormeria
{
    public class Mi8
    {
        public int esbrSelector = 0;
        public int podvariant = 0;
    }
}
