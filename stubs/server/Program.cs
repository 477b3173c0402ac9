// Working replacement of the shop's stock server (the real one can't be had here).
// Usage: dotnet run --project stubs/server [-- PORT]   (8080 by default, bound to 127.0.0.1 only)
int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
var uygulama = Sunucu.StokSunucusu.Olustur(port, Sunucu.Veri.Yukle(Path.Combine(AppContext.BaseDirectory, "veri.json")));
Console.WriteLine($"Stok sunucusu: http://127.0.0.1:{port}/");
uygulama.Run();
