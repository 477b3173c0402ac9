/*
 * Drives a page for a single stock item. The constructor shows the item's code as the title, its
 * extra barcode, its shelf and its image. The camera buttons take a photo, show it, and upload it
 * as multipart form data to the server endpoint built from genelayar.yol. The ZXing scanner pages
 * fill the barcode and shelf entries. The shelf and barcode buttons post those values as
 * URL-encoded forms through the shared genelayar client. The stok field supplies the StokNo sent
 * with every request. GeriGetir reports back to the caller, and the genelayar.demo flag replaces
 * each network call with a success message.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using MireNix.model;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Plugin.Media;
using static MireNix.genelayar;
using System.Collections.Generic;

namespace MireNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class resimsayfa : ContentPage
    {
        /// <summary>
        /// Listeners get stok.Barkod after an upload succeeds, and after every non-demo shelf or
        /// barcode submit, whether or not that submit succeeded.
        /// </summary>
        public delegate void GeriDonen(string kod);
        public event GeriDonen GeriGetir;
        /// <summary>
        /// Set once in the constructor; its StokNo is sent with every request this page makes, and
        /// its Barkod goes out through GeriGetir.
        /// </summary>
        stoklistesi stok;
        /// <summary>
        /// The item is dereferenced at once, so a null argument throws here.
        /// </summary>
        public resimsayfa(stoklistesi _stok)
        {
            InitializeComponent();
            stok = _stok;
            Title = _stok.kodlar;
            NavigationPage.SetBackButtonTitle(this, "Geri");
            txtbarkod2.Text = _stok.EkBarkod;
            txtraf.Text = _stok.Raf;
            PhotoImage.Source = _stok.resimyol2;
        }

        /// <summary>
        /// Takes a photo with Xamarin.Essentials MediaPicker and copies it to the cache through
        /// LoadPhotoAsync. Unsupported-feature and permission exceptions are swallowed without a
        /// message; any other exception is only written to the console.
        /// </summary>
        async Task TakePhotoAsync()
        {
            try
            {
                var photo = await MediaPicker.CapturePhotoAsync();
                await LoadPhotoAsync(photo);
                Console.WriteLine($"CapturePhotoAsync COMPLETED: {PhotoPath}");
            }
            catch (FeatureNotSupportedException)
            {
                // Feature is not supported on the device
            }
            catch (PermissionException)
            {
                // Permissions not granted
            }
            catch (Exception ex)
            {
                Console.WriteLine($"CapturePhotoAsync THREW: {ex.Message}");
            }
        }
        /// <summary>
        /// Empty until a MediaPicker capture runs, null after a cancelled one, and otherwise the
        /// path of the cached copy.
        /// </summary>
        string PhotoPath = string.Empty;
        async Task LoadPhotoAsync(FileResult photo)
        {
            // canceled
            if (photo == null)
            {
                PhotoPath = null;
                return;
            }
            // save the file into local storage
            var newFile = Path.Combine(FileSystem.CacheDirectory, photo.FileName);
            // Both streams are closed by the using blocks before PhotoPath is set, so the path is
            // published only after the copy has finished.
            using (var stream = await photo.OpenReadAsync())
            using (var newStream = File.OpenWrite(newFile))
                await stream.CopyToAsync(newStream);

            PhotoPath = newFile;
        }
        /// <summary>
        /// This forwards to the real handler without awaiting it, so exceptions stay inside
        /// CameraButton_Clicked's own catch.
        /// </summary>
        private async void ResimCek(object sender, EventArgs e)
        {
            CameraButton_Clicked(sender, e);
        }
        /// <summary>
        /// Plugin.Media capture flow. Initialize has to complete before the availability and
        /// capability checks give meaningful answers.
        /// </summary>
        private async void CameraButton_Clicked(object sender, EventArgs e)
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable ||
                !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("Uyarı", ":( Kamera Kullanılamıyor..", "OK");
                return;
            }
            try
            {
                // The photo is saved under "my_images" and to the album at quality 75, with
                // cropping allowed and the rear camera chosen first.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "my_images",
                    SaveToAlbum = true,
                    CompressionQuality = 75,
                    CustomPhotoSize = 50,
                    PhotoSize = PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = 2000,
                    DefaultCamera = CameraDevice.Rear,
                    AllowCropping = true
                });

                // A null result means the user left the camera without taking a photo.
                if (file == null)
                    return;

                // The path is kept in a local because the image-source lambda below disposes the
                // MediaFile.
                string yol = file.Path;
                // The lambda opens the stream, disposes the MediaFile and hands the still-open
                // stream to the image control.
                PhotoImage.Source = ImageSource.FromStream(() =>
                {
                    var stream = file.GetStream();
                    file.Dispose();
                    return stream;
                });
                // In demo mode nothing is uploaded: the photo stays on the device and a success
                // message is shown.
                if (genelayar.demo)
                {
                    await DisplayAlert("Bilgi", "Resim Gönderildi!", "Tamam");
                    return;
                }
                // Upload failures are caught and shown inside ResimGonderAsync, so the catch below
                // mostly sees capture and permission errors.
                await ResimGonderAsync(yol);

            }
            catch(Exception ex)
            {
                // Permission errors are detected by a case-sensitive substring test. "Camera
                // permission denied" contains "permis" and gets the settings hint, while
                // "Permission denied" does not match and gets the generic message.
                if (ex.Message.IndexOf("permis")>-1)
                {
                    await DisplayAlert("Uyarı", $@"Stok kartının resmini saklamak ve değiştimek için lütfen ayarlar sayfasından 
                            MireNix uygulaması için kamera kullanımı iznini etkinleştiriniz. 
                            Ayarlar > Gizlilik > Kamera > SelviVio Resim" + $"\nHata: {ex.Message}", "Tamam");
                }
                else
                {
                    await DisplayAlert("Hata", "Hata Oluştu !\n" + ex.Message, "Tamam");
                }
            }

        }

        /// <summary>
        /// Builds a multipart form with a text part "kullanicibak" holding StokNo and a file part
        /// whose field name and file name are both StokNo, then posts it to yol + "resimgelen".
        /// </summary>
        private async Task ResimGonderAsync(string dosyayolu)
        {
            string requestUrl = genelayar.yol + "resimgelen";
            // FileShare.ReadWrite lets the file open even while another handle on it is still open
            // for writing.
            HttpContent fileStreamContent = new StreamContent(new FileStream(dosyayolu, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)
            {
                Position = 0
            });
            var formData = new MultipartFormDataContent();
            HttpContent stoknoContent = new StringContent(stok.StokNo);

            formData.Add(stoknoContent, "kullanicibak");
            formData.Add(fileStreamContent, stok.StokNo, stok.StokNo);
            try
            {
                HttpResponseMessage response = await client.PostAsync(requestUrl, formData);
                response.EnsureSuccessStatusCode();
                var responseString = response.Content.ReadAsStringAsync().Result;
                // The local photo is deleted only once the server accepted it. An error status or
                // any other exception reaches the catch, and in that case the file stays on disk.
                if (File.Exists(dosyayolu))
                {
                    File.Delete(dosyayolu);
                }
                await DisplayAlert("Bilgi", "Resim İşlendi", "Tamam");
                GeriGetir?.Invoke(stok.Barkod);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Hata", "Hata Oluştu !\nHata:" + ex.Message, "Tamam");
            }
            finally
            {
                // Disposing the multipart content also disposes its parts, including the
                // StreamContent over the photo's FileStream.
                formData.Dispose();
            }
        }

        /// <summary>
        /// Opens a ZXing scanner for every 1D format plus QR, Data Matrix, Aztec and PDF417, and
        /// puts the first non-empty result into the extra-barcode entry.
        /// </summary>
        private async void btnokut_Clicked(object sender, EventArgs e)
        {
            var options = new ZXing.Mobile.MobileBarcodeScanningOptions
            {
                PossibleFormats = new List<ZXing.BarcodeFormat>()
                {
                    ZXing.BarcodeFormat.All_1D,
                    ZXing.BarcodeFormat.QR_CODE,
                    ZXing.BarcodeFormat.DATA_MATRIX,
                    ZXing.BarcodeFormat.AZTEC,
                    ZXing.BarcodeFormat.PDF_417
                }
            };

            ZXing.Net.Mobile.Forms.ZXingScannerPage scanPage = new ZXing.Net.Mobile.Forms.ZXingScannerPage(options);
            scanPage.Title = "Barkod Okut";
            // Scanning is switched off before anything else is done with the result, and the
            // navigation and entry update are moved to the main thread.
            scanPage.OnScanResult += (result) =>
            {
                // Stop scanning  
                scanPage.IsScanning = false;

                // Pop the page and show the result  
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A null result or empty text still closes the scanner but leaves the entry
                    // unchanged.
                    string okunan = result?.Text ?? string.Empty;
                    Navigation.PopAsync();
                    if (okunan != string.Empty)
                    {
                        txtbarkod2.Text = okunan;
                    }
                });
            };
            // Navigate to our scanner page
            await Navigation.PushAsync(scanPage);
        }

        /// <summary>
        /// Same scanner setup as btnokut_Clicked, except the result goes into the shelf entry.
        /// </summary>
        private async void btnrafokut_Clicked(object sender, EventArgs e)
        {
            var options = new ZXing.Mobile.MobileBarcodeScanningOptions
            {
                PossibleFormats = new List<ZXing.BarcodeFormat>()
                {
                    ZXing.BarcodeFormat.All_1D,
                    ZXing.BarcodeFormat.QR_CODE,
                    ZXing.BarcodeFormat.DATA_MATRIX,
                    ZXing.BarcodeFormat.AZTEC,
                    ZXing.BarcodeFormat.PDF_417
                }
            };

            ZXing.Net.Mobile.Forms.ZXingScannerPage scanPage = new ZXing.Net.Mobile.Forms.ZXingScannerPage(options);
            scanPage.Title = "Barkod Okut";
            scanPage.OnScanResult += (result) =>
            {
                // Stop scanning  
                scanPage.IsScanning = false;

                // Pop the page and show the result  
                Device.BeginInvokeOnMainThread(() =>
                {
                    string okunan = result?.Text ?? string.Empty;
                    Navigation.PopAsync();
                    if (okunan != string.Empty)
                    {
                        txtraf.Text = okunan;
                    }
                });
            };
            // Navigate to our scanner page
            await Navigation.PushAsync(scanPage);
        }

        /// <summary>
        /// Posts stokno and the shelf code, trimmed and upper-cased (" a-12 " becomes "A-12"), to
        /// yol + "raf". It returns true on a success status; otherwise it shows the error and
        /// returns false.
        /// </summary>
        async Task<bool> RafDegistir()
        {
            bool sonuc = false;
            var values = new List<KeyValuePair<string, string>>
                        {
                            new KeyValuePair<string, string>("stokno", stok.StokNo),
                            new KeyValuePair<string, string>("raf",txtraf.Text.Trim().ToUpper())
                        };
            var content = new FormUrlEncodedContent(values);
            try
            {
                HttpResponseMessage response = await client.PostAsync(genelayar.yol+"raf", content);
                response.EnsureSuccessStatusCode();
                var responseString = response.Content.ReadAsStringAsync().Result;
                // Only a success status counts; an error status or any other exception makes this
                // method return false.
                sonuc = true;
            }
            catch (Exception ex)
            {
                sonuc = false;
                await DisplayAlert("Hata", "Hata Oluştu !\nHata:" + ex.Message, "Tamam");
            }
            return sonuc;
        }

        private async void btnraf_Clicked(object sender, EventArgs e)
        {
            // A blank shelf is checked before the demo flag, so in demo mode an empty shelf shows
            // no message.
            if (txtraf.Text.Trim() == "")
            {
                return;
            }
            if (genelayar.demo)
            {
                await DisplayAlert("Bilgi", "Raf Değişti !", "Tamam");
                return;
            }
            bool sonuc = await RafDegistir();
            if (sonuc)
            {
                await DisplayAlert("Bilgi", "Raf Değişti !", "Tamam");
            }
            // The failure message, if any, was already shown by RafDegistir, and the caller is
            // notified either way.
            GeriGetir?.Invoke(stok.Barkod);
        }

        /// <summary>
        /// Same as RafDegistir, but sends the trimmed, upper-cased extra barcode to yol +
        /// "ekbarkod".
        /// </summary>
        async Task<bool> EkBarkodDegistir()
        {
            bool sonuc = false;
            var values = new List<KeyValuePair<string, string>>
                        {
                            new KeyValuePair<string, string>("stokno", stok.StokNo),
                            new KeyValuePair<string, string>("ekbarkod",txtbarkod2.Text.Trim().ToUpper())
                        };
            var content = new FormUrlEncodedContent(values);
            try
            {
                HttpResponseMessage response = await client.PostAsync(genelayar.yol + "ekbarkod", content);
                response.EnsureSuccessStatusCode();
                var responseString = response.Content.ReadAsStringAsync().Result;
                sonuc = true;
            }
            catch (Exception ex)
            {
                sonuc = false;
                await DisplayAlert("Hata", "Hata Oluştu !\nHata:" + ex.Message, "Tamam");
            }
            return sonuc;
        }

        private async void btnbarkod_Clicked(object sender, EventArgs e)
        {
            // Here the demo flag is checked before the blank test, so in demo mode even an empty
            // barcode shows the success message.
            if (genelayar.demo)
            {
                await DisplayAlert("Bilgi", "Barkod Değişti !", "Tamam");
                return;
            }

            if (txtbarkod2.Text.Trim() == "")
            {
                return;
            }
            bool sonuc = await EkBarkodDegistir();
            if (sonuc)
            {
                await DisplayAlert("Bilgi", "Barkod Değişti !", "Tamam");
            }
            GeriGetir?.Invoke(stok.Barkod);
        }

        /// <summary>
        /// Keeps an Entry integer-only by putting back the previous text when the new text does not
        /// parse. "12" to "12a" reverts to "12", "-5" is accepted because a leading sign parses,
        /// and a value beyond the int range reverts. Clearing the field is allowed.
        /// </summary>
        private void onEtiketSayiGir(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;
            int y;
            if (!int.TryParse(e.NewTextValue, out y))
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }
    }
}
