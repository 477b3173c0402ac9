/*
 * Registered through the assembly Dependency attribute, this Android IBilgi keeps one string in
 * ayar2.txt under the personal folder; Kaydet replaces the whole file, Yukle reads it back.
 */
using MireNix.bilgi;
using System;
using System.IO;
using Xamarin.Forms;

[assembly: Dependency(typeof(MireNix.Droid.bilgi.Bilgi))]

namespace MireNix.Droid.bilgi
{
    public class Bilgi : IBilgi
    {
        public string GetCihaz() => "android";
        public string GetYol()
        {
            var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            return Path.Combine(path, "ayar2.txt");
        }

        public void Kaydet(string data) => File.WriteAllText(GetYol(), data);

        public string Yukle()
        {
            var path = GetYol();
            // A missing file, as before the first save, yields an empty string instead of an
            // exception.
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }
    }
}
