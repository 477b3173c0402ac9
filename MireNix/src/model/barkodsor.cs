/*
 * Holds a single integer barkodno value, with no behaviour.
 */
namespace MireNix.model
{
    public class barkodsor
    {
        public int barkodno { get; set; }
    }
}
