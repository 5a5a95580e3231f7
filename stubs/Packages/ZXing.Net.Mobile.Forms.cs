// Stand-in for ZXing.Net.Mobile.Forms: the camera scanner view and its options. The camera is the
// phone stand-in's: it hands a scanned code to RaiseScanResult. Result and BarcodeFormat come from ZXing.Net.
using System.Collections.Generic;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public bool? AutoRotate { get; set; }
        public bool? TryHarder { get; set; }
        public List<BarcodeFormat> PossibleFormats { get; set; }
        public bool UseNativeScanning { get; set; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerView : View
    {
        public event ScanResultDelegate OnScanResult;

        public MobileBarcodeScanningOptions Options { get; set; }

        /// <summary>The camera runs while true.</summary>
        public bool IsScanning { get; set; }

        /// <summary>Frames are decoded while true (and scanning).</summary>
        public bool IsAnalyzing { get; set; } = true;

        public bool IsTorchOn { get; private set; }

        public void ToggleTorch()
        {
            IsTorchOn = !IsTorchOn;
        }

        /// <summary>
        /// A code in front of the camera: raises OnScanResult while scanning and analyzing, for the
        /// formats the options ask for.
        /// </summary>
        public void RaiseScanResult(Result result)
        {
            if (!IsScanning || !IsAnalyzing) return;
            if (Options?.PossibleFormats?.Count > 0 && !Options.PossibleFormats.Contains(result.BarcodeFormat)) return;
            OnScanResult?.Invoke(result);
        }
    }
}
