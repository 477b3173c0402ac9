/*
 * Sign-in page that checks the two entries and accepts a fixed demo pair locally. Any other pair
 * is posted as form data to the server's kullanici endpoint, and the JSON reply is read into
 * kullanicisonuc. Only a sonuc of 1 signs the user in: the name, password, depono and remember
 * flag are stored in genelayar and genelayar.Sakla is called. Both success paths pop this page off
 * the navigation stack.
 */
using MireNix.model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MireNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class formgiris : ContentPage
    {
        public formgiris()
        {
            InitializeComponent();

            txtkullanici.Text = "";
            txtsifre.Text = "";

            // The entries start empty and are filled from genelayar only when the remember flag
            // was set.
            if (genelayar.sakla)
            {
                txtkullanici.Text = genelayar.kullaniciadi;
                txtsifre.Text = genelayar.kullanicisifre;
                sakla.IsChecked = genelayar.sakla;
            }
        }


        /// <summary>
        /// Shows and starts the spinner, sets IsBusy and hides the input area bolge;
        /// YukleniyorGizle reverses each of these four settings.
        /// </summary>
        private void YukleniyorGoster()
        {

            yukleniyor.IsVisible = true;
            yukleniyor.IsRunning = true;
            this.IsBusy = true;
            bolge.IsVisible = false;
        }

        private void YukleniyorGizle()
        {
            yukleniyor.IsVisible = false;
            yukleniyor.IsRunning = false;
            this.IsBusy = false;
            bolge.IsVisible = true;
        }


        private async Task<bool> Kontrol()
        {

            // The password is checked before the user name, so when both are empty only the
            // password alert appears; text made only of spaces counts as empty because of Trim.
            if (string.IsNullOrEmpty(txtsifre.Text.Trim()))
            {
                await DisplayAlert("Hata", "Şifre Boş Olamaz ", "Vazgeç");
                return false; 
            }



            if (string.IsNullOrEmpty(txtkullanici.Text.Trim()))
            {
                await DisplayAlert("Hata", "Kullanıcı Boş Olamaz ", "Vazgeç");
                return false;
            }


            return true;
        }

        private async Task<string> GirisYap()
        {
            string sonuc = "";
            // This is only a seed value: it is overwritten by the reply body, and the catch block
            // returns its own literal, so it never reaches the return directly.
            string varsayilan = "{\"sonuc\":0,\"degistirme\":\"HAYIR\",\"gorme\":\"HAYIR\"}";
            var postData = new List<KeyValuePair<string, string>>();

            postData.Add(new KeyValuePair<string, string>("adi", txtkullanici.Text.Trim()));
            postData.Add(new KeyValuePair<string, string>("sifre", txtsifre.Text.Trim()));


            HttpContent httpContent = new FormUrlEncodedContent(postData);
            try
            {

                // The URL is a plain concatenation of genelayar.yol and kullanici with no
                // separator added, and the fields adi and sifre are sent trimmed.
                var cevap = await genelayar.client.PostAsync(genelayar.yol + "kullanici", httpContent);
                // An error status throws here, so an error page is reported below and never reaches
                // the deserializer.
                cevap.EnsureSuccessStatusCode();
                varsayilan = cevap.Content.ReadAsStringAsync().Result;
                sonuc = varsayilan;
                

            }
            catch (Exception ex)
            {
                await DisplayAlert("Hata", "Hata Oluştu !\n" + ex.Message, "Tamam");
                // On a network failure or an error status the caller gets a body with the result set
                // to zero, so sign-in fails after the error alert.
                sonuc = "{\"sonuc\":0,\"degistirme\":\"HAYIR\",\"gorme\":\"HAYIR\"}";
            }

            return sonuc;
        }

        private async Task<bool> Demomu()
        {
            // The match ignores case and surrounding spaces, so for example " Demo " with "DEMO"
            // counts as the demo pair.
            if(txtkullanici.Text.ToLower().Trim()=="demo" &&
               txtsifre.Text.ToLower().Trim() == "demo")
            {
                return true;
            }

            return false;

        }

        private async void giristus_Clicked(object sender, EventArgs e)
        {
            bool kontrol=await Kontrol();

            if (!kontrol)
            {
                return;
            }

            // The demo path sets genelayar.demo and skips both the server call and
            // genelayar.Sakla, so depono and the remember flag keep their earlier values.
            if (await Demomu())
            {
                genelayar.demo = true;
                genelayar.girildimi = true;
                genelayar.kullaniciadi = txtkullanici.Text.Trim();
                genelayar.kullanicisifre = txtsifre.Text.Trim();
                await DisplayAlert("Bilgi", "Giriş Başarılı", "Tamam");
                await Navigation.PopAsync();
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                YukleniyorGoster();

            });
            string varsayilan = await GirisYap();

            Device.BeginInvokeOnMainThread(() =>
            {
                YukleniyorGizle();

            });


            kullanicisonuc sonuclar = JsonConvert.DeserializeObject<kullanicisonuc>(varsayilan);


            // A null result, as from an empty body or a literal null, gets the same
            // wrong-credentials alert as any sonuc other than 1.
            if (sonuclar == null)
            {
                await DisplayAlert("Hata", "Kullanıcı adı veya şifresi yanlış", "Tamam");
            }
            else
            {
                if (sonuclar.sonuc != 1)
                {
                    await DisplayAlert("Hata", "Kullanıcı adı veya şifresi yanlış", "Tamam");
                }
                else
                {
                    genelayar.girildimi = true;
                    genelayar.kullaniciadi = txtkullanici.Text.Trim();
                    genelayar.kullanicisifre = txtsifre.Text.Trim();
                    genelayar.depono = sonuclar.depono;
                    // The remember flag is taken from the checkbox only after a successful server
                    // sign-in, before genelayar.Sakla is called.
                    genelayar.sakla = sakla.IsChecked;
                    genelayar.Sakla();
                    await DisplayAlert("Bilgi", "Giriş Başarılı", "Tamam");
                    await Navigation.PopAsync();
                }
            }

        }
    }
}
