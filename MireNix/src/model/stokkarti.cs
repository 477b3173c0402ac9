/*
 * Pairs two integers, stokno and barkodno, with no logic.
 */
namespace MireNix.model
{
    public class stokkarti
    {
        public int stokno { get; set; }
        public int barkodno { get; set; }
    }
}
