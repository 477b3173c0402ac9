/*
 * Runs a stock-card screen: the user types or scans a barcode, the page posts it upper-cased to
 * the barkodbul endpoint under genelayar.yol, and the JSON reply becomes the GeciStok card that
 * Doldur copies into the entries and pickers. Category and group pickers are filled from semicolon
 * lists in that card, and choosing a main entry rebuilds its sub-list through AltYaz or
 * AltGrupYaz. Saving runs KontrolET, then Esle copies the edited controls back into the same card,
 * then Gonder posts it as JSON to gelenstok and shows the server's answer. Inputs stay disabled
 * until BarkodBul first runs, and separate scan buttons fill single entries without any server
 * call.
 */
using Newtonsoft.Json;
using Plugin.SimpleAudioPlayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using MireNix.model;
namespace MireNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmstok : ContentPage
    {
        /// <summary>
        /// Current stock card. It is null until a lookup succeeds and is reset to null at the start
        /// of each lookup; Doldur, AltYaz, AltGrupYaz, Esle and Gonder all share this one instance,
        /// so a save sends back the object the server returned with the user's edits applied.
        /// </summary>
        gecicistok GeciStok=null;
        /// <summary>
        /// Starts with every input and the save button disabled, so nothing can be edited or saved
        /// before a lookup; the barkod entry is not in that list and stays usable.
        /// </summary>
        public frmstok()
        {
            InitializeComponent();
            EnebledDisabled(false);
        }
        /// <summary>
        /// Sets IsEnabled on all the card's entries, pickers and the save button at once; false
        /// locks the form, true unlocks it.
        /// </summary>
        void EnebledDisabled(bool e)
        {
            kod.IsEnabled = e;
            adi.IsEnabled = e;
            pkod.IsEnabled = e;
            dpkod.IsEnabled = e;
            ureticikod.IsEnabled = e;
            raf.IsEnabled = e;
            departmanlar.IsEnabled = e;
            anakatagori.IsEnabled = e;
            altkatagori.IsEnabled = e;
            ozelkodlar.IsEnabled = e;
            angruplar.IsEnabled = e;
            altgruplar.IsEnabled = e;
            birimler.IsEnabled = e;
            ozelkod1.IsEnabled = e;
            ozelkod2.IsEnabled = e;
            ozelkod3.IsEnabled = e;
            ozelkod4.IsEnabled = e;
            ozelkod5.IsEnabled = e;
            ozelkod6.IsEnabled = e;
            ozelkod7.IsEnabled = e;
            ozelkod8.IsEnabled = e;
            ozelkod9.IsEnabled = e;
            ozelkod10.IsEnabled = e;
            ozelkod11.IsEnabled = e;
            ozelkod12.IsEnabled = e;
            ozelkod13.IsEnabled = e;
            ozelkod14.IsEnabled = e;
            ozelkod15.IsEnabled = e;
            kaydettusu.IsEnabled = e;
        }
        /// <summary>
        /// Looks up the barcode in the barkod entry and loads the result. The order is: scroll to
        /// top, unlock fields, stop on a blank barcode, drop the old card, show the spinner, post,
        /// then either alert or fill. BarkodOkutBas and barkod_Completed both await it.
        /// </summary>
        async Task BarkodBul()
        {
            await kaydir.ScrollToAsync(0, 0, true);
            // Unlocking is queued on the main thread and happens even when the barcode below turns
            // out to be blank.
            Device.BeginInvokeOnMainThread(async () =>
            {
                EnebledDisabled(true);
            });
            bool hata = false;
            // A blank or spaces-only barcode returns before any request, so the previous card, if
            // any, is kept.
            if(barkod.Text.Trim()== "") { return; }
            // Dropping the old card before the request means a failed lookup leaves no card, so
            // KontrolET refuses to save instead of sending the previous product under the new
            // barcode.
            if(GeciStok != null) { GeciStok = null; }
            string sonuc = "";
            IsBusy = true;
            mesgul.IsVisible = true;
            mesgul.IsRunning = true;
            // Sends one form field, aranan, holding the barcode trimmed and upper-cased by
            // BuyukHarfCevir, so "abc " is sent as "ABC".
            var keyvalues = new List<KeyValuePair<string, string>>
                    {
                       new KeyValuePair<string, string>("aranan", BuyukHarfCevir(barkod.Text)),
                    };
            var content = new FormUrlEncodedContent(keyvalues);
            try
            {
                sonuc = (await genelayar.client.PostAsync(genelayar.yol + "barkodbul", content)).EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
                // The server reply is parsed straight into the card; a new barcode is expected to
                // come back as a card with stokno 0. An error status or a body that is not JSON
                // lands in the catch, so the card stays null.
                GeciStok = JsonConvert.DeserializeObject<gecicistok>(sonuc);
            }
            catch (Exception ex)
            {
                sonuc = ex.Message;
                hata = true;
            }
            // On failure the spinner is hidden before the alert; the form keeps what it showed,
            // and since GeciStok is null the picker handlers skip sub-list rebuilding.
            if (hata)
            {
                IsBusy = false;
                mesgul.IsVisible = false;
                mesgul.IsRunning = false;
                await DisplayAlert("Hata", "Hata Oluştu !\n"+ sonuc, "Tamam");
                return;
            }            
            // Filling is queued on the main thread because Doldur sets Text, ItemsSource and
            // SelectedIndex on controls.
            Device.BeginInvokeOnMainThread(async () =>
            {
                Doldur();
            });

            // The busy state is cleared right after Doldur is queued, not after it has run.
            IsBusy = false;
            mesgul.IsVisible = false;
            mesgul.IsRunning = false;
        }
        /// <summary>
        /// Builds the sub-category list for main category ana from GeciStok.katagoriler, a
        /// ';'-separated list of "sub=main" pairs: each piece is split on '=' and its key is kept
        /// when its value equals ana. For example "A=X;B=X;C=Y" with ana "X" gives ["A", "B"]. The
        /// first item is then selected.
        /// </summary>
        void AltYaz(string ana)
        {
            string[] liste = GeciStok.katagoriler.Split(';');
            List<string> altkatlist = new List<string>();
            foreach (string item in liste)
            {
                // Each empty piece, from a leading, trailing or doubled ';', adds a single-space
                // item, so the list can hold " " entries.
                if (string.IsNullOrEmpty(item)) { altkatlist.Add(" "); continue; }
                // The outer split has already removed every ';', so each dictionary holds exactly
                // one pair; a non-empty piece must contain '=' or the [1] index throws, and in
                // "a=b=c" only "b" is taken as the value.
                var dictionary =  item.TrimEnd(';').Split(';').ToDictionary(item1 => item1.Split('=')[0], item1 => item1.Split('=')[1]);
                if(dictionary.ElementAt(0).Value == ana)
                {
                    altkatlist.Add(dictionary.ElementAt(0).Key);
                }
            }
            altkatagori.ItemsSource = altkatlist;
            altkatagori.SelectedIndex = 0;
        }
        /// <summary>
        /// Same pattern as AltYaz over GeciStok.gruplar, but it reselects the card's saved
        /// altGrupAdi; when that name is absent IndexOf gives -1, nothing is selected, and Esle
        /// then keeps the card's old altGrupAdi.
        /// </summary>
        void AltGrupYaz(string ana)
        {
            string[] liste = GeciStok.gruplar.Split(';');
            List<string> altgruplist = new List<string>();
            foreach (string item in liste)
            {
                if (string.IsNullOrEmpty(item)) { altgruplist.Add(" "); continue; }
                var dictionary = item.TrimEnd(';').Split(';').ToDictionary(item1 => item1.Split('=')[0], item1 => item1.Split('=')[1]);
                if (dictionary.ElementAt(0).Value == ana)
                {
                    altgruplist.Add(dictionary.ElementAt(0).Key);
                }
            }
            altgruplar.ItemsSource = altgruplist;
            // An empty list skips the selection step.
            if (altgruplar.Items.Count > 0)
            {
                altgruplar.SelectedIndex = altgruplar.Items.IndexOf(GeciStok.altGrupAdi);
            }
        }
        /// <summary>
        /// Copies the card into the form: plain text fields first, then six semicolon lists become
        /// picker sources, then each picker is pointed at the card's saved value. Needs GeciStok
        /// non-null; only BarkodBul calls it, after a successful parse.
        /// </summary>
        void Doldur()
        {
            kod.Text = GeciStok.kod;
            adi.Text = GeciStok.adi;
            dpkod.Text=GeciStok.dpKod;
            pkod.Text=GeciStok.pKod;
            ureticikod.Text = GeciStok.ureticiKodu;
            raf.Text=GeciStok.ek6;

            ozelkod1.Text = GeciStok.stokOzelKod1;
            ozelkod2.Text=GeciStok.stokOzelKod2;
            ozelkod3.Text=GeciStok.stokOzelKod3;
            ozelkod4.Text=GeciStok.stokOzelKod4;
            ozelkod5.Text=GeciStok.stokOzelKod5;
            ozelkod6.Text=GeciStok.stokOzelKod6;
            ozelkod7.Text=GeciStok.stokOzelKod7;
            ozelkod8.Text=GeciStok.stokOzelKod8;
            ozelkod9.Text = GeciStok.stokOzelKod9;
            ozelkod10.Text =GeciStok.stokOzelKod10;
            ozelkod11.Text =GeciStok.stokOzelKod11;
            ozelkod12.Text =GeciStok.stokOzelKod12;
            ozelkod13.Text = GeciStok.stokOzelKod13;
            ozelkod14.Text = GeciStok.stokOzelKod14;
            ozelkod15.Text = GeciStok.stokOzelKod15;


            // Each list is cleaned differently: the two category lists are split as they are, so
            // empty pieces become blank items; departmanlar and birimler drop leading ';' first,
            // so ";A;B" gives ["A", "B"]; ozelkodlar and anagruplar turn ";;" into ";", so "A;;B"
            // gives ["A", "B"].
            string[] anaka = GeciStok.anakatagoriler.Split(';');
            string[] altka = GeciStok.altkatagoriler.Split(';');
            string[] depar = GeciStok.departmanlar.TrimStart(';').Split(';');
            string[] ozelkod = GeciStok.ozelkodlar.Replace(";;", ";").Split(';');
            string[] angr = GeciStok.anagruplar.Replace(";;", ";").Split(';');
            string[] birimlist = GeciStok.birimler.TrimStart(';').Split(';');
            anakatagori.ItemsSource = anaka;
            altkatagori.ItemsSource = altka;
            departmanlar.ItemsSource = depar;
            ozelkodlar.ItemsSource = ozelkod;
            angruplar.ItemsSource = angr;
            birimler.ItemsSource = birimlist;
            // IndexOf returns -1 when departmanAdi is missing, and Math.Max lifts it to 0, so a
            // missing name selects the first entry. So Esle always finds a non-null department
            // when the list has an entry.
            departmanlar.SelectedIndex = Math.Max(0,departmanlar.Items.IndexOf(GeciStok.departmanAdi));
            // Split returns at least one element for any string, so this check and the anagruplar
            // one pass whenever the list string is non-null.
            if (ozelkod.Length>0)
            {
                // When ozelKod is not in the list, IndexOf gives -1 and the picker stays
                // unselected, so Esle keeps the card's value.
                ozelkodlar.SelectedIndex = ozelkodlar.Items.IndexOf(GeciStok.ozelKod);
            }
            // The main category is selected before the sub-category, so if the main picker's
            // change handler rebuilds altkatagori through AltYaz, the saved altKataGori is looked
            // up in that rebuilt list rather than in altka.
            anakatagori.SelectedIndex = anakatagori.Items.IndexOf(GeciStok.anaKatagori);
            altkatagori.SelectedIndex = altkatagori.Items.IndexOf(GeciStok.altKataGori);
            birimler.SelectedIndex= birimler.Items.IndexOf(GeciStok.birim);
            if (angr.Length > 0)
            {
                angruplar.SelectedIndex = angruplar.Items.IndexOf(GeciStok.anaGrupAdi);
            }
        }

        /// <summary>
        /// Opens a ZXing scanner page for the main barcode; PossibleFormats joins all 1D formats
        /// with QR, Data Matrix, Aztec and PDF417. The page is pushed here and popped by the result
        /// handler.
        /// </summary>
        async void BarkodOkutBas(object sender, EventArgs e)
        {
            string gelenbarkod = string.Empty;
            ZXing.BarcodeFormat hangi = ZXing.BarcodeFormat.All_1D;
            ZXing.Mobile.MobileBarcodeScanningOptions ayar = new ZXing.Mobile.MobileBarcodeScanningOptions
            {
                PossibleFormats = new List<ZXing.BarcodeFormat>() {
                    hangi,
                    ZXing.BarcodeFormat.QR_CODE,
                    ZXing.BarcodeFormat.DATA_MATRIX,
                    ZXing.BarcodeFormat.AZTEC,
                    ZXing.BarcodeFormat.PDF_417,
                },
                UseNativeScanning = true
            };

            var scanPage = new ZXingScannerPage(ayar);
            scanPage.Title = "Barkod Okut";
            scanPage.OnScanResult += (result) =>
            {
                // Scanning stops at once so further frames raise no more results while the page is
                // closing.
                scanPage.IsScanning = false;
                // Popping the page and writing to the entry are marshalled to the main thread,
                // since the result event may arrive off the UI thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string numara = result?.Text ?? string.Empty;
                    await Navigation.PopAsync();

                    // A null or empty scan still closes the scanner but leaves barkod untouched
                    // and runs no lookup; a real code goes into barkod and is looked up like a
                    // typed one.
                    if (numara!=string.Empty)
                    {
                        gelenbarkod = numara;
                        barkod.Text=gelenbarkod;
                        await BarkodBul();
                    }
                });
            };
            await Navigation.PushAsync(scanPage);
        }

        /// <summary>
        /// When a main category is picked and a card is loaded, rebuilds the sub-category list
        /// through AltYaz with the picked text; with no card it does nothing, since AltYaz reads
        /// GeciStok.katagoriler.
        /// </summary>
        private void anakatagori_SelectedIndexChanged(object sender, EventArgs e)
        {
           
            if (sender != null)
            {
                Picker deger = sender as Picker;
                if (deger.SelectedItem != null && GeciStok != null)
                {
                    string ana = deger.SelectedItem.ToString();
                    AltYaz(ana);
                }
            }
        }
        /// <summary>
        /// Group counterpart of the category handler: a picked main group rebuilds the sub-group
        /// list through AltGrupYaz, only while a card is loaded.
        /// </summary>
        private void angruplar_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (sender != null)
            {
                Picker deger = sender as Picker;
                if (deger.SelectedItem != null && GeciStok != null)
                {
                    string ana = deger.SelectedItem.ToString();
                    AltGrupYaz(ana);
                }
            }
        }
        /// <summary>
        /// Pressing Enter in the barcode entry runs the same lookup as scanning.
        /// </summary>
        private async void barkod_Completed(object sender, EventArgs e)
        {
            await BarkodBul();
        }

        /// <summary>
        /// Checks the typed barcode against the server when there is no card or the card has stokno
        /// 0: a positive result from EskidenVarmi means the barcode is already registered, and the
        /// alert tells the user to load it by Enter or scan. This handler only checks and alerts;
        /// it saves nothing.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            bool devam = true;
            if(GeciStok==null || GeciStok.stokno == 0)
            {
                if (await EskidenVarmi() > 0)
                {
                    devam = false;
                    await DisplayAlert("Hata", "Bu Barkod Kayıtlıdır !\nStok kartını değiştirmek için barkod alanında \nEnter tuşuna basınız veya barkod okutunuz!", "Kapat");
                    return;
                }
            }
            if (devam)
            {
                if (GeciStok?.stokno == 0)
                {
                    var kayitli = await EskidenVarmi();
                    if (kayitli != 0 || kayitli != GeciStok.stokno)
                    {
                        devam = false;
                        await DisplayAlert("Hata", "Bu Barkod Kayıtlıdır !\nStok kartını değiştirmek için barkod alanında \nEnter tuşuna basınız veya barkod okutunuz!", "Kapat");
                    }
                }
            }
        }
        /// <summary>
        /// Asks the barkodsor endpoint about the barcode, sending the same upper-cased aranan
        /// field, and returns barkodno from the reply. Gives 0 for a blank barcode and, once its
        /// alert closes, after a request exception; callers read any value above 0 as an existing
        /// record.
        /// </summary>
        async Task<int> EskidenVarmi()
        {
            int barkodno = 0;
            bool hata = false;
            if (barkod.Text.Trim() == "") { return 0; }
            string sonuc = "";
            IsBusy = true;
            mesgul.IsVisible = true;
            mesgul.IsRunning = true;
            var keyvalues = new List<KeyValuePair<string, string>>
                    {
                       new KeyValuePair<string, string>("aranan", BuyukHarfCevir(barkod.Text)),
                    };
            var content = new FormUrlEncodedContent(keyvalues);
            try
            {
                // The status code is not checked here, so the body of any response goes on to the
                // JSON parse below.
                sonuc = (await genelayar.client.PostAsync(genelayar.yol + "barkodsor", content)).Content.ReadAsStringAsync().Result;
            }
            catch (Exception ex)
            {
                sonuc = ex.Message;
                hata = true;
            }
            if (hata)
            {
                IsBusy = false;
                mesgul.IsVisible = false;
                mesgul.IsRunning = false;
                await DisplayAlert("Hata", "Hata Oluştu !\n" + sonuc, "Tamam");
                return 0;
            }
            // The parse is outside the try, so a body that is not barkodsor JSON throws to the
            // awaiting caller.
            var cevap = JsonConvert.DeserializeObject<barkodsor>(sonuc);
            barkodno = cevap.barkodno;
            IsBusy = false;
            mesgul.IsVisible = false;
            mesgul.IsRunning = false;
            return barkodno;
        }

        /// <summary>
        /// Shows the help text on adding a card; KontrolET also calls it directly, with null
        /// arguments, when no card is loaded.
        /// </summary>
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {

            await DisplayAlert("Bilgi", "Yeni Stok Ekleme\r\nStok kartı eklemek için üst taraftaki barkod simgesine basarak barkod okutubilir veya barkod alanına barkod yazarak enter tuşuna basın.\r\nStok kartı kayıtlı ise bilgiler gelir ve barkod ve kod alanı dışında diğer alanlarda  değişklikler yapabilirsiniz.\r\nHerhangi bir eşleşme olmazsa bilgileri girerek yeni kart oluşturabilirsiniz.\r\n", "Kapat");
        }

        /// <summary>
        /// Validates before saving and stops at the first failure with one alert, in this order: no
        /// card loaded, which shows the help text, then empty barkod, kod or adi after trimming.
        /// Returns true only when all pass. The help call is not awaited, so false is returned
        /// while that alert is still open.
        /// </summary>
        private async  Task<bool> KontrolET()
        {
            bool durum = true;
            if (GeciStok == null) { durum = false; ToolbarItem_Clicked(null,null); return false; }
            if (string.IsNullOrEmpty(barkod.Text.Trim()))
            {
                durum = false;
                await DisplayAlert("Hata", "Barkod alanı boş olamaz.", "Kapat");
                return false;
            }
            if (string.IsNullOrEmpty(kod.Text.Trim()))
            {
                durum = false;
                await DisplayAlert("Hata", "Kod alanı boş olamaz.", "Kapat");
                return false;
            }
            if (string.IsNullOrEmpty(adi.Text.Trim()))
            {
                durum = false;
                await DisplayAlert("Hata", "Adı alanı boş olamaz.", "Kapat");
                return false;
            }
            return durum;

        }
        /// <summary>
        /// Save runs validation, then Esle, then Gonder. Esle has no await inside, so it finishes
        /// before Gonder serializes the card; Gonder is async void and not awaited, so this handler
        /// returns while the post is in flight.
        /// </summary>
        private async void kaydettusu_Clicked(object sender, EventArgs e)
        {
            var gecerli = await KontrolET();
            if (!gecerli) { return; }
            if (GeciStok == null) { return; }
            Esle();
            Gonder();

        }
        string BuyukHarfCevir(string al)
        {
            // The Replace calls convert the Turkish lowercase letters before ToUpper, whose own
            // mapping of "i" depends on the phone's culture: "ı" becomes "I" and "i" becomes "İ".
            // For example, " şişe " becomes "ŞİŞE". A null argument throws on Trim, so every caller
            // passes an Entry's Text.
            return al.Trim().Replace("ı","I").Replace("i", "İ").Replace("ü", "Ü").Replace("ğ", "Ğ").Replace("ş", "Ş").Replace("ö", "Ö").Replace("ç", "Ç").ToUpper();
        }
        /// <summary>
        /// Copies the form back into GeciStok. Text entries pass through BuyukHarfCevir, so they
        /// are trimmed and upper-cased; picker values are copied only when an item is selected,
        /// otherwise the card keeps what the server sent. The card's barcode is taken from the
        /// entry as it stands at save time.
        /// </summary>
        async void Esle()
        {
            GeciStok.barkod = BuyukHarfCevir(barkod.Text);
            GeciStok.kod = BuyukHarfCevir(kod.Text);
            GeciStok.adi = BuyukHarfCevir(adi.Text);
            GeciStok.pKod = BuyukHarfCevir(pkod.Text);
            GeciStok.dpKod = BuyukHarfCevir(dpkod.Text);
            GeciStok.ureticiKodu = BuyukHarfCevir(ureticikod.Text);
            GeciStok.ek6 = BuyukHarfCevir(raf.Text);
            // No null check here; Doldur always sets a department index of at least 0.
            GeciStok.departmanAdi = departmanlar.SelectedItem.ToString();
            if (anakatagori.SelectedItem != null)
            {
                GeciStok.anaKatagori = anakatagori.SelectedItem.ToString();
            }
            if (altkatagori.SelectedItem != null)
            {
                GeciStok.altKataGori = altkatagori.SelectedItem.ToString();
            }
            if (ozelkodlar.SelectedItem != null)
            {
                GeciStok.ozelKod = ozelkodlar.SelectedItem.ToString();
            }
            if (angruplar.SelectedItem != null)
            {
                GeciStok.anaGrupAdi = angruplar.SelectedItem.ToString();
            }
            if (altgruplar.SelectedItem != null)
            {
                GeciStok.altGrupAdi = altgruplar.SelectedItem.ToString();
            }
            if (birimler.SelectedItem != null)
            {
                GeciStok.birim=birimler.SelectedItem.ToString();
            }
            // The fifteen special-code entries are upper-cased like the text fields; a null Text
            // would throw inside BuyukHarfCevir.
            GeciStok.stokOzelKod1 = BuyukHarfCevir(ozelkod1.Text);
            GeciStok.stokOzelKod2 = BuyukHarfCevir(ozelkod2.Text);
            GeciStok.stokOzelKod3 = BuyukHarfCevir(ozelkod3.Text);
            GeciStok.stokOzelKod4 = BuyukHarfCevir(ozelkod4.Text);
            GeciStok.stokOzelKod5 = BuyukHarfCevir(ozelkod5.Text);
            GeciStok.stokOzelKod6 = BuyukHarfCevir(ozelkod6.Text);
            GeciStok.stokOzelKod7 = BuyukHarfCevir(ozelkod7.Text);
            GeciStok.stokOzelKod8 = BuyukHarfCevir(ozelkod8.Text);
            GeciStok.stokOzelKod9 = BuyukHarfCevir(ozelkod9.Text);
            GeciStok.stokOzelKod10 = BuyukHarfCevir(ozelkod10.Text);
            GeciStok.stokOzelKod11 = BuyukHarfCevir(ozelkod11.Text);
            GeciStok.stokOzelKod12 = BuyukHarfCevir(ozelkod12.Text);
            GeciStok.stokOzelKod13 = BuyukHarfCevir(ozelkod13.Text);
            GeciStok.stokOzelKod14 = BuyukHarfCevir(ozelkod14.Text);
            GeciStok.stokOzelKod15 =BuyukHarfCevir( ozelkod15.Text);
        }
        /// <summary>
        /// Serializes the whole card with Json.NET and posts it as the one form field stokbilgisi
        /// to gelenstok. The reply is parsed as donusbilgisi, whose hata flag chooses between
        /// showing mesaj as an error and a fixed saved message.
        /// </summary>
        async void Gonder()
        {
            bool hata = false;
            string gelensonuc = "";
            IsBusy = true;
            mesgul.IsVisible = true;
            mesgul.IsRunning = true;
            var gonderselstok = JsonConvert.SerializeObject(GeciStok);
            var keyvalues = new List<KeyValuePair<string, string>>
                    {
                       new KeyValuePair<string, string>("stokbilgisi",gonderselstok),
                    };
            var content = new FormUrlEncodedContent(keyvalues);
            try
            {
                // As in EskidenVarmi, the status code is not checked, so an error response's body
                // still goes to the parse below.
                gelensonuc = (await genelayar.client.PostAsync(genelayar.yol + "gelenstok", content)).Content.ReadAsStringAsync().Result;
            }
            catch (Exception ex)
            {
                gelensonuc = ex.Message;
                hata = true;
            }
            // Only exceptions from the request reach this branch; a failure the server reports
            // arrives as donus.hata instead.
            if (hata)
            {
                IsBusy = false;
                mesgul.IsVisible = false;
                mesgul.IsRunning = false;
                await DisplayAlert("Hata", "Hata Oluştu !\n" + gelensonuc, "Tamam");
            }
            else
            {
                var donus = JsonConvert.DeserializeObject<donusbilgisi>(gelensonuc);
                if (donus.hata)
                {
                    await DisplayAlert("Hata Oluştu", donus.mesaj, "Kapat");
                }
                else
                {
                    await DisplayAlert("Bilgi", "Kayıt Yapıldı", "Kapat");
                }
            }

            // Clears the busy state on both branches; the error branch has already cleared it once
            // before its alert.
            IsBusy = false;
            mesgul.IsVisible = false;
            mesgul.IsRunning = false;
        }
        /// <summary>
        /// Uses the same scanner setup as BarkodOkutBas, but writes the scanned text into the given
        /// entry and runs no lookup, so any single field can be filled by scanning. Empty scans
        /// leave the entry unchanged.
        /// </summary>
        async void BarkodOkutBasHerhangi(Entry e)
        {
            string gelenbarkod = string.Empty;
            ZXing.BarcodeFormat hangi = ZXing.BarcodeFormat.All_1D;
            ZXing.Mobile.MobileBarcodeScanningOptions ayar = new ZXing.Mobile.MobileBarcodeScanningOptions
            {
                PossibleFormats = new List<ZXing.BarcodeFormat>() {
                    hangi,
                    ZXing.BarcodeFormat.QR_CODE,
                    ZXing.BarcodeFormat.DATA_MATRIX,
                    ZXing.BarcodeFormat.AZTEC,
                    ZXing.BarcodeFormat.PDF_417,
                },
                UseNativeScanning = true
            };

            var scanPage = new ZXingScannerPage(ayar);
            scanPage.Title = "Barkod Okut";
            scanPage.OnScanResult += (result) =>
            {
                scanPage.IsScanning = false;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string numara = result?.Text ?? string.Empty;
                    await Navigation.PopAsync();

                    if (numara != string.Empty)
                    {
                        gelenbarkod = numara;
                        e.Text = gelenbarkod;
                    }
                });
            };
            await Navigation.PushAsync(scanPage);
        }

        /// <summary>
        /// The first six ImageButton handlers feed kod, adi, pkod, dpkod, ureticikod and raf to the
        /// scanner; the call is not awaited because BarkodOkutBasHerhangi is async void.
        /// </summary>
        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(kod);
        }

        private void ImageButton_Clicked_1(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(adi);
        }

        private void ImageButton_Clicked_2(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(pkod);
        }

        private void ImageButton_Clicked_3(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(dpkod);
        }

        private void ImageButton_Clicked_4(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ureticikod);
        }

        private void ImageButton_Clicked_5(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(raf);
        }

        /// <summary>
        /// From this handler on, handler n scans into ozelkod(n-5): for example _6 fills ozelkod1,
        /// _10 fills ozelkod5 and _20 fills ozelkod15.
        /// </summary>
        private void ImageButton_Clicked_6(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod1);
        }

        private void ImageButton_Clicked_7(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod2);
        }

        private void ImageButton_Clicked_8(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod3);
        }

        private void ImageButton_Clicked_9(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod4);
        }

        private void ImageButton_Clicked_10(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod5);
        }

        private void ImageButton_Clicked_11(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod6);
        }

        private void ImageButton_Clicked_12(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod7);
        }

        private void ImageButton_Clicked_13(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod8);
        }

        private void ImageButton_Clicked_14(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod9);
        }

        private void ImageButton_Clicked_15(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod10);
        }

        private void ImageButton_Clicked_16(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod11);
        }

        private void ImageButton_Clicked_17(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod12);
        }

        private void ImageButton_Clicked_18(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod13);
        }

        private void ImageButton_Clicked_19(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod14);
        }

        private void ImageButton_Clicked_20(object sender, EventArgs e)
        {
            BarkodOkutBasHerhangi(ozelkod15);
        }
    }
}
