/*
 * Shows one stock item's code, name and department with its current count, lets the user enter a
 * new count, and posts that count to the server's "sayimgir" endpoint as form data. The button
 * handler parses and checks the entry before handing it to SayimGir. SayimGir builds the form
 * fields from the held item and from the shared genelayar values: the HTTP client, the base path
 * and the depot number.
 */
using MireNix.model;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MireNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sayimgir : ContentPage
    {
        /// <summary>
        /// Item being counted; its kalan is overwritten with the new count only after a post that
        /// the server accepted, so a repeat on this page compares against the last sent value.
        /// </summary>
        stoklistesi gelenstok;
        /// <summary>
        /// Prefills the entry with the item's current kalan, so the user edits from the last known
        /// count.
        /// </summary>
        public sayimgir(stoklistesi _gelen)
        {
            InitializeComponent();
            gelenstok = _gelen;
            lblkod.Text = _gelen.kodlar;
            lbladi.Text = _gelen.Adi;
            lbldepartman.Text = _gelen.Departman;
            txtsayim.Text = _gelen.kalan.ToString();
            Title = _gelen.Barkod;
        }

        private async void btntus_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Parsing uses the current culture. An empty or non-numeric entry throws and ends
                // in the catch below, which shows the invalid-number alert.
                double yeni = double.Parse(txtsayim.Text.Trim());
                if (yeni <= 0) { await DisplayAlert("Hata", "Lütfen 0' dan Büyük Sayı Giriniz", "Tamam"); return; }
                // Compares exactly, so with kalan 5 an entry of 5 is refused, while 5.01 is
                // accepted.
                if (gelenstok.kalan.Equals(yeni)) { await DisplayAlert("Hata", "Lütfen Farklı Sayı Giriniz", "Tamam"); return; }
                // SayimGir is async void and is not awaited, so its failures are never caught here
                // and are reported inside it instead.
                SayimGir(yeni);
            }
            catch { await DisplayAlert("Hata", "Lütfen Geçerli Sayı Giriniz", "Tamam"); }
        }
        async void SayimGir(double adet)
        {
            bool hata = false;
            string sonuc = "";
            IsBusy = true;
            // Commas become dots, so a count printed as 2,5 is sent as 2.5. The onceadet field
            // carries the count from before this change.
            List<KeyValuePair<string, string>> postData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string,string>("stokno",gelenstok.StokNo),
                    new KeyValuePair<string,string>("barkodno",gelenstok.BarkodNo),
                    new KeyValuePair<string,string>("barkod",gelenstok.Barkod),
                    new KeyValuePair<string,string>("kod",gelenstok.Kod),
                    new KeyValuePair<string,string>("adi",gelenstok.Adi),
                    new KeyValuePair<string, string>("adet", adet.ToString().Replace(",",".")),
                    new KeyValuePair<string, string>("onceadet", gelenstok.kalan.ToString().Replace(",",".")),
                    new KeyValuePair<string, string>("depono", genelayar.depono.ToString())
                };
            FormUrlEncodedContent content = new FormUrlEncodedContent(postData);
            try
            {
                HttpResponseMessage response = await genelayar.client.PostAsync(genelayar.yol + "sayimgir", content);
                // An HTTP error reply throws here, so it is reported below rather than counted as
                // success.
                response.EnsureSuccessStatusCode();
                // On success the reply body is read but never shown.
                sonuc = response.Content.ReadAsStringAsync().Result;

            }
            catch (Exception ex)
            {
                // The exception message becomes the text of the error alert.
                sonuc = ex.Message;
                hata = true;
            }
            if (hata)
            {
                IsBusy = false;
                await DisplayAlert("Hata", "Hata Oluştu !\n" + sonuc, "Tamam");
            }
            else
            {
                IsBusy = false;
                // Reached only after a successful post, so a failure keeps the old count as the
                // base for comparison.
                gelenstok.kalan = adet;
                await DisplayAlert("Bilgi", "Değişiklik Yapıldı", "Tamam");
            }
        }
    }
}
