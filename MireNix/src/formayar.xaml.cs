/*
 * Settings page that fills two entries from genelayar's ip and port when built; on save it writes
 * their trimmed text back, calls genelayar.Sakla and confirms with an alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MireNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class formayar : ContentPage
    {
        public formayar()
        {
            InitializeComponent();

            txtip.Text = genelayar.ip;
            txtport.Text = genelayar.port;
           
        }

        private async void kaydettus_Clicked(object sender, EventArgs e)
        {
           
            genelayar.port = txtport.Text.Trim();
            genelayar.ip = txtip.Text.Trim();
            genelayar.Sakla();
            await DisplayAlert("Bilgi", "Kayıt Yapıldı !", "Tamam");
        }
    }
}
