/*
 * Swaps the two tab icons whenever the selected tab changes, so the shown tab gets its active
 * image.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DordeZo.Screens.BarCordScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BarCodePage : TabbedPage
    {
        public BarCodePage()
        {
            InitializeComponent();

            CurrentPageChanged += (object sender, EventArgs e) =>
            {
                int i = this.Children.IndexOf(this.CurrentPage);

                // Both icons are reset to inactive first, so the previously active tab goes back
                // to its inactive image. Any index other than 0 or 1 leaves both inactive.
                ScanTab.Icon = "scan_icon_inactive.png";
                TranscationHistoryTab.Icon = "transaction_history_icon.png";

                // The position in Children decides the tab: 0 lights ScanTab, 1 lights
                // TranscationHistoryTab.
                switch (i)
                {
                    case 0:
                        ScanTab.Icon = "scan_icon.png";
                        break;
                    case 1:
                        TranscationHistoryTab.Icon = "transaction_history_icon_active.png";
                        break;
                }

            };

        }
    }
}
