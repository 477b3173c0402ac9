/*
 * Asks the "stokeklesor" endpoint whether the current user, sent as "kullanici", holds this
 * permission. Sor must be awaited before reading the varmi and hata flags.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MireNix
{
    public class TStokEkleYetkisi
    {
        public bool varmi
        {
            get; set;
        }

        public bool hata
        {
            get; set;
        }
        public async Task Sor()
        {
            string sonuc = "";
            var postData = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("kullanici",genelayar.kullaniciadi),
                });
            try
            {
                HttpResponseMessage icerik = await genelayar.client.PostAsync(genelayar.yol + "stokeklesor", postData);
                sonuc = icerik.Content.ReadAsStringAsync().Result;
                // varmi is true only for an exact "evet" body. Any other text, including a
                // differently cased one, yields false.
                varmi = sonuc == "evet";
            }
            catch (Exception ex)
            {
                // After an exception varmi keeps its earlier value. hata becomes true and is not
                // cleared by later calls.
                sonuc = ex.Message;
                hata = true;
            }
        }
    }
}
