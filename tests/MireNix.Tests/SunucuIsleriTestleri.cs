/*
 * Checks the pages that talk to the stock server against the stub's in-memory data: sign-in and
 * remembering it, the rights checks behind menu items, posting scans, and finding and saving stock
 * cards. BarkodBul signs in as yonetici, opens the new-stock form and enters a barcode. That fills
 * the form from the server's card for the barcode, or from an empty card. The tests share the
 * fixture's data and settings, so card counts and new stock numbers are checked relative to what
 * is already there.
 */
using System.IO;
using System.Linq;
using MireNix.Droid.bilgi;
using Telefon;
using Xamarin.Forms;
using Xunit;
using static MireNix.Tests.Kullanim;

namespace MireNix.Tests
{
    public class SunucuIsleriTestleri : TelefonTesti
    {
        [Fact]
        public void Giris_dogru_sifreyle_deposunu_alir_ve_beni_hatirla_ile_saklar_yanlis_sifre_reddedilir()
        {
            string cikti = GirisYap("yonetici", "yanlis");
            Assert.Contains("[Hata] Kullanıcı adı veya şifresi yanlış [Tamam]", cikti);
            Assert.False(genelayar.girildimi);
            Ekran.Yaz(Oge<Entry>("txtsifre"), "1234");
            // With the right password but the error server, the app shows the same
            // wrong-credentials message as for a rejected password and stays signed out.
            cikti = HataSayfasiyla(() => Ekran.Dokun(Oge<Button>("giristus")));
            Assert.Contains("[Hata] Hata Oluştu !", cikti);
            Assert.Contains("[Hata] Kullanıcı adı veya şifresi yanlış [Tamam]", cikti);
            Assert.False(genelayar.girildimi);

            var hatirla = Oge<CheckBox>("sakla");
            // A tap toggles the box, so it is tapped only when not already ticked; this leaves it
            // ticked whatever state the page started in.
            if (!hatirla.IsChecked)
            {
                Ekran.Dokun(hatirla);
            }
            Assert.Contains("[Bilgi] Giriş Başarılı [Tamam]", Ekran.Dokun(Oge<Button>("giristus")));
            Assert.True(genelayar.girildimi);
            // Depot 2 comes from the server's user record for yonetici.
            Assert.Equal(2, genelayar.depono);
            string ayar = File.ReadAllText(new Bilgi().GetYol());
            Assert.Contains("\"kullaniciadi\":\"yonetici\"", ayar);
            Assert.Contains("\"kullanicisifre\":\"1234\"", ayar);
            Assert.Contains("\"sakla\":true", ayar);
        }

        [Fact]
        public void Yetkisi_olmayan_kullanici_her_menu_ogesinde_kendi_uyarisini_gorur()
        {
            GirisYap("misafir", "1111");
            Assert.Contains("[Hata] Yeni Stok Ekleme İçin Yetkiniz Yok [Tamam]", Menu("Yeni Stok Ekle"));
            Assert.Contains("[Hata] Stok Değiştirme İçin Yetkiniz Yok [Tamam]", Menu("Stok Resim Ekle"));
            Assert.Contains("[Hata] Sayım İçin Yetkiniz Yok [Tamam]", Menu("Sayım"));
            Assert.IsType<MainPage>(Ekran.Sayfa);
        }

        [Fact]
        public void Barkod_Okut_iki_okumayi_sunucuya_kaydeder_ve_en_yenisi_ustte_listeler()
        {
            GirisYap("yonetici", "1234");
            // The speaker mark is already printed when the page opens and after each accepted
            // scan; the scan against the error server prints none.
            Assert.Contains("♪ Hoparlör", Menu("Barkod Okut"));
            Ekran.Dokun(Oge<Button>("barkodtus"));
            Assert.Contains("♪ Hoparlör", Okut("111"));
            Ekran.Dokun(Oge<Button>("barkodtus"));
            Assert.Contains("♪ Hoparlör", Okut("222"));
            Ekran.Dokun(Oge<Button>("barkodtus"));
            string cikti = HataSayfasiyla(() => Okut("333"));
            Assert.Contains("[Hata] Hata Oluştu !", cikti);
            Assert.DoesNotContain("Hoparlör", cikti);

            // Only the two accepted codes reach the server and the page's count, and the list puts
            // the latest first.
            Assert.Equal(new[] { "111", "222" }, Kurulum.Veri.okutulanlar.TakeLast(2));
            Assert.IsType<formokut>(Ekran.Sayfa);
            Assert.Equal("Barkod Okut (2)", Ekran.Sayfa.Title);
            Assert.Equal(new[] { "222", "111" }, Satirlar());
        }

        static string BarkodBul(string barkod)
        {
            GirisYap("yonetici", "1234");
            Menu("Yeni Stok Ekle");
            Assert.IsType<frmstok>(Ekran.Sayfa);
            Ekran.Yaz(Oge<Entry>("barkod"), barkod);
            return Ekran.Gir(Oge<Entry>("barkod"));
        }

