/*
 * Works like the other permission queries, but posts the user name to the "stokdegistirsor"
 * endpoint. varmi reflects the reply and hata reflects a thrown request. Both flags are meaningful
 * only after awaiting Sor.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MireNix
{
    public class TStokDegistirYetkisi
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
                HttpResponseMessage icerik = await genelayar.client.PostAsync(genelayar.yol + "stokdegistirsor", postData);
                sonuc = icerik.Content.ReadAsStringAsync().Result;
                // The reply must be exactly "evet", with matching case, for varmi to be true.
                // Every other body sets it false.
                varmi = sonuc == "evet";
            }
            catch (Exception ex)
            {
                // A failure leaves varmi unchanged from before. hata latches true because nothing
                // in this class resets it.
                sonuc = ex.Message;
                hata = true;
            }
        }
    }
}
