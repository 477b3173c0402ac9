/*
 * Result record holding an integer sonuc, two strings that start empty, and depono, which defaults
 * to 1 when not assigned.
 */
namespace MireNix.model
{
    public class kullanicisonuc
    {
        public int sonuc { get; set; }
        public string degistirme { get; set; } = "";
        public string gorme { get; set; } = "";

        public int depono { get; set; } = 1;
    }
}
