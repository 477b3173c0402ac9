/*
 * Holds one barkod string that starts empty rather than null.
 */
namespace MireNix.model
{
    public class okutlistesi
    {
        public string barkod { get; set; } = "";
    }
}
