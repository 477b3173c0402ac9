using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using MireNix;
using MireNix.Droid.bilgi;
using Newtonsoft.Json;
using Sunucu;
using Telefon;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MireNix.Tests
{
    /// <summary>
    /// One stock server replacement on a free 127.0.0.1 port, and the app started once through its
    /// MainActivity on the stand-in phone, with HOME in a temporary folder and the settings file
    /// pointing at the server.
    /// </summary>
    public sealed class Kurulum : IDisposable
    {
        public static Veri Veri { get; private set; }
        public static int Port { get; private set; }
        /// <summary>A server that answers every request with an HTML error page.</summary>
        public static int HataPort { get; private set; }
        public static Android.App.Activity Aktivite { get; private set; }
        /// <summary>Everything the phone's screen printed.</summary>
        public static StringWriter Ekrandakiler { get; } = new StringWriter();
        readonly string ev = Path.Combine(Path.GetTempPath(), "mirenix-" + Guid.NewGuid().ToString("N"));
        readonly WebApplication sunucu;
        readonly WebApplication hataSunucusu;

        static int BosPort()
        {
            var dinleyici = new TcpListener(IPAddress.Loopback, 0);
            dinleyici.Start();
            int port = ((IPEndPoint)dinleyici.LocalEndpoint).Port;
            dinleyici.Stop();
            return port;
        }

        public Kurulum()
        {
            Directory.CreateDirectory(ev);
            Console.SetOut(TextWriter.Synchronized(Ekrandakiler));
            Environment.SetEnvironmentVariable("HOME", ev);
            Port = BosPort();
            Veri = Veri.Yukle(Path.Combine(AppContext.BaseDirectory, "veri.json"));
            sunucu = StokSunucusu.Olustur(Port, Veri);
            sunucu.StartAsync().Wait();
            HataPort = BosPort();
            var kurucu = WebApplication.CreateBuilder();
            kurucu.Logging.ClearProviders();
            kurucu.WebHost.UseUrls($"http://127.0.0.1:{HataPort}");
            hataSunucusu = kurucu.Build();
            hataSunucusu.Run(istek =>
            {
                istek.Response.StatusCode = 500;
                return istek.Response.WriteAsync("<html><body>Sunucu hatası</body></html>");
            });
            hataSunucusu.StartAsync().Wait();

            // The app's files folder, which the phone makes at start, gets the settings file first.
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            File.WriteAllText(new Bilgi().GetYol(), JsonConvert.SerializeObject(new gecici { ip = "127.0.0.1", port = Port.ToString() }));
            Aktivite = Ekran.Baslat();
        }

        public void Dispose()
        {
            sunucu.StopAsync().Wait();
            hataSunucusu.StopAsync().Wait();
            Directory.Delete(ev, true);
        }
    }

    [CollectionDefinition("telefon")]
    public class TelefonKoleksiyonu : ICollectionFixture<Kurulum>
    {
    }

    /// <summary>A test on the shared phone fails when the app crashed while it ran.</summary>
    [Collection("telefon")]
    public abstract class TelefonTesti : IDisposable
    {
        public void Dispose()
        {
            string ekran = Kurulum.Ekrandakiler.ToString();
            Kurulum.Ekrandakiler.GetStringBuilder().Clear();
            Assert.DoesNotContain("!! Uygulama hatası", ekran);
            Assert.DoesNotContain("(uygulama yanıt vermiyor)", ekran);
        }
    }

    /// <summary>Steps a user takes on the phone, through the stand-in screen's actions.</summary>
    static class Kullanim
    {
        public static T Oge<T>(string ad) where T : Element =>
            Ekran.Sayfa.FindByName<T>(ad) ?? throw new InvalidOperationException(ad + " yok: " + Ekran.Sayfa.Title);

        public static void AnaSayfa()
        {
            while (!(Ekran.Sayfa is MainPage))
            {
                Ekran.Geri();
            }
        }

        public static string Menu(string adi)
        {
            AnaSayfa();
            return Ekran.Satir(Oge<ListView>("ListViewMenu"), menudata.menulist.ToList().FindIndex(m => m.adi == adi));
        }

        /// <summary>The app has no sign-out: each sign-in starts from a signed-out app.</summary>
        public static string GirisYap(string adi, string sifre)
        {
            genelayar.girildimi = false;
            genelayar.demo = false;
            Menu("Barkod Okut");
            Assert.IsType<formgiris>(Ekran.Sayfa);
            Ekran.Yaz(Oge<Entry>("txtkullanici"), adi);
            Ekran.Yaz(Oge<Entry>("txtsifre"), sifre);
            return Ekran.Dokun(Oge<Button>("giristus"));
        }

        /// <summary>Types a code on the scanner page that is on top, as the camera would read it.</summary>
        public static string Okut(string kod)
        {
            var tarayici = Assert.IsType<ZXing.Net.Mobile.Forms.ZXingScannerPage>(Ekran.Sayfa);
            var giris = ((StackLayout)tarayici.Content).Children.OfType<Entry>().Single();
            Ekran.Yaz(giris, kod);
            return Ekran.Gir(giris);
        }

        /// <summary>Runs the steps with the app pointed at the server that answers with an error page.</summary>
        public static string HataSayfasiyla(Func<string> adimlar)
        {
            string port = genelayar.port;
            genelayar.port = Kurulum.HataPort.ToString();
            try
            {
                return adimlar();
            }
            finally
            {
                genelayar.port = port;
            }
        }

        public static string[] Satirlar() =>
            Ekran.Goster().Split('\n').Where(s => s.Contains("satır: ")).Select(s => s.Substring(s.IndexOf("satır: ") + 7).Trim()).ToArray();
    }
}
