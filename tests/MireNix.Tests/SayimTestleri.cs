/*
 * Walks a stock count from scanning a barcode to saving a quantity, then checks what the stub
 * server recorded and what the list shows. The signed-in user's depot is 2. The list's last column
 * is the server's last count for that depot and stock, which is 0 before any count.
 */
using System.Linq;
using Telefon;
using Xamarin.Forms;
using Xunit;
using static MireNix.Tests.Kullanim;

namespace MireNix.Tests
{
    public class SayimTestleri : TelefonTesti
    {
        [Fact]
        public void Sayim_okunan_barkodun_stogunu_listeler_ve_girilen_sayimi_depoya_kaydeder()
        {
            GirisYap("yonetici", "1234");
            Menu("Sayım");
            Assert.IsType<sayimsayfa>(Ekran.Sayfa);
            Ekran.Dokun(Ekran.Sayfa.ToolbarItems.Single());
            Okut("8690000000011");
            Assert.IsType<sayimsayfa>(Ekran.Sayfa);
            Assert.Equal("8690000000011", Oge<Entry>("txtbarkod").Text);
            Assert.Equal(new[] { "8690000000011 | ELMA-01  ELMA AMASYA  MANAV  0" }, Satirlar());

            Ekran.Satir(Oge<ListView>("ListViewStoklar"), 0);
            Assert.IsType<sayimgir>(Ekran.Sayfa);
            var adet = Oge<Entry>("txtsayim");
            var tus = Oge<Button>("btntus");
            Assert.Contains("[Hata] Lütfen 0' dan Büyük Sayı Giriniz [Tamam]", Ekran.Dokun(tus));
            Ekran.Yaz(adet, "abc");
            Assert.Contains("[Hata] Lütfen Geçerli Sayı Giriniz [Tamam]", Ekran.Dokun(tus));
            Ekran.Yaz(adet, "7.5");
            Assert.Contains("[Bilgi] Değişiklik Yapıldı [Tamam]", Ekran.Dokun(tus));
            // A second tap with the unchanged 7.5 gives the different-number error instead of a
            // new count.
            Assert.Contains("[Hata] Lütfen Farklı Sayı Giriniz [Tamam]", Ekran.Dokun(tus));

            var sayim = Kurulum.Veri.sayimlar.Last();
            Assert.Equal((2, 1, 7.5, 0.0), (sayim.depono, sayim.stokno, sayim.adet, sayim.onceadet));
            // Depot 3 has no count for stock 1, so counts are kept per depot.
            Assert.Equal(0, Kurulum.Veri.Kalan(3, 1));
            Ekran.Yaz(adet, "8");
            Assert.Contains("[Hata] Hata Oluştu !", HataSayfasiyla(() => Ekran.Dokun(tus)));

            Ekran.Geri();
            // The list shows 7.5, not the 8 whose send failed, and entering the barcode again asks
            // the server with the same result.
            Assert.Equal(new[] { "8690000000011 | ELMA-01  ELMA AMASYA  MANAV  7.5" }, Satirlar());
            Ekran.Gir(Oge<Entry>("txtbarkod"));
            Assert.Equal(new[] { "8690000000011 | ELMA-01  ELMA AMASYA  MANAV  7.5" }, Satirlar());
        }
    }
}
