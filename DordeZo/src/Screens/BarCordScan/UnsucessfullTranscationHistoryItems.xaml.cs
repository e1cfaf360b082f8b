using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DordeZo.Screens.BarCordScan
{
    /// <summary>
    /// One row of the token scan history list; each label binds a field of the row.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnsucessfullTranscationHistoryItems : ContentView
    {
        public UnsucessfullTranscationHistoryItems()
        {
            InitializeComponent();
        }
    }
}
