using Xamarin.Forms;
using System.Net.Http;
using MireNix.bilgi;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MireNix
{
    public class gecici
    {
        public string kullaniciadi { get; set; } = "";
        public string kullanicisifre { get; set; } = "";
        public string yol { get; set; } = "";
        public string port { get; set; } = "8080";
        public bool sakla { get; set; }
        public string ip { get; set; } = "192.168.1.113";
    }
    public static class genelayar
    {

        public static string kullaniciadi { get; set; } = "";
        public static string kullanicisifre { get; set; } = "";
        public static bool demo { get; set; } = false;
        public static HttpClient client { get; set; } = new HttpClient();
        public static bool girildimi { get; set; } = false;
        public static string port { get; set; } = "8080";
        public static string ip { get; set; } = "192.168.1.105";
        public static bool sakla { get; set; } = true;



        public static int depono { get; set; } = 0;

        public static string yol
        {
            get
            {
                return "http://" + ip + ":" + port + "/";
            }
        }
        public static void Yukle()
        {
            var x = DependencyService.Get<IBilgi>().Yukle();
            genelayar.client.MaxResponseContentBufferSize = 9999999;
            if (x != string.Empty)
            {
                var a = JsonConvert.DeserializeObject<gecici>(x);
                genelayar.ip = a.ip;
                genelayar.port = a.port;
                genelayar.kullaniciadi = a.kullaniciadi;
                genelayar.kullanicisifre = a.kullanicisifre;
                genelayar.sakla = a.sakla;

            }
        }
        public static void Sakla()
        {
            var x = JsonConvert.SerializeObject(new gecici { kullaniciadi = kullaniciadi, kullanicisifre = kullanicisifre, port = port, ip = ip, sakla = sakla });
            DependencyService.Get<IBilgi>().Kaydet(x);
        }
    }

}
