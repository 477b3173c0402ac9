// Working replacement of the shop's stock server: the endpoints exactly as the app calls them,
// answered from the in-memory data (Veri) and what was sent.
using System.Globalization;
using System.Text.Json;
using MireNix.model;

namespace Sunucu
{
    public static class StokSunucusu
    {
        static readonly JsonSerializerOptions json = new() { PropertyNamingPolicy = null };

        public static WebApplication Olustur(int port, Veri veri)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();

            app.MapPost("/kullanici", async (HttpRequest r) =>
            {
                var f = await r.ReadFormAsync();
                lock (veri)
                {
                    var k = veri.kullanicilar.FirstOrDefault(x => x.adi == f["adi"] && x.sifre == f["sifre"]);
                    return Results.Json(k == null
                        ? new kullanicisonuc { sonuc = 0, degistirme = "HAYIR", gorme = "HAYIR" }
                        : new kullanicisonuc { sonuc = 1, depono = k.depono, degistirme = EvetHayir(k.degistirme), gorme = EvetHayir(k.gorme) });
                }
            });
            app.MapPost("/sayimyetkisor", (HttpRequest r) => Yetki(r, veri, k => k.sayim));
            app.MapPost("/stokeklesor", (HttpRequest r) => Yetki(r, veri, k => k.stokekle));
            app.MapPost("/stokdegistirsor", (HttpRequest r) => Yetki(r, veri, k => k.stokdegistir));

            app.MapPost("/okut", async (HttpRequest r) =>
            {
                var f = await r.ReadFormAsync();
                lock (veri)
                {
                    veri.okutulanlar.Add(f["barkod"]);
                }
                return Results.Text("tamam");
            });

            app.MapPost("/barkodbul", async (HttpRequest r) =>
            {
                var f = await r.ReadFormAsync();
                string aranan = f["aranan"];
                lock (veri)
                {
                    var kayitli = veri.stoklar.FirstOrDefault(s => s.barkod == aranan);
                    var kart = kayitli == null ? new gecicistok { stokno = 0, barkod = aranan } : Kopya(kayitli);
                    kart.anakatagoriler = string.Join(";", veri.anakatagoriler);
                    kart.altkatagoriler = string.Join(";", veri.katagoriler.Keys);
                    kart.katagoriler = string.Join(";", veri.katagoriler.Select(x => x.Key + "=" + x.Value));
                    kart.departmanlar = string.Join(";", veri.departmanlar);
                    kart.ozelkodlar = string.Join(";", veri.ozelkodlar);
                    kart.anagruplar = string.Join(";", veri.anagruplar);
                    kart.gruplar = string.Join(";", veri.gruplar.Select(x => x.Key + "=" + x.Value));
                    kart.birimler = string.Join(";", veri.birimler);
                    // Text fields go out as "" rather than null: the form puts them in entries and trims them.
                    foreach (var p in typeof(gecicistok).GetProperties().Where(p => p.PropertyType == typeof(string) && p.GetValue(kart) == null))
                    {
                        p.SetValue(kart, "");
                    }
                    return Results.Json(kart);
                }
            });

            app.MapPost("/gelenstok", async (HttpRequest r) =>
            {
                var f = await r.ReadFormAsync();
                var kart = JsonSerializer.Deserialize<gecicistok>(f["stokbilgisi"].ToString(), json);
                // The choice lists travel with the card but are not part of it.
                kart.anakatagoriler = kart.altkatagoriler = kart.katagoriler = kart.departmanlar = null;
                kart.ozelkodlar = kart.anagruplar = kart.gruplar = kart.birimler = null;
                lock (veri)
                {
                    if (kart.stokno == 0)
                    {
                        var baska = veri.stoklar.FirstOrDefault(s => s.barkod == kart.barkod || s.kod == kart.kod);
                        if (baska != null)
                        {
                            string neden = baska.barkod == kart.barkod ? $"{kart.barkod} barkodu" : $"{kart.kod} kodu";
                            return Results.Json(new donusbilgisi { hata = true, mesaj = $"{neden} {baska.stokno} numaralı stok kartında ({baska.adi}) kayıtlı." });
                        }
                        kart.stokno = veri.stoklar.Select(s => s.stokno).DefaultIfEmpty(0).Max() + 1;
                        kart.barkoNo = veri.stoklar.Select(s => s.barkoNo).DefaultIfEmpty(0).Max() + 1;
                        kart.kayitTarih = DateTime.Now;
                        veri.stoklar.Add(kart);
                    }
                    else
                    {
                        int sira = veri.stoklar.FindIndex(s => s.stokno == kart.stokno);
                        if (sira < 0)
                        {
                            return Results.Json(new donusbilgisi { hata = true, mesaj = $"{kart.stokno} numaralı stok kartı yok." });
                        }
                        veri.stoklar[sira] = kart;
                    }
                    return Results.Json(new donusbilgisi { hata = false, mesaj = kart.stokno.ToString() });
                }
            });

