/*
 * Stock list page: the search text and the configured depot number are posted to the server's
 * stoklistesi endpoint, and the JSON reply is parsed into rows that are copied into the collection
 * bound to the list view. Picking a row opens resimsayfa; when that page raises GeriGetir, the row
 * is fetched again and swapped in place.
 */
using MireNix.model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MireNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class listestok : ContentPage
    {
        ObservableCollection<stoklistesi> liste = new ObservableCollection<stoklistesi>();

        public listestok()
        {
            InitializeComponent();
            ListViewStoklar.ItemsSource = liste;
            Listele("");
        }

        /// <summary>
        /// Asks the server for the stock rows whose barcode, code or name contains the search text;
        /// an empty text lists all. Throws when the request fails.
        /// </summary>
        public static async Task<List<stoklistesi>> StokAra(string aranan)
        {
            // The text is trimmed and upper-cased before sending, so " abc " goes out as "ABC"; a
            // null text would throw here, which is why callers pass "" for a null entry.
            var postData = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("aranan", aranan.Trim().ToUpper()),
                    new KeyValuePair<string, string>("depono", genelayar.depono.ToString())
                });
            HttpResponseMessage cevap = await genelayar.client.PostAsync(genelayar.yol + "stoklistesi", postData);
            return JsonConvert.DeserializeObject<List<stoklistesi>>(cevap.Content.ReadAsStringAsync().Result);
        }

        async void Listele(string aranan)
        {
            try
            {
                List<stoklistesi> gelen = await StokAra(aranan);
                // The list is cleared only after the request succeeds, so a failed search leaves
                // the previous rows showing.
                liste.Clear();
                foreach (stoklistesi s in gelen)
                {
                    liste.Add(s);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Hata", "Hata Oluştu !\n" + ex.Message, "Tamam");
            }
        }

        private void txtara_Completed(object sender, EventArgs e)
        {
            Listele(txtara.Text ?? "");
        }

        private async void ListViewStoklar_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }
            stoklistesi secilen = e.SelectedItem as stoklistesi;
            // Clearing the selection lets the same row be picked again; the null-selection event
            // this raises stops at the guard above.
            ListViewStoklar.SelectedItem = null;
            resimsayfa sayfa = new resimsayfa(secilen);
            // After a change the item is asked for again, and the fresh row replaces the old one so
            // the new shelf, barcode and picture show on return.
            sayfa.GeriGetir += async (kod) =>
            {
                try
                {
                    // Every row matching the code comes back, so the one with the same StokNo is
                    // taken; if there is none, or the old row is gone from the list, nothing
                    // changes.
                    stoklistesi yeni = (await StokAra(kod)).FirstOrDefault(s => s.StokNo == secilen.StokNo);
                    int sira = liste.IndexOf(secilen);
                    if (yeni != null && sira > -1)
                    {
                        liste[sira] = yeni;
                        // The handler captures secilen, so it must point at the row now in the
                        // list for the next GeriGetir's IndexOf to find it.
                        secilen = yeni;
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Hata", "Hata Oluştu !\n" + ex.Message, "Tamam");
                }
            };
            await Navigation.PushAsync(sayfa);
        }
    }
}
