// Stand-in phone: starts the installed app (the head in MireNix.Droid) on the text screen.
// Usage: dotnet run --project stubs/Baslat [-- --camera PICTURE]
return Telefon.Ekran.Calistir(args);
