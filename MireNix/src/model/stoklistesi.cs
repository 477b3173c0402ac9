/*
 * Display row for a stock item, with string fields that start empty and two computed properties.
 * One builds a combined code label; the other picks a local demo picture or a non-cached image
 * from the server.
 */
using System;
using Xamarin.Forms;

namespace MireNix.model
{
    public class stoklistesi
    {
        public string StokNo { get; set; } = "";
        public string BarkodNo { get; set; } = "";
        public string Adi { get; set; } = "";
        public string Kod { get; set; } = "";
        public string Departman { get; set; } = "";
        public string kodlar
        {
            get
            {
                // For example, Barkod "869" and Kod "A1" give "869 | A1".
                return Barkod + " | " + Kod;
            }
        }
        public string Barkod { get; set; } = "";
        public string Raf { get; set; } = "";
        public string EkBarkod { get; set; } = "";

        public double kalan { get; set; }

        public ImageSource resimyol2
        {
            get
            {
                if (genelayar.demo)
                {
                    string resim = "elma.png";
                    // int.Parse throws when StokNo is not numeric. The test for 2 runs after the
                    // test for 3, so it wins: StokNo 6 gives domates.png, 9 gives armut.png and 7
                    // keeps elma.png.
                    if (int.Parse(StokNo) % 3 == 0)
                        resim = "armut.png";
                    if (int.Parse(StokNo) % 2 == 0)
                        resim = "domates.png";
                    return ImageSource.FromFile(resim);
                }
                else
                {
                    // With caching disabled, each load of this source requests the image from the
                    // resim endpoint again for the current StokNo.
                    return new UriImageSource
                    {
                        Uri = new Uri(genelayar.yol + "resim?stokno=" + StokNo),
                        CachingEnabled = false
                    };
                }
            }
        }
    }
}
