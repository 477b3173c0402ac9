/*
 * Declares device and path lookups, plus saving and loading back one string.
 */
namespace MireNix.bilgi
{
    public interface IBilgi
    {
        string GetCihaz();
        string GetYol();
        void Kaydet(string data);
        string Yukle();
    }
}
