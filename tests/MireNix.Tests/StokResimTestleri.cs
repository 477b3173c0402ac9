/*
 * Covers the page reached through the Stok Resim Ekle menu: searching the stock list, changing a
 * card's shelf and producer barcode, uploading a camera picture and the label-count entry.
 * DeterjaniAc signs in and opens the detergent card, stock number 2. ListedekiSatir then goes back
 * to the list and reads the refreshed row, so tests call the two in that order. Each error case
 * points the app at a failing server for one step and restores the port afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using MireNix.model;
using Telefon;
using Xamarin.Forms;
using Xunit;
using static MireNix.Tests.Kullanim;

namespace MireNix.Tests
{
    public class StokResimTestleri : TelefonTesti
    {
        static void DeterjaniAc()
        {
            GirisYap("yonetici", "1234");
            Menu("Stok Resim Ekle");
            Assert.IsType<listestok>(Ekran.Sayfa);
            // The stub matches the text as given against barcode, code and name, so finding the
            // one row shows the page drops the spaces; a card only filed under the DETERJAN
            // category would not match.
            Ekran.Yaz(Oge<Entry>("txtara"), " det ");
            Ekran.Gir(Oge<Entry>("txtara"));
            Assert.Equal(new[] { "8690000000028 | DET-04  ÇAMAŞIR DETERJANI 4 KG" }, Satirlar());
            Ekran.Satir(Oge<ListView>("ListViewStoklar"), 0);
            Assert.IsType<resimsayfa>(Ekran.Sayfa);
        }

        static stoklistesi ListedekiSatir()
        {
            Ekran.Geri();
            Assert.IsType<listestok>(Ekran.Sayfa);
            return Oge<ListView>("ListViewStoklar").ItemsSource.Cast<stoklistesi>().Single();
        }

        [Fact]
        public void Stok_Resim_Ekle_stoklari_listeler_ve_raf_ile_uretici_barkodu_degisikligi_listeye_doner()
        {
            GirisYap("yonetici", "1234");
            Menu("Stok Resim Ekle");
            Assert.Contains("8690000000011 | ELMA-01  ELMA AMASYA", Satirlar());
            // At least three rows rather than exactly three, since other tests in the shared
            // fixture add cards.
            Assert.True(Satirlar().Length >= 3);

            DeterjaniAc();
            Assert.Equal("8690000000028 | DET-04", Ekran.Sayfa.Title);
            Assert.Equal("C-12", Oge<Entry>("txtraf").Text);
            Ekran.Yaz(Oge<Entry>("txtraf"), "d-07");
            Assert.Contains("[Bilgi] Raf Değişti ! [Tamam]", Ekran.Dokun(Oge<Button>("btnrafdegistir")));
            Ekran.Yaz(Oge<Entry>("txtbarkod2"), "tr-999");
            Assert.Contains("[Bilgi] Barkod Değişti ! [Tamam]", Ekran.Dokun(Oge<Button>("btnbarkod")));
            var kart = Kurulum.Veri.stoklar.Single(s => s.stokno == 2);
            // Typed in lower case and stored in upper case through the stub's raf and ekbarkod
            // handlers, which write ek6 and ureticiKodu.
            Assert.Equal("D-07", kart.ek6);
            Assert.Equal("TR-999", kart.ureticiKodu);

            var satir = ListedekiSatir();
            Assert.Equal("D-07", satir.Raf);
            Assert.Equal("TR-999", satir.EkBarkod);
            Ekran.Satir(Oge<ListView>("ListViewStoklar"), 0);
            Assert.Equal("D-07", Oge<Entry>("txtraf").Text);
            Ekran.Yaz(Oge<Entry>("txtraf"), "e-01");
            Ekran.Yaz(Oge<Entry>("txtbarkod2"), "tr-000");
            string cikti = HataSayfasiyla(() => Ekran.Dokun(Oge<Button>("btnrafdegistir")) + Ekran.Dokun(Oge<Button>("btnbarkod")));
            Assert.DoesNotContain("Değişti !", cikti);
        }

        [Fact]
        public void Resim_Cek_kameranin_resmini_sunucuya_yukler_kamerasiz_telefonda_uyarir()
        {
            DeterjaniAc();
            Kamera.Resim = null;
            Assert.Contains("[Uyarı] :( Kamera Kullanılamıyor.. [OK]", Ekran.Dokun(Oge<Button>("CameraButton")));

            // Whatever bytes are written here must come back unchanged from the server below.
            byte[] resim = { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 4, 0xFF, 0xD9 };
            Kamera.Resim = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllBytes(Kamera.Resim, resim);
            string klasor = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "my_images");
            string[] reddedilen;
            try
            {
                Assert.Contains("[Hata] Hata Oluştu !", HataSayfasiyla(() => Ekran.Dokun(Oge<Button>("CameraButton"))));
                // The picture refused by the error server stays in my_images; Single needs no
                // other test to leave files there.
                reddedilen = Directory.GetFiles(klasor);
                Assert.Single(reddedilen);
                Assert.Contains("[Bilgi] Resim İşlendi [Tamam]", Ekran.Dokun(Oge<Button>("CameraButton")));
            }
            finally
            {
                File.Delete(Kamera.Resim);
                Kamera.Resim = null;
            }
            Assert.Equal(resim, Kurulum.Veri.resimler[2]);
            // The refreshed row's picture is the one the server now serves for that stock number.
            var resimyolu = Assert.IsType<UriImageSource>(ListedekiSatir().resimyol2).Uri;
            using (var istemci = new HttpClient())
            {
                Assert.Equal(resim, istemci.GetByteArrayAsync(resimyolu).Result);
                // Stock 3 has no uploaded picture, so the stub answers 404.
                var yok = istemci.GetAsync($"http://127.0.0.1:{Kurulum.Port}/resim?stokno=3").Result;
                Assert.Equal(HttpStatusCode.NotFound, yok.StatusCode);
            }
            // The uploaded copy is removed from the app's files; the one the server refused stays.
            Assert.Equal(reddedilen, Directory.GetFiles(klasor));
        }

        [Fact]
        public void Etiket_sayisi_sayi_olmayan_girisi_geri_alir()
        {
            DeterjaniAc();
            var etiket = Oge<Entry>("editetiketsayisi");
            // An entry with a non-digit is undone to the previous text, while clearing the field
            // is allowed.
            Ekran.Yaz(etiket, "12");
            Ekran.Yaz(etiket, "12a");
            Assert.Equal("12", etiket.Text);
            Ekran.Yaz(etiket, "");
            Assert.Equal("", etiket.Text);
        }

        [Fact]
        public void Sunucuya_ulasilamazsa_giris_ve_stok_aramasi_hata_gosterir()
        {
            DeterjaniAc();
            Ekran.Geri();
            string port = genelayar.port;
            // Port 1 is one the stub does not listen on; the finally restores the port so later
            // tests reach the server.
            genelayar.port = "1";
            try
            {
                Assert.Contains("[Hata] Hata Oluştu !", Ekran.Gir(Oge<Entry>("txtara")));
                string cikti = GirisYap("yonetici", "1234");
                Assert.Contains("[Hata] Hata Oluştu !", cikti);
                // A failed sign-in request shows both the general error and the wrong-credentials
                // message.
                Assert.Contains("[Hata] Kullanıcı adı veya şifresi yanlış [Tamam]", cikti);
                Assert.False(genelayar.girildimi);
            }
            finally
            {
                genelayar.port = port;
            }
        }
    }
}
