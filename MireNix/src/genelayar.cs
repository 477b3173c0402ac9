/*
 * Holds app-wide connection settings and login data as static state, and persists them as JSON
 * through the platform IBilgi service. Yukle reads the stored text, sets the client buffer limit,
 * and copies a deserialized gecici into the statics; Sakla serializes the statics back. yol builds
 * the base URL from ip and port, so Yukle should run before requests use it.
 */
using Xamarin.Forms;
using System.Net.Http;
using MireNix.bilgi;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MireNix
{
    /// <summary>
    /// Serialization shape for Sakla and Yukle; fields missing from stored JSON keep these
    /// initializer defaults.
    /// </summary>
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
            var metin = DependencyService.Get<IBilgi>().Yukle();
            genelayar.client.MaxResponseContentBufferSize = 9999999;
            // Empty stored text leaves the compiled-in defaults untouched.
            if (metin != string.Empty)
            {
                var ayar = JsonConvert.DeserializeObject<gecici>(metin);
                genelayar.ip = ayar.ip;
                genelayar.port = ayar.port;
                genelayar.kullaniciadi = ayar.kullaniciadi;
                genelayar.kullanicisifre = ayar.kullanicisifre;
                genelayar.sakla = ayar.sakla;

            }
        }
        /// <summary>
        /// demo, girildimi and depono are not saved.
        /// </summary>
        public static void Sakla()
        {
            var metin = JsonConvert.SerializeObject(new gecici { kullaniciadi = kullaniciadi, kullanicisifre = kullanicisifre, port = port, ip = ip, sakla = sakla });
            DependencyService.Get<IBilgi>().Kaydet(metin);
        }
    }

}
