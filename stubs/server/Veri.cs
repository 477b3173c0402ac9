// The stock server replacement's data: loaded from veri.json at start and kept in memory.
using System.Text.Json;
using MireNix.model;

namespace Sunucu
{
    public class Kullanici
    {
        public string adi { get; set; }
        public string sifre { get; set; }
        public int depono { get; set; }
        public bool sayim { get; set; }
        public bool stokekle { get; set; }
        public bool stokdegistir { get; set; }
        public bool degistirme { get; set; }
        public bool gorme { get; set; }
    }

    public class Sayim
    {
        public int depono { get; set; }
        public int stokno { get; set; }
        public string barkod { get; set; }
        public double adet { get; set; }
        public double onceadet { get; set; }
    }

    public class Veri
    {
        public List<Kullanici> kullanicilar { get; set; } = new();
        public List<gecicistok> stoklar { get; set; } = new();
        public List<string> anakatagoriler { get; set; } = new();
        /// <summary>Sub-category → its main category.</summary>
        public Dictionary<string, string> katagoriler { get; set; } = new();
        public List<string> departmanlar { get; set; } = new();
        public List<string> ozelkodlar { get; set; } = new();
        public List<string> anagruplar { get; set; } = new();
        /// <summary>Sub-group → its main group.</summary>
        public Dictionary<string, string> gruplar { get; set; } = new();
        public List<string> birimler { get; set; } = new();

        public List<string> okutulanlar { get; } = new();
        public Dictionary<int, byte[]> resimler { get; } = new();
        public List<Sayim> sayimlar { get; } = new();

        public static Veri Yukle(string dosya) => JsonSerializer.Deserialize<Veri>(File.ReadAllText(dosya));

        public double Kalan(int depono, int stokno) =>
            sayimlar.LastOrDefault(s => s.depono == depono && s.stokno == stokno)?.adet ?? 0;
    }
}
