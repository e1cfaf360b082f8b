// Stand-in for the ZXing.Net.Mobile.Forms scanner view, which is not served here. There is no
// camera: RaiseScanResult hands in a scanned code, delivered only while IsAnalyzing is true.
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerView : View
    {
        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }

        public bool IsAnalyzing { get; set; } = true;

        public bool IsTorchOn { get; set; }

        public void RaiseScanResult(Result result)
        {
            if (IsAnalyzing)
                OnScanResult?.Invoke(result);
        }
    }
}
