// Stand-in for Plugin.SimpleAudioPlayer (not served by NuGet): the phone's speaker. It reads the
// sound it is given; having no real speaker, it prints one line on the phone's screen per play.
using System.IO;
using Plugin.SimpleAudioPlayer;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        void Load(Stream audioStream);
        void Play();
        void Seek(double position);
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer Current { get; } = new Telefon.Hoparlor();
    }
}

namespace Telefon
{
    sealed class Hoparlor : ISimpleAudioPlayer
    {
        byte[] ses = new byte[0];
        double konum;

        public void Load(Stream audioStream)
        {
            using (var bellek = new MemoryStream())
            {
                audioStream.CopyTo(bellek);
                ses = bellek.ToArray();
            }
            konum = 0;
        }

        public void Play() => Ekran.Yazdir($"♪ Hoparlör: ses çalındı ({ses.Length} bayt, {konum} sn'den)");

        public void Seek(double position) => konum = position;
    }
}
