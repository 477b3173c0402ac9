using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MireNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // Saved address, port and credentials are loaded before the first page is built.
            genelayar.Yukle();
            MainPage = new NavigationPage(new MainPage());
        }
    }
}
