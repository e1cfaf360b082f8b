/*
 * Shows Android toasts for shared code that resolves IToastMessage through the Xamarin.Forms
 * dependency service.
 */
using Android.App;
using Android.Widget;
using DordeZo.Droid;
using DordeZo.Interface;
using Xamarin.Forms;

[assembly: Dependency(typeof(ToastMessage))]
namespace DordeZo.Droid
{
	/// <summary>
	/// Creates and displays Toast Message
	/// </summary> 
	public class ToastMessage : IToastMessage
	{
		public void displayToastMessage(string message, string duration)
		{
			// Matching is exact and case-sensitive, so any other duration, such as "short", shows
			// nothing; a null duration throws.
			if (duration.Equals("Short"))
			{
				Toast.MakeText(Application.Context, message, ToastLength.Short).Show();
			}
			else if (duration.Equals("Long"))
			{
				Toast.MakeText(Application.Context, message, ToastLength.Long).Show();
			}
		}
	}
}