        [Fact]
        public void Yeni_Stok_Ekle_kayitli_barkodla_formu_doldurur_ve_degisikligi_Turkce_buyuk_harfle_saklar()
        {
            BarkodBul("8690000000011");
            Assert.Equal("MANAV", Oge<Picker>("departmanlar").SelectedItem);
            // A failed lookup leaves no card: the pickers still change and saving is refused.
            Assert.Contains("[Hata] Hata Oluştu !", HataSayfasiyla(() => Ekran.Gir(Oge<Entry>("barkod"))));
            Ekran.Sec(Oge<Picker>("anakatagori"), 1);
            Ekran.Sec(Oge<Picker>("angruplar"), 1);
            // Saving with no card found is refused with the new-stock message instead of being
            // saved.
            Assert.Contains("[Bilgi] Yeni Stok Ekleme", Ekran.Dokun(Oge<Button>("kaydettusu")));

            Ekran.Yaz(Oge<Entry>("barkod"), "8690000000035");
            Ekran.Gir(Oge<Entry>("barkod"));
            Assert.Equal("SU-05", Oge<Entry>("kod").Text);
            Assert.Equal("DOĞAL KAYNAK SUYU 5 L", Oge<Entry>("adi").Text);
            Assert.Equal("GIDA", Oge<Picker>("anakatagori").SelectedItem);
            Assert.Equal("İÇECEK", Oge<Picker>("altkatagori").SelectedItem);
            Assert.Equal("ŞİŞE", Oge<Picker>("altgruplar").SelectedItem);
            Assert.Equal("KOLİ", Oge<Picker>("birimler").SelectedItem);

            var ana = Oge<Picker>("anakatagori");
            Ekran.Sec(ana, ana.Items.IndexOf("TEMİZLİK"));
            // Sub-categories are narrowed by main category from the server's sub=main pairs, so
            // TEMİZLİK leaves only DETERJAN and SABUN.
            Assert.Equal(new[] { "DETERJAN", "SABUN" }, Oge<Picker>("altkatagori").Items);

            Ekran.Yaz(Oge<Entry>("adi"), "  şişe su ");
            Ekran.Yaz(Oge<Entry>("raf"), "b-04");
            // The form sends stock number 3, so the stub replaces that card instead of adding one.
            Assert.Contains("[Bilgi] Kayıt Yapıldı [Kapat]", Ekran.Dokun(Oge<Button>("kaydettusu")));
            var kart = Kurulum.Veri.stoklar.Single(s => s.stokno == 3);
            // The name is trimmed and upper-cased with Turkish rules, so i becomes İ as in ŞİŞE.
            // DETERJAN is saved even though only the main category was changed.
            Assert.Equal("ŞİŞE SU", kart.adi);
            Assert.Equal("B-04", kart.ek6);
            Assert.Equal("TEMİZLİK", kart.anaKatagori);
            Assert.Equal("DETERJAN", kart.altKataGori);
        }

        [Fact]
        public void Yeni_Stok_Ekle_yeni_barkodu_yeni_kart_yapar_baska_kartin_kodunu_ve_bos_adi_reddeder()
        {
            BarkodBul("8697000000001");
            // An unknown barcode gets a card from the stub with stock number 0 and empty texts.
            Assert.Equal("", Oge<Entry>("kod").Text);
            Ekran.Yaz(Oge<Entry>("kod"), "çay-01");
            Ekran.Yaz(Oge<Entry>("adi"), "");
            Assert.Contains("[Hata] Adı alanı boş olamaz. [Kapat]", Ekran.Dokun(Oge<Button>("kaydettusu")));
            Ekran.Yaz(Oge<Entry>("adi"), "siyah çay");
            Assert.Contains("[Bilgi] Kayıt Yapıldı [Kapat]", Ekran.Dokun(Oge<Button>("kaydettusu")));
            var yeni = Kurulum.Veri.stoklar.Single(s => s.barkod == "8697000000001");
            // Stock number 0 makes the stub add the card with the highest number plus one: with
            // only cards 1 to 3 that is 4, and other tests may have added more.
            Assert.True(yeni.stokno > 3);
            Assert.Equal("ÇAY-01", yeni.kod);
            Assert.Equal("SİYAH ÇAY", yeni.adi);

            int kartlar = Kurulum.Veri.stoklar.Count;
            BarkodBul("8697000000002");
            // The code is upper-cased before it is sent, so it matches stock 1's ELMA-01 exactly
            // and the stub refuses the new card.
            Ekran.Yaz(Oge<Entry>("kod"), "elma-01");
            Ekran.Yaz(Oge<Entry>("adi"), "elma");
            string cikti = Ekran.Dokun(Oge<Button>("kaydettusu"));
            Assert.Contains("[Hata Oluştu] ELMA-01 kodu 1 numaralı stok kartında (ELMA AMASYA) kayıtlı. [Kapat]", cikti);
            Assert.Equal(kartlar, Kurulum.Veri.stoklar.Count);
        }
    }
}
