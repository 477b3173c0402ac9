/*
 * Pairs an error flag with a message that starts as an empty string.
 */
namespace MireNix.model
{
    public class donusbilgisi
    {
        public bool hata { get; set; }
        public string mesaj { get; set; } = "";
    }
}
