/*
 * Code-behind for a home screen whose handlers mostly check connectivity and then push another
 * page onto the navigation stack. Handlers wired to images first shrink the tapped image and
 * spring it back. A shared imageClicked flag stops a second push from starting while one is still
 * being awaited. Logout clears stored settings and replaces the root page. The back button asks
 * for confirmation before closing the app through a platform service.
 */
using System;

using Xamarin.Forms;
using DordeZo.Interface;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using DordeZo.Screens.Login;
using DordeZo.Common;
using Plugin.Connectivity;

namespace DordeZo.Screens
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePage : ContentPage
	{
		/// <summary>
		/// Set before each PushAsync and cleared after it completes, so a repeated tap during the
		/// push is ignored instead of stacking the same page twice.
		/// </summary>
		private bool imageClicked;

		public HomePage()
		{
			InitializeComponent();
			Title = CommonData.appname;
		}

		/// <summary>
		/// Unlike the image handlers, this one skips the scale animation, so its sender need not be
		/// an Image.
		/// </summary>
		async void OnProfileClick(System.Object sender, System.EventArgs e)
		{
			if (!validation())
				return;

			if (!imageClicked)
			{
				imageClicked = true;
				await Navigation.PushAsync(new Profile());
				imageClicked = false;
			}
		}

		async void OnProductClicked(System.Object sender, System.EventArgs e)
		{
			// The bounce animation runs before the connectivity check, so the image still animates
			// when navigation is then refused.
			await (sender as Image).ScaleTo(0.9, 100, Easing.SpringIn);
			await (sender as Image).ScaleTo(1, 100, Easing.SpringOut);
			if (!validation())
				return;

			if (!imageClicked)
			{
				imageClicked = true;
				await Navigation.PushAsync(new TabProductTransaction());
				imageClicked = false;
			}
		}

		async void OnPAndSClicked(System.Object sender, System.EventArgs e)
		{
			await (sender as Image).ScaleTo(0.9, 100, Easing.SpringIn);
			await (sender as Image).ScaleTo(1, 100, Easing.SpringOut);
			if (!validation())
				return;

			if (!imageClicked)
			{
				imageClicked = true;
				// Opens ChangePassword, the same page that OnChangePasswordClick opens.
				await Navigation.PushAsync(new ChangePassword());
				imageClicked = false;
			}
		}

		async void OnPointsClicked(System.Object sender, System.EventArgs e)
		{
			await (sender as Image).ScaleTo(0.9, 100, Easing.SpringIn);
			await (sender as Image).ScaleTo(1, 100, Easing.SpringOut);
			if (!validation())
				return;

			if (!imageClicked)
			{
				imageClicked = true;
				await Navigation.PushAsync(new Points());
				imageClicked = false;
			}
		}

		async void OnGiftCardClicked(System.Object sender, System.EventArgs e)
		{
			await(sender as Image).ScaleTo(0.9, 100, Easing.SpringIn);
			await(sender as Image).ScaleTo(1, 100, Easing.SpringOut);
			if (!validation())
				return;
			// Only shows an alert and never touches imageClicked, because no page is pushed.
			await DisplayAlert("Message", "This will be available later.", "Ok");
		}

		async void OnBarCodeScanningClicked(System.Object sender, System.EventArgs e)
		{
			await (sender as Image).ScaleTo(0.9,100, Easing.SpringIn);
			await (sender as Image).ScaleTo(1,100, Easing.SpringOut);
			if (!validation())
				return;

			if (!imageClicked)
			{
				imageClicked = true;
				await Navigation.PushAsync(new BarCordScan.BarCodePage());
				imageClicked = false;
			}
		}

		async void OnChangePasswordClick(System.Object sender, System.EventArgs e)
		{
			if (!validation())
				return;

			if (!imageClicked)
			{
				imageClicked = true;
				await Navigation.PushAsync(new ChangePassword());
				imageClicked = false;
			}
		}

		async void OnProfileClicked(System.Object sender, System.EventArgs e)
		{
			await(sender as Image).ScaleTo(0.9, 100, Easing.SpringIn);
			await(sender as Image).ScaleTo(1, 100, Easing.SpringOut);
			if (!validation())
				return;

			if (!imageClicked)
			{
				imageClicked = true;
				await Navigation.PushAsync(new Profile());
				imageClicked = false;
			}
		}

		async void OnLogoutClick(object sender, EventArgs e)
		{
			var IsLogout = await DisplayAlert("Alert!", "Do you really want to logout?", "Yes", "No");

			if (IsLogout)
			{
				Helpers.Settings.ClearData();
				// Replacing MainPage instead of pushing drops the whole navigation stack, so back
				// cannot return here.
				Application.Current.MainPage = new NavigationPage(new BP_Check())
				{
					BarBackgroundColor = Color.FromHex("762873"),
				};
			}
		}

		public bool validation()
		{
			if (!CrossConnectivity.Current.IsConnected)
			{
				// The alert is not awaited, so false is returned while the dialog is still
				// showing.
				DisplayAlert("Internet", "Please check your internet connectivity", "Ok");
				return false;
			}
			return true;
		}

		protected override bool OnBackButtonPressed()
		{
			// The override must return synchronously, so the confirmation runs later on the main
			// thread. Returning true always cancels the default back action, and only a Yes answer
			// calls CloseApp.
			Device.BeginInvokeOnMainThread(async () =>
			{
				var IsClose = await DisplayAlert("Alert!", "Do you really want to exit?", "Yes", "No");

				if (IsClose)
				{
					DependencyService.Get<IAndroidMethods>().CloseApp();
				}
			});
			return true;
		}
	}
}
