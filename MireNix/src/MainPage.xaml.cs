/*
 * Runs the app's start page: a menu list bound to a shared static collection, where a tapped item
 * is routed by its numeric id to a page opener. Most openers check genelayar.girildimi first and
 * push formgiris instead when it is false. Three of them also build a permission object, await its
 * Sor call and read varmi before pushing their page, or show an alert instead. Each time the page
 * appears, camera permission is checked and requested if needed.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MireNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        private bool PermissionsGranted;

        public MainPage()
        {
            InitializeComponent();
            // Tapping websayfa opens a fixed web address in the device's handler, marshalled onto
            // the main thread.
            websayfa.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => Device.BeginInvokeOnMainThread(() => Device.OpenUri(new Uri("http://www.vendor-site.example/")))),
            });         
            // The menu shows the static menulist directly, so every MainPage instance shares the
            // same item objects.
            ListViewMenu.ItemsSource = menudata.menulist;

            // Permission checking is hooked to Appearing rather than done here, so it reruns
            // whenever the page comes back into view, for example after a pushed page is popped.
            Appearing += MainPage_Appearing;
        }

        async void MainPage_Appearing(object sender, EventArgs e)
        {
            PermissionsGranted = await VerifyPermissions();
        }

        /// <summary>
        /// Returns true only when camera permission ends up Granted. On any other status the user
        /// sees an explanation first, then the system request, and the request's result decides.
        /// Any exception is shown in an alert and counts as false.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> VerifyPermissions()

        {
            try
            {

                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();

                if (status != PermissionStatus.Granted)
                {

                    await DisplayAlert("Kamera İzni Gerekli", "Bu uygulama, cihazın kamerasından canlı olarak alınan kareleri işleyecek", "OK");
              


                    status = await Permissions.RequestAsync<Permissions.Camera>();


                    if (status != PermissionStatus.Granted)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.ToString(), "OK");
                return false;
            }
        }

        private async void AyarFormAc()
        {
            await Navigation.PushAsync(new formayar());
        }

        private async void GirisFormAc()
        {
            await Navigation.PushAsync(new formgiris());
        }

        /// <summary>
        /// Routes a selection by id. The id values are 0 to StokListesiAc, 1 to AyarAc, 2 to
        /// BarkodOkutAc, 3 to SayimAc and 4 to YeniEkle. For example, the "Sayım" entry carries id
        /// 3 and opens through SayimAc.
        /// </summary>
        private void ListViewMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection at the end raises this event again with a null item, and this
            // check makes that second call do nothing.
            if (e.SelectedItem != null)
            {
                menuliste m = e.SelectedItem as menuliste;
                if (m.id == 0)
                {
                    StokListesiAc();

                }
                if (m.id == 1)
                {
                    AyarAc();

                }
                if (m.id == 2)
                {
                    BarkodOkutAc();
                }
                if (m.id == 3)
                {
                    SayimAc();
                }
                if (m.id == 4)
                {
                    YeniEkle();
                }
                ((ListView)sender).SelectedItem = null;
            }
        }



        private async void BarkodOkutAc()
        {
            if (!genelayar.girildimi)
            {
                GirisFormAc();
            }
            else
            {
                await Navigation.PushAsync(new formokut());
            }
        }

        private async void ResimAc()
        {
            if (!genelayar.girildimi)
            {
                GirisFormAc();
            }
            else
            {

                await Navigation.PushAsync(new resimsayfa(null));
            }
        }

        private async void AyarAc()
        {
            await Navigation.PushAsync(new formayar());



        }

        /// <summary>
        /// Pushes sayimsayfa only after login and only if TSayimYetkisi reports varmi after Sor
        /// completes. Otherwise it shows a denial alert.
        /// </summary>
        private async void SayimAc()
        {
            if (!genelayar.girildimi)
            {
                GirisFormAc();
            }
            else
            {
                TSayimYetkisi y = new TSayimYetkisi();
                await y.Sor();
                if (y.varmi)
                {
                    await Navigation.PushAsync(new sayimsayfa());
                }
                else
                {
                    await DisplayAlert("Hata", "Sayım İçin Yetkiniz Yok", "Tamam");
                }
            }

        }

        /// <summary>
        /// Follows the same gate as SayimAc, using TStokEkleYetkisi, and pushes frmstok.
        /// </summary>
        private async void YeniEkle()
        {
            if (!genelayar.girildimi)
            {
                GirisFormAc();
            }
            else
            {
                TStokEkleYetkisi y = new TStokEkleYetkisi();
                await y.Sor();
                if (y.varmi)
                {
                    await Navigation.PushAsync(new frmstok());
                }
                else
                {
                    await DisplayAlert("Hata", "Yeni Stok Ekleme İçin Yetkiniz Yok", "Tamam");
                }
            }


        }
        /// <summary>
        /// Follows the same gate, using TStokDegistirYetkisi, and pushes listestok.
        /// </summary>
        private async void StokListesiAc()
        {
            if (!genelayar.girildimi)
            {
                GirisFormAc();
            }
            else
            {
                TStokDegistirYetkisi y = new TStokDegistirYetkisi();
                await y.Sor();
                if (y.varmi)
                {
                    await Navigation.PushAsync(new listestok());
                }
                else
                {
                    await DisplayAlert("Hata", "Stok Değiştirme İçin Yetkiniz Yok", "Tamam");
                }
            }
           
        }
    }

    /// <summary>
    /// A menu entry holding the display text, an image file name and the id used for routing.
    /// </summary>
    public class menuliste
    {
        public string adi { get; set; }
        public string resim { get; set; }
        public int id { get; set; }

        /// <summary>
        /// The defaults give empty strings instead of null and an id of 0, which routes to
        /// StokListesiAc.
        /// </summary>
        public menuliste()
        {
            id = 0;
            adi = "";
            resim = "";
        }
    }

    public class menudata
    {
        /// <summary>
        /// The list order sets the display order, and it differs from the id order. For example,
        /// "Yeni Stok Ekle" is shown first but has id 4, and "Ayarlar" is shown last with id 1.
        /// </summary>
        public static ObservableCollection<menuliste> menulist = new ObservableCollection<menuliste> {
            new menuliste
            {
                adi = "Yeni Stok Ekle",
                resim = "yeni.png",
            id =4},
            new menuliste {
                adi = "Stok Resim Ekle",
            resim ="camera.png",
            id =0},
               new menuliste
            { adi = "Barkod Okut",
            resim="barkodokut.png",
             id =2},
               new menuliste
            {
                adi = "Sayım",
            resim="sayim.png",
                 id =3},   
                   new menuliste
            {
                adi = "Ayarlar",
                        resim="ayar.png",
                             id =1}
            
        };

    }
}
