/*
 * Starts from the phone that the shared fixture opened once and checks the first screens: the main
 * page's menu, the settings page with the file it writes and reads back, and a demo sign-in
 * followed by a scan. Each test reaches its page through the Kullanim helpers, which go back to
 * the main page first, so no test depends on where an earlier one left the phone.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using MireNix.Droid;
using MireNix.Droid.bilgi;
using Telefon;
using Xamarin.Forms;
using Xunit;
using static MireNix.Tests.Kullanim;

namespace MireNix.Tests
{
    public class BaslangicTestleri : TelefonTesti
    {
        [Fact]
        public void MainActivity_ile_acilan_uygulama_Ana_Sayfayi_bes_ogesiyle_gosterir()
        {
            Assert.IsType<MainActivity>(Kurulum.Aktivite);
            AnaSayfa();
            Assert.Equal("=== Ana Sayfa ===", Ekran.Goster().Split('\n')[0].Trim());
            Assert.Equal(new[] { "Yeni Stok Ekle", "Stok Resim Ekle", "Barkod Okut", "Sayım", "Ayarlar" }, Satirlar());
        }

        [Fact]
        public void Ayarlar_adresi_ve_portu_Bilgi_ile_saklar_ve_Yukle_onlari_geri_okur()
        {
            string port = Kurulum.Port.ToString();
            Menu("Ayarlar");
            // The spaces are typed on purpose, since the file assertions below expect trimmed
            // values. Saving the real stub port keeps the shared settings file pointed at the
            // stock server for later tests.
            Ekran.Yaz(Oge<Entry>("txtip"), " 127.0.0.1 ");
            Ekran.Yaz(Oge<Entry>("txtport"), port + " ");
            Assert.Contains("[Bilgi] Kayıt Yapıldı ! [Tamam]", Ekran.Dokun(Oge<Button>("kaydettus")));
            string dosya = File.ReadAllText(new Bilgi().GetYol());
            Assert.Contains("\"ip\":\"127.0.0.1\"", dosya);
            Assert.Contains($"\"port\":\"{port}\"", dosya);

            // A restarted phone starts with the defaults and a new HttpClient, then loads the file.
            genelayar.client = new HttpClient();
            genelayar.ip = "192.168.1.105";
            genelayar.port = "8080";
            genelayar.Yukle();
            Assert.Equal("127.0.0.1", genelayar.ip);
            Assert.Equal(port, genelayar.port);
            Menu("Ayarlar");
            Assert.Equal("127.0.0.1", Oge<Entry>("txtip").Text);
            Assert.Equal(port, Oge<Entry>("txtport").Text);
        }

        [Fact]
        public void Demo_sunucusuz_girer_bos_sifre_reddedilir_ve_Barkod_Okut_okunan_kodu_listeler()
        {
            // The empty password is refused while the app stays on the sign-in page, still signed
            // out.
            string cikti = GirisYap("demo", "");
            Assert.Contains("[Hata] Şifre Boş Olamaz  [Vazgeç]", cikti);
            Assert.IsType<formgiris>(Ekran.Sayfa);
            Assert.False(genelayar.girildimi);

            Ekran.Yaz(Oge<Entry>("txtsifre"), "Demo");
            Assert.Contains("[Bilgi] Giriş Başarılı [Tamam]", Ekran.Dokun(Oge<Button>("giristus")));
            Assert.True(genelayar.demo);

            // Taken as a count rather than assumed zero, because other tests in the shared fixture
            // post scans to the same server.
            int sunucudakiler = Kurulum.Veri.okutulanlar.Count;
            Menu("Barkod Okut");
            Assert.IsType<formokut>(Ekran.Sayfa);
            Ekran.Dokun(Oge<Button>("barkodtus"));
            Assert.Contains("Hoparlör", Okut("4001"));
            Assert.Equal("Barkod Okut (1)", Ekran.Sayfa.Title);
            Assert.Equal(new[] { "4001" }, Satirlar());
            // Demo mode lists the code without posting it.
            Assert.Equal(sunucudakiler, Kurulum.Veri.okutulanlar.Count);
        }
    }
}
