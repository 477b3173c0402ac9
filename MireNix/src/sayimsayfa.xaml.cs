/*
 * Counting page: a typed or scanned barcode is searched through listestok.StokAra, the matching
 * rows are shown, and picking one opens sayimgir for it. The scanner's result handler passes the
 * pop and the search to the main thread, and the rows are bound again on every Appearing.
 */
using MireNix.model;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace MireNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sayimsayfa : ContentPage
    {
        List<stoklistesi> liste = new List<stoklistesi>();

        public sayimsayfa()
        {
            InitializeComponent();
            Appearing += sayimsayfa_Appearing;
        }

        void sayimsayfa_Appearing(object sender, EventArgs e)
        {
            // sayimgir writes the new count into the row it was given; binding the rows again shows
            // it when the user comes back.
            ListViewStoklar.ItemsSource = null;
            ListViewStoklar.ItemsSource = liste;
        }

        async void Ara()
        {
            try
            {
                // The field is replaced, so the Appearing rebind uses the latest results; on
                // failure the old rows stay.
                liste = await listestok.StokAra(txtbarkod.Text ?? "");
                ListViewStoklar.ItemsSource = liste;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Hata", "Hata Oluştu !\n" + ex.Message, "Tamam");
            }
        }

        private void txtbarkod_Completed(object sender, EventArgs e)
        {
            Ara();
        }

        async void BarkodOkutBas(object sender, EventArgs e)
        {
            var scanPage = new ZXingScannerPage(new ZXing.Mobile.MobileBarcodeScanningOptions
            {
                PossibleFormats = new List<ZXing.BarcodeFormat>() {
                    ZXing.BarcodeFormat.All_1D,
                    ZXing.BarcodeFormat.QR_CODE,
                    ZXing.BarcodeFormat.DATA_MATRIX,
                    ZXing.BarcodeFormat.AZTEC,
                    ZXing.BarcodeFormat.PDF_417,
                },
                UseNativeScanning = true
            });
            scanPage.Title = "Barkod Okut";
            scanPage.OnScanResult += (result) =>
            {
                // Scanning is turned off first so later reads do not raise the handler again
                // before the page is popped.
                scanPage.IsScanning = false;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // A null result becomes an empty code, and an empty code only closes the
                    // scanner without a search.
                    string numara = result?.Text ?? string.Empty;
                    await Navigation.PopAsync();
                    if (numara != string.Empty)
                    {
                        txtbarkod.Text = numara;
                        Ara();
                    }
                });
            };
            await Navigation.PushAsync(scanPage);
        }

        private async void ListViewStoklar_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }
            stoklistesi secilen = e.SelectedItem as stoklistesi;
            // Clearing the selection lets the same row be opened again; the null event it raises
            // stops at the guard.
            ListViewStoklar.SelectedItem = null;
            await Navigation.PushAsync(new sayimgir(secilen));
        }
    }
}
