// Stand-in for Xam.Plugin.Media (not served by NuGet): the phone's camera taking a photo. The
// picture the phone was given at start (--camera FILE, or Kamera.Resim) is what the camera sees:
// TakePhotoAsync copies it into the app's files under the options' Directory and returns it.
// With no picture given, the phone has no camera.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        MaxWidthHeight
    }

    public enum CameraDevice
    {
        Rear
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public bool SaveToAlbum { get; set; }
        public int CompressionQuality { get; set; }
        public int CustomPhotoSize { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int MaxWidthHeight { get; set; }
        public CameraDevice DefaultCamera { get; set; }
        public bool AllowCropping { get; set; }
    }

    public sealed class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new Telefon.Kamera();
    }
}

namespace Telefon
{
    public sealed class Kamera : IMedia
    {
        /// <summary>The picture the camera sees; null when the phone was given none.</summary>
        public static string Resim { get; set; }

        public Task<bool> Initialize() => Task.FromResult(true);

        public bool IsCameraAvailable => Resim != null && File.Exists(Resim);

        public bool IsTakePhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            string klasor = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), options.Directory ?? "");
            Directory.CreateDirectory(klasor);
            string dosya = Path.Combine(klasor, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + Path.GetExtension(Resim));
            File.Copy(Resim, dosya, true);
            Ekran.Yazdir("📷 Kamera: " + Path.GetFileName(Resim) + " çekildi");
            return Task.FromResult(new MediaFile(dosya));
        }
    }
}
