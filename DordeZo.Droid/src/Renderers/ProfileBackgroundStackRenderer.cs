using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DordeZo;
using DordeZo.CustomRenderer;
using DordeZo.Droid;
using DordeZo.Droid.Renderers;
using Android.Graphics;
using Android.Graphics.Drawables;

[assembly: ExportRenderer(typeof(ProfileBackgroundStack), typeof(ProfileBackgroundStackRenderer))]

namespace DordeZo.Droid.Renderers
{
	class ProfileBackgroundStackRenderer : VisualElementRenderer<StackLayout>
	{
		/// <summary>
		/// Registered for ProfileBackgroundStack only, so the profile screen, and no other
		/// StackLayout, gets the bg_profile1 background once created.
		/// </summary>
		protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
		{
			base.OnElementChanged(e);
			SetBackgroundResource(Resource.Drawable.bg_profile1);
		}
	}

}
