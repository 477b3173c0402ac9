/*
 * Posts the current user name as the form field "kullanici" to the "sayimyetkisor" endpoint and
 * records whether the reply grants the permission. Callers await Sor and then read varmi for the
 * answer and hata for a failed request.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MireNix
{
    public class TSayimYetkisi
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
                HttpResponseMessage icerik = await genelayar.client.PostAsync(genelayar.yol + "sayimyetkisor", postData);
                sonuc = icerik.Content.ReadAsStringAsync().Result;
                // Only a body exactly equal to "evet" sets true. Any other text sets false,
                // because the comparison is exact and case-sensitive.
                varmi = sonuc == "evet";
            }
            catch (Exception ex)
            {
                // On a thrown request varmi keeps its previous value. hata is set but never
                // cleared here, so it stays true after later successful calls.
                sonuc = ex.Message;
                hata = true;
            }
        }
    }
}
