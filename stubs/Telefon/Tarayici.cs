// Stand-in for ZXing.Net.Mobile (not served by NuGet): the phone's camera reading a code. The
// scanner page shows one Entry; the code typed there and completed is what the camera read, and it
// is raised once through OnScanResult while IsScanning is true. ZXing.Result and
// ZXing.BarcodeFormat come from the served ZXing.Net package.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; }
        public bool UseNativeScanning { get; set; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; } = true;

        public ZXingScannerPage(ZXing.Mobile.MobileBarcodeScanningOptions options)
        {
            BarcodeFormat bicim = options?.PossibleFormats?.FirstOrDefault() ?? BarcodeFormat.All_1D;
            var kod = new Entry { Placeholder = "kameranın okuduğu kod" };
            kod.Completed += (s, e) =>
            {
                if (IsScanning && !string.IsNullOrEmpty(kod.Text))
                {
                    OnScanResult?.Invoke(new Result(kod.Text, null, null, bicim));
                }
            };
            Content = new StackLayout { Children = { kod } };
        }
    }
}
