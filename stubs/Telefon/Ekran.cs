// The stand-in phone's screen and launcher. Baslat starts the [Activity(MainLauncher = true)]
// class as Android does; the app's pages are shown as numbered lines of text, its alerts are
// printed and answered with their button, and typed actions (tap, type, enter, pick, back, show)
// act on what was shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Telefon
{
    public static class Ekran
    {
        static readonly object abone = new object();
        static readonly StringBuilder gosterilen = new StringBuilder();
        static readonly List<object> ogeler = new List<object>();
        static readonly HashSet<ScrollView> kaydirmalar = new HashSet<ScrollView>();
        static bool kuruldu;

        public static Application Uygulama { get; private set; }

        /// <summary>The page on top of the navigation stack.</summary>
        public static Page Sayfa
        {
            get
            {
                Page p = Uygulama?.MainPage;
                while (p is IPageContainer<Page> kap && kap.CurrentPage != null)
                {
                    p = kap.CurrentPage;
                }
                return p;
            }
        }

        public static void Yazdir(string satir)
        {
            lock (gosterilen)
            {
                gosterilen.AppendLine(satir);
            }
            Console.WriteLine(satir);
        }

        internal static void Kur()
        {
            if (kuruldu)
            {
                return;
            }
            kuruldu = true;
            // Android gives every app its files folder; here it is the Personal folder under HOME.
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            Device.PlatformServices = new Servisler();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SistemKaynaklari>();
            MessagingCenter.Subscribe<Page, AlertArguments>(abone, Page.AlertSignalName, (sayfa, uyari) =>
            {
                // Unlike Android, where an alert waits for the user's tap, the alert is resolved
                // at once here: with an Accept button it returns true, with only Cancel it returns
                // false.
                string dugme = uyari.Accept ?? uyari.Cancel;
                Yazdir($"[{uyari.Title}] {uyari.Message} [{dugme}]");
                uyari.SetResult(uyari.Accept != null);
            });
        }

        internal static void Ac(Application uygulama)
        {
            Application.SetCurrentApplication(uygulama);
            Uygulama = uygulama;
            if (uygulama.MainPage is NavigationPage nav)
            {
                nav.Pushed += (s, e) =>
                {
                    var yigin = nav.Navigation.NavigationStack;
                    (yigin.Count > 1 ? yigin[yigin.Count - 2] : null)?.SendDisappearing();
                    Belir(e.Page);
                };
                nav.Popped += (s, e) => { e.Page.SendDisappearing(); Belir(nav.CurrentPage); };
                nav.PoppedToRoot += (s, e) => Belir(nav.CurrentPage);
            }
            Belir(uygulama.MainPage);
            uygulama.SendStart();
        }

        static void Belir(Page sayfa)
        {
            for (Page p = sayfa; p != null; p = (p as IPageContainer<Page>)?.CurrentPage)
            {
                // Pages are marked platform-enabled here but no renderer is created for them, so,
                // unlike Android, no native views exist.
                p.IsPlatformEnabled = true;
                foreach (var sv in Alt(p).OfType<ScrollView>().Where(kaydirmalar.Add))
                {
                    // A scroll request jumps straight to its target and is reported finished at
                    // once, with no animation, where Android scrolls the native view.
                    sv.ScrollToRequested += (s, e) =>
                    {
                        sv.SetScrolledPosition(e.ScrollX, e.ScrollY);
                        sv.SendScrollFinished();
                    };
                }
            }
            sayfa.SendAppearing();
        }

        static IEnumerable<Element> Alt(Element e)
        {
            yield return e;
            foreach (var c in ((IElementController)e).LogicalChildren.SelectMany(Alt))
            {
                yield return c;
            }
        }

        /// <summary>
        /// Starts the app: finds the launcher activity among the app's assemblies, as Android finds
        /// it in the manifest, and creates it.
        /// </summary>
        public static Activity Baslat()
        {
            foreach (string dosya in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try { Assembly.Load(AssemblyName.GetAssemblyName(dosya)); } catch (Exception) { }
            }
            Type tur = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("MainLauncher = true olan bir aktivite bulunamadı.");
            var aktivite = (Activity)Activator.CreateInstance(tur);
            Yap(() => aktivite.Olustur(null));
            return aktivite;
        }

        /// <summary>Runs an action on the main thread until the app is idle; returns what it showed.</summary>
        public static string Yap(Action is_)
        {
            lock (gosterilen)
            {
                gosterilen.Clear();
            }
            AnaIs.Ornek.Calistir(is_);
            lock (gosterilen)
            {
                return gosterilen.ToString();
            }
        }

        public static string Dokun(object oge)
        {
            if (oge is VisualElement ve && !ve.IsEnabled || oge is MenuItem mi && !mi.IsEnabled)
            {
                return Yap(() => Yazdir("(kapalı)"));
            }
            return Yap(() =>
            {
                switch (oge)
                {
                    case Button b: b.SendClicked(); break;
                    case ImageButton ib: ib.SendClicked(); break;
                    case MenuItem m: ((IMenuItemController)m).Activate(); break;
                    case CheckBox c: c.IsChecked = !c.IsChecked; break;
                    case View v:
                        // A tap on another view here runs only the Command of its tap gesture
                        // recognizers; their Tapped event is not raised, unlike a real tap on
                        // Android.
                        foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>())
                        {
                            g.Command?.Execute(g.CommandParameter);
                        }
                        break;
                }
            });
        }

        public static string Satir(ListView liste, int sira)
        {
            var hucreler = ((ITemplatedItemsView<Cell>)liste).TemplatedItems;
            return Yap(() => liste.NotifyRowTapped(sira, hucreler[sira]));
        }

        public static string Yaz(Entry giris, string metin) => Yap(() => giris.Text = metin);

        public static string Gir(Entry giris) => Yap(() => giris.SendCompleted());

        public static string Sec(Picker secim, int sira) => Yap(() => secim.SelectedIndex = sira);

        public static string Geri() => Yap(() =>
        {
            // On Android a back press the app does not handle finishes the activity; here the app
            // stays open and a line is printed instead.
            if (!Uygulama.MainPage.SendBackButtonPressed())
            {
                Yazdir("(ana sayfadasınız)");
            }
        });

        /// <summary>Prints the page on top as numbered lines and returns that text.</summary>
        public static string Goster()
        {
            Page sayfa = Sayfa;
            var sb = new StringBuilder();
            ogeler.Clear();
            sb.AppendLine("=== " + sayfa.Title + " ===");
            foreach (var t in sayfa.ToolbarItems)
            {
                Satir(sb, t, "[araç: " + (t.Text ?? (t.IconImageSource as FileImageSource)?.File) + "]" + (t.IsEnabled ? "" : " (kapalı)"));
            }
            Dolas(sayfa, sb);
            Console.Write(sb);
            return sb.ToString();
        }

        static void Satir(StringBuilder sb, object oge, string metin)
        {
            ogeler.Add(oge);
            sb.AppendLine($"{ogeler.Count,3}. {metin}");
        }

        static void Dolas(Element e, StringBuilder sb)
        {
            if (e is VisualElement v && !v.IsVisible)
            {
                return;
            }
            string kapali = e is VisualElement k && !k.IsEnabled ? " (kapalı)" : "";
            switch (e)
            {
                case Label l:
                    Satir(sb, l, l.Text + (l.GestureRecognizers.Count > 0 ? " (dokunulur)" : ""));
                    break;
                case Entry en:
                    string metin = en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text;
                    Satir(sb, en, $"Giriş: [{metin}]" + (string.IsNullOrEmpty(en.Placeholder) ? "" : $" ({en.Placeholder})") + kapali);
                    break;
                case Button b:
                    Satir(sb, b, $"<{b.Text}>" + kapali);
                    break;
                case ImageButton ib:
                    Satir(sb, ib, $"<resim: {(ib.Source as FileImageSource)?.File}>" + kapali);
                    break;
                case CheckBox c:
                    Satir(sb, c, (c.IsChecked ? "[x]" : "[ ]") + kapali);
                    break;
                case Picker p:
                    var secenekler = p.Items.Select((s, i) => $"{i}={s}");
                    Satir(sb, p, $"Seçim: {p.SelectedItem ?? "-"}  ({string.Join(", ", secenekler)})" + kapali);
                    break;
                case ListView lv:
                    if (lv.Header is View baslik)
                    {
                        Dolas(baslik, sb);
                    }
                    var hucreler = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                    for (int i = 0; i < hucreler.Count; i++)
                    {
                        Satir(sb, (lv, i), "satır: " + HucreYazisi(hucreler[i]));
                    }
                    break;
                default:
                    foreach (var c in ((IElementController)e).LogicalChildren)
                    {
                        Dolas(c, sb);
                    }
                    break;
            }
        }

        static string HucreYazisi(Cell hucre)
        {
            switch (hucre)
            {
                case TextCell t:
                    return t.Text + (string.IsNullOrEmpty(t.Detail) ? "" : " - " + t.Detail);
                case ViewCell vc:
                    return string.Join("  ", Alt(vc.View).OfType<Label>().Where(l => l.IsVisible).Select(l => l.Text));
                default:
                    return hucre.ToString();
            }
        }

        /// <summary>Runs one typed action on what was shown last, then shows the page.</summary>
        public static string Komut(string satir)
        {
            string[] p = satir.Trim().Split(new[] { ' ' }, 3);
            object oge = int.TryParse(p.Length > 1 ? p[1] : "", out int n) && n >= 1 && n <= ogeler.Count ? ogeler[n - 1] : null;
            switch (p[0])
            {
                case "tap" when oge is ValueTuple<ListView, int> satirOgesi:
                    Satir(satirOgesi.Item1, satirOgesi.Item2);
                    break;
                case "tap" when oge != null:
                    Dokun(oge);
                    break;
                case "type" when oge is Entry giris:
                    Yaz(giris, p.Length > 2 ? p[2] : "");
                    break;
                case "enter" when oge is Entry giris:
                    Gir(giris);
                    break;
                case "pick" when oge is Picker secim && p.Length > 2 && int.TryParse(p[2], out int sira):
                    Sec(secim, sira);
                    break;
                case "back":
                    Geri();
                    break;
                case "show":
                    break;
                default:
                    Console.WriteLine("Komutlar: tap N | type N METİN | enter N | pick N SIRA | back | show | quit");
                    return "";
            }
            return Goster();
        }

        /// <summary>The launcher: starts the app, then reads actions from the keyboard.</summary>
        public static int Calistir(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--camera")
                {
                    Kamera.Resim = Path.GetFullPath(args[i + 1]);
                }
            }
            Baslat();
            Goster();
            string satir;
            while ((satir = Console.ReadLine()) != null && satir.Trim() != "quit")
            {
                if (satir.Trim() != "")
                {
                    Komut(satir);
                }
            }
            return 0;
        }
    }
}
