/*
 * Builds a tabbed page titled from CommonData.screenVolumeSummary, with a ProductSummary tab first
 * and a SearchTransactions tab second, in the order they are added.
 */
using DordeZo.Common;
using DordeZo.Screens.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DordeZo.Screens
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TabProductTransaction : TabbedPage
	{
		public TabProductTransaction()
		{
			InitializeComponent();
            Title = CommonData.screenVolumeSummary;
           Children.Add(new ProductSummary());
			Children.Add(new SearchTransactions());
		}
	}
}
