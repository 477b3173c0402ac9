/*
 * A barcode scanning page: each scan is sent to a server with a form POST and, once accepted, is
 * added to the top of an on-screen list with a beep. The button opens a ZXing scanner page. Its
 * result handler closes that page and passes the text to GonderAsync. GonderAsync calls Ekle and
 * SesCikar only after the POST succeeds, or at once when genelayar.demo is set. The collection and
 * the audio player are shared by these methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using System.IO;
using ZXing;
using Plugin.SimpleAudioPlayer;
using System.Net.Http;
using System.Reflection;

namespace MireNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class formokut : ContentPage
    {
       
        ISimpleAudioPlayer audio;
        /// <summary>
        /// Bound as the ListView's ItemsSource in the constructor, so every Insert shows up on
        /// screen straight away.
        /// </summary>
        ObservableCollection<string> liste = new ObservableCollection<string>();
       
        public formokut()
        {
            InitializeComponent();
            // The sound is read from an embedded resource in App's assembly and loaded once; it
            // also plays once when the page opens.
            Stream ses = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("MireNix.resource.scan.mp3");
            audio = CrossSimpleAudioPlayer.Current;
            audio.Load(ses);
            audio.Play();
            ListViewStoklar.ItemsSource = liste;
        }
        void Ekle(string gelenbarkod)
        {
            liste.Insert(0, gelenbarkod);
            // The count comes from the collection, so after three scans the title reads "Barkod
            // Okut (3)".
            this.Title = "Barkod Okut (" + liste.Count + ")";
        }
        void SesCikar()
        {
            // Rewinding first lets each new scan replay the whole sound instead of resuming from
            // where the last playback stopped.
            audio.Seek(0);
            audio.Play();
        }
        private async void Button_ClickedAsync(object sender, EventArgs e)
        {
            string gelenbarkod = string.Empty;
           
            // All_1D is a combined flag for the linear formats; the 2D formats are listed beside
            // it.
            const ZXing.BarcodeFormat formatlar = ZXing.BarcodeFormat.All_1D;
            var scanPage = new ZXingScannerPage(new ZXing.Mobile.MobileBarcodeScanningOptions { PossibleFormats = new List<ZXing.BarcodeFormat> { formatlar, BarcodeFormat.QR_CODE, BarcodeFormat.DATA_MATRIX, BarcodeFormat.AZTEC, BarcodeFormat.PDF_417 }, UseNativeScanning = true});
            scanPage.Title = "Barkod Okut";
           
            scanPage.OnScanResult += (result) =>
            {
              
                // Scanning stops first so no more results arrive while the page is being popped.
                scanPage.IsScanning = false;
             
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopAsync();
                  
                    string okunan = result?.Text ?? string.Empty;

                    // A null or empty result is dropped, so nothing is posted.
                    if (okunan != string.Empty)
                    {
                        gelenbarkod = okunan;                      
                        await GonderAsync(gelenbarkod);
                    }              

                });
            };
            await Navigation.PushAsync(scanPage);
           
            
        }
        async Task<bool> GonderAsync(string gelenbarkod)
        {
            bool sonuc = false;
           
            var postData = new List<KeyValuePair<string, string>>();
           
            postData.Add(new KeyValuePair<string, string>("barkod", gelenbarkod));
       
            var req = new FormUrlEncodedContent(postData);

            // Demo mode records the code and beeps without any network call.
            if (genelayar.demo)
            {
                Ekle(gelenbarkod);
                SesCikar();
                return true;
            }
            try
            {

                if (!genelayar.demo)
                {
                    var httpsonuc = await genelayar.client.PostAsync(genelayar.yol + "okut", req);
                    // A non-success status throws, so the catch shows an alert and the code is not
                    // added to the list.
                    httpsonuc.EnsureSuccessStatusCode();
                    var send_result = httpsonuc.Content.ReadAsStringAsync().Result;
                }
                // The list and sound are updated only after the POST succeeds, and this is done on
                // the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {                
                    Ekle(gelenbarkod);
                    SesCikar();
                });
                sonuc = true;
            }
            catch (Exception er)
            {
                sonuc = false;
                await DisplayAlert("Hata", "Hata Oluştu !\nHata:" + er.Message, "Tamam");
            }
            return sonuc;
        }

        private void ListViewStoklar_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection keeps a tapped row from staying highlighted.
            ListViewStoklar.SelectedItem = null;
        }
    }
}