            app.MapPost("/stoklistesi", async (HttpRequest r) =>
            {
                var f = await r.ReadFormAsync();
                string aranan = f["aranan"].ToString();
                int.TryParse(f["depono"], out int depono);
                lock (veri)
                {
                    return Results.Json(veri.stoklar
                        .Where(s => aranan == "" || new[] { s.barkod, s.kod, s.adi }.Any(a => a != null && a.Contains(aranan, StringComparison.OrdinalIgnoreCase)))
                        .Select(s => new
                        {
                            StokNo = s.stokno.ToString(),
                            BarkodNo = s.barkoNo.ToString(),
                            Barkod = s.barkod ?? "",
                            Kod = s.kod ?? "",
                            Adi = s.adi ?? "",
                            Departman = s.departmanAdi ?? "",
                            Raf = s.ek6 ?? "",
                            EkBarkod = s.ureticiKodu ?? "",
                            kalan = veri.Kalan(depono, s.stokno)
                        }).ToList());
                }
            });

            app.MapPost("/raf", (HttpRequest r) => KartDegistir(r, veri, (k, f) => k.ek6 = f["raf"]));
            app.MapPost("/ekbarkod", (HttpRequest r) => KartDegistir(r, veri, (k, f) => k.ureticiKodu = f["ekbarkod"]));

            app.MapPost("/resimgelen", async (HttpRequest r) =>
            {
                var f = await r.ReadFormAsync();
                string no = f["kullanicibak"];
                var dosya = f.Files.GetFile(no);
                if (!int.TryParse(no, out int stokno) || dosya == null)
                {
                    return Results.BadRequest("resim yok");
                }
                using var bellek = new MemoryStream();
                await dosya.CopyToAsync(bellek);
                lock (veri)
                {
                    veri.resimler[stokno] = bellek.ToArray();
                }
                return Results.Text("tamam");
            });

            app.MapGet("/resim", (int stokno) =>
            {
                lock (veri)
                {
                    return veri.resimler.TryGetValue(stokno, out byte[] resim) ? Results.Bytes(resim, "image/jpeg") : Results.NotFound();
                }
            });

            app.MapPost("/sayimgir", async (HttpRequest r) =>
            {
                var f = await r.ReadFormAsync();
                var sayim = new Sayim
                {
                    depono = int.Parse(f["depono"]),
                    stokno = int.Parse(f["stokno"]),
                    barkod = f["barkod"],
                    adet = double.Parse(f["adet"], CultureInfo.InvariantCulture),
                    onceadet = double.Parse(f["onceadet"], CultureInfo.InvariantCulture)
                };
                lock (veri)
                {
                    veri.sayimlar.Add(sayim);
                }
                return Results.Text("tamam");
            });

            return app;
        }

        static string EvetHayir(bool b) => b ? "EVET" : "HAYIR";

        static async Task<IResult> Yetki(HttpRequest r, Veri veri, Func<Kullanici, bool> hak)
        {
            var f = await r.ReadFormAsync();
            lock (veri)
            {
                var k = veri.kullanicilar.FirstOrDefault(x => x.adi == f["kullanici"]);
                return Results.Text(k != null && hak(k) ? "evet" : "hayir");
            }
        }

        static async Task<IResult> KartDegistir(HttpRequest r, Veri veri, Action<gecicistok, IFormCollection> degistir)
        {
            var f = await r.ReadFormAsync();
            lock (veri)
            {
                var kart = int.TryParse(f["stokno"], out int stokno) ? veri.stoklar.FirstOrDefault(s => s.stokno == stokno) : null;
                if (kart == null)
                {
                    return Results.NotFound("stok kartı yok");
                }
                degistir(kart, f);
                return Results.Text("tamam");
            }
        }

        static gecicistok Kopya(gecicistok k) => JsonSerializer.Deserialize<gecicistok>(JsonSerializer.Serialize(k, json), json);
    }
}
