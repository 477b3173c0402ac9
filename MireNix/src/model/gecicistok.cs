/*
 * Flat property bag of stock-card fields with no logic. It covers names, codes, tax rates,
 * dimensions, flags and a registration date, followed by eight plural-named string properties.
 */
using System;

namespace MireNix.model
{
    public class gecicistok
    {
        /// <summary>
        /// Unlike the other models, none of these string properties has an initializer, so each
        /// starts as null until assigned.
        /// </summary>
        public string ek9 { get; set; }
        public string ureticiFirma { get; set; }
        public int stokno { get; set; }
        public string stokOzelKod12 { get; set; }
        public string stokOzelKod8 { get; set; }
        public string ek10 { get; set; }
        /// <summary>
        /// Both tax rates, satisKDV and alisKDV, are ints, so a fractional rate cannot be stored in
        /// them.
        /// </summary>
        public int satisKDV { get; set; }
        public bool seriTakip { get; set; }
        public string renkAdi { get; set; }
        public string stokOzelKod13 { get; set; }
        public string stokOzelKod9 { get; set; }
        public string stokOzelKod10 { get; set; }
        public string stokOzelKod11 { get; set; }
        /// <summary>
        /// ek1 to ek5 are doubles while ek6 to ek10 are strings. Code that fills the numbered
        /// extras must follow this split.
        /// </summary>
        public double ek2 { get; set; }
        public string altKataGori { get; set; }
        public double ek3 { get; set; }
        public string stokOzelKod14 { get; set; }
        public string stokOzelKod2 { get; set; }
        public string stokOzelKod15 { get; set; }
        public string stokOzelKod3 { get; set; }
        public double ek1 { get; set; }
        public string birim { get; set; }
        public string ek6 { get; set; }
        public string stokOzelKod1 { get; set; }
        public string ek7 { get; set; }
        public string pKod { get; set; }
        public string anaGrupAdi { get; set; }
        public string stokOzelKod6 { get; set; }
        public double ek4 { get; set; }
        public int rafOmru { get; set; }
        public string stokOzelKod7 { get; set; }
        public double ek5 { get; set; }
        public bool yazarkasaUrunu { get; set; }
        public double kg { get; set; }
        public string bedenAdi { get; set; }
        public string stokOzelKod4 { get; set; }
        public string stokOzelKod5 { get; set; }
        public string teraziKod { get; set; }
        public string anaBarkod { get; set; }
        public string anaKatagori { get; set; }
        public bool teraziUrunu { get; set; }
        public int alisKDV { get; set; }
        public double en { get; set; }
        public bool web { get; set; }
        public string kod { get; set; }
        /// <summary>
        /// This property is spelled barkoNo, unlike barkodno in stokkarti and barkodsor. Anything
        /// that maps properties by name must use this exact spelling.
        /// </summary>
        public int barkoNo { get; set; }
        public string grupAdi { get; set; }
        public bool aktif { get; set; }
        public string reyonAdi { get; set; }
        public string dpKod { get; set; }
        public string ozelKod { get; set; }
        public string digerAdi { get; set; }
        public string barkod { get; set; }
        public string adi { get; set; }
        public string arama { get; set; }
        public string ureticiKodu { get; set; }
        /// <summary>
        /// kayitTarih is a non-nullable DateTime, so an unset value reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime kayitTarih { get; set; }
        public double yukseklik { get; set; }
        public double boy { get; set; }
        public string departmanAdi { get; set; }
        public string ek8 { get; set; }
        public string saticiFirma { get; set; }
        public string altGrupAdi { get; set; }

        /// <summary>
        /// These eight properties are each typed as a single string, not as a collection.
        /// </summary>
        public string altkatagoriler { get; set; }
        public string anakatagoriler { get; set; }
        public string katagoriler { get; set; }
        public string departmanlar { get; set; }
        public string ozelkodlar { get; set; }
        public string anagruplar { get; set; }
        public string gruplar { get; set; }
        public string birimler { get; set; }

    }
}
