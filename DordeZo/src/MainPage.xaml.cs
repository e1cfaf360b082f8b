/*
 * Content page that does nothing beyond loading its XAML-defined layout.
 */
using Xamarin.Forms;

namespace DordeZo
{
	public partial class MainPage : ContentPage
	{
		public MainPage()
		{
			InitializeComponent();
		}
	}
}
