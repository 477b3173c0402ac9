// The stand-in phone's platform for Xamarin.Forms: its main thread (AnaIs), the services a Forms
// platform gives (Servisler) and its system resources (SistemKaynaklari).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Telefon
{
    /// <summary>
    /// The UI thread: work posted to it runs in order on the thread that runs an action, until
    /// nothing is queued and no async void handler of the app is still under way.
    /// </summary>
    public sealed class AnaIs : SynchronizationContext
    {
        public static readonly AnaIs Ornek = new AnaIs();
        readonly BlockingCollection<Action> kuyruk = new BlockingCollection<Action>();
        int bekleyen;

        public override void Post(SendOrPostCallback d, object state) => kuyruk.Add(() => d(state));

        public override void OperationStarted() => Interlocked.Increment(ref bekleyen);

        public override void OperationCompleted() => Interlocked.Decrement(ref bekleyen);

        public override SynchronizationContext CreateCopy() => this;

        public void Calistir(Action is_)
        {
            var onceki = Current;
            SetSynchronizationContext(this);
            try
            {
                Yurut(is_);
                DateTime sinir = DateTime.UtcNow.AddSeconds(30);
                while (true)
                {
                    if (kuyruk.TryTake(out Action sonraki, Volatile.Read(ref bekleyen) > 0 ? 20 : 0))
                    {
                        Yurut(sonraki);
                    }
                    else if (Volatile.Read(ref bekleyen) == 0)
                    {
                        return;
                    }
                    else if (DateTime.UtcNow > sinir)
                    {
                        Ekran.Yazdir("(uygulama yanıt vermiyor)");
                        return;
                    }
                }
            }
            finally
            {
                SetSynchronizationContext(onceki);
            }
        }

        static void Yurut(Action is_)
        {
            try
            {
                is_();
            }
            catch (Exception ex)
            {
                // On a real phone an unhandled exception closes the app; here it is shown.
                Ekran.Yazdir("!! Uygulama hatası: " + ex);
            }
        }
    }

    sealed class Servisler : IPlatformServices
    {
        static readonly HttpClient indirici = new HttpClient();

        public bool IsInvokeRequired => SynchronizationContext.Current != AnaIs.Ornek;

        /// <summary>
        /// The theme is always light here, whereas Android reports the system's dark or light
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => AnaIs.Ornek.Post(_ => action(), null);

        /// <summary>
        /// Animations cannot run here: on Android a ticker drives them, but creating one throws.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException("Bu telefonda animasyon yok.");

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var cevap = await indirici.GetAsync(uri, cancellationToken);
            return cevap.IsSuccessStatusCode ? await cevap.Content.ReadAsStreamAsync() : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new Depo();

        /// <summary>
        /// The address is only printed here instead of being opened in another app, as Android
        /// would do.
        /// </summary>
        public void OpenUriAction(Uri uri) => Ekran.Yazdir("→ Açılan adres: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer saat = null;
            saat = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback())
                {
                    saat.Dispose();
                }
            }), null, interval, interval);
        }

        public void QuitApplication() => Ekran.Yazdir("(uygulama kapandı)");

        /// <summary>
        /// Native views are never measured here: every size request is zero, where Android measures
        /// the rendered view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
    }

    /// <summary>The app's private storage (Forms keeps its image cache there), under its files folder.</summary>
    sealed class Depo : IIsolatedStorageFile
    {
        readonly string kok = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".depo");

        string Yol(string yol) => Path.Combine(kok, yol);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Yol(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Yol(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Yol(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Yol(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Yol(path), mode, access, share));
    }

    sealed class SistemKaynaklari : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
