/*
 * Shows one product as a tile with its name, a quantity entry and minus and plus buttons that step
 * that quantity by one. The constructors that take arguments store their values in fields before
 * calling setUI, which reads those fields to build a RelativeLayout and set it as the view's
 * Content. Every child is placed by constraints measured from the background image or the text box
 * image. Quantity lives only in the entry's Text: the tap commands read, parse and rewrite it, and
 * the TextChanged handler only warns without changing it.
 */
using System;
using Xamarin.Forms;
using DordeZo.Common;
using Xamarin.Forms.Xaml;
using DordeZo.Interface;

namespace DordeZo.Screens.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProductTile : ContentView {
		/// <summary>
		/// Stored state that setUI copies into controls only at build time, so later changes to
		/// these fields do not reach the screen.
		/// </summary>
		private string productGroup;
		private string qty;
        private string volumeavailable;

        /// <summary>
        /// Does not call setUI, so the view keeps only what InitializeComponent loads from XAML.
        /// </summary>
        public ProductTile()
		{
			InitializeComponent();
		}

		public ProductTile(string productGroup)
		{
			InitializeComponent();
			this.productGroup = productGroup;
			qty = "0";
			setUI();

		}

		public ProductTile(string productGroup, string qty)
		{
			InitializeComponent();
			this.productGroup = productGroup;
			this.qty = qty;
			setUI();

		}

        /// <summary>
        /// Fields are set before setUI because setUI reads them while building the controls.
        /// </summary>
        public ProductTile(string productGroup, string qty, string volumeAvailable)
        {
            InitializeComponent();
            this.productGroup = productGroup;
            this.qty = qty;
            this.volumeavailable = volumeAvailable;
            setUI();

        }

        public async void setUI()
		{

			RelativeLayout rl = new RelativeLayout()
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

			// Width is the main page width minus 40, and most other children's positions and sizes
			// are fractions of this image's measured width and height.
			Image imageBG = new Image()
			{
				Aspect = Aspect.Fill,
				Source = "tile_box.png",
				WidthRequest = Application.Current.MainPage.Width - 40,
				HorizontalOptions = LayoutOptions.Center

			};

			Label lblProd = new Label
			{
				Text = productGroup,
				FontSize = 12,
				TextColor = Color.White,
				FontAttributes = FontAttributes.Bold,
				LineBreakMode = LineBreakMode.WordWrap,
				HeightRequest = 50
			};
			Image plusImage = new Image()
			{
				Aspect = Aspect.Fill,
				Source = "plusbutton.png"

			};

			var textBoxBG = new Image()
			{
				Aspect = Aspect.Fill,
				Source = "textbox.png",
				 WidthRequest =50
			};

			var entQty = new Entry
			{
				Placeholder = "0",
				Keyboard = Keyboard.Numeric,
				TextColor = Color.Black,
				HeightRequest = 45,
				Text = this.qty,
                MaxLength = 3,
            };

            // Any text that int.TryParse rejects, including an empty box, raises a long toast; the
            // text itself is left as typed.
            entQty.TextChanged += (sender, e) =>
			{
				int goalqty;
				bool result = int.TryParse(((Entry)sender).Text, out goalqty);
				if (!result) {
					DependencyService.Get<IToastMessage>().displayToastMessage("Enter numeric value only.", "Long");

				;}
			};

            Image minusImage = new Image()
			{
				Aspect = Aspect.Fill,
				Source = "minusbutton.png"
			};

            Label lblVolAvailable = new Label
            {
                Text = this.volumeavailable,
                IsVisible = false
            };


            minusImage.GestureRecognizers.Add(new TapGestureRecognizer()
			{
				Command = new Command(async () =>
					{

						try
						{
							// The minus button stops at 0: "3" becomes "2", "0" stays "0", and
							// text that fails Convert.ToInt32 is reset to "0" in the catch.
							if (Convert.ToInt32(entQty.Text) > 0)
							{
								entQty.Text = (Convert.ToInt32(entQty.Text) - 1).ToString();
							}
						}
						catch (Exception ex)
						{
							entQty.Text = "0";
						}
					})
			});

			plusImage.GestureRecognizers.Add(new TapGestureRecognizer()
			{

				Command = new Command(async () =>
					{
						try
						{
							// The plus button has no upper bound: "5" becomes "6", and unparsable
							// text such as "abc" becomes "1".
							entQty.Text = (Convert.ToInt32(entQty.Text) + 1).ToString();
						}
						catch (Exception ex)
						{
							entQty.Text = "1";
						}
					})
			});
			rl.Children.Add(
				imageBG, Constraint.Constant(0),
				Constraint.Constant(0),
				null,
				null
			);

			rl.Children.Add(
				lblProd, Constraint.RelativeToParent((parent) =>
				{
					return parent.Width / 40;
				}),
				Constraint.RelativeToParent((parent) =>
				{
					return parent.Height / 20;
				}),
				Constraint.RelativeToView(imageBG, (parent, sibling) =>
				{
					return sibling.Width / 2.2;
				})
			);

            // Example for a 300 by 120 background: minus at x 150, y 30; text box at about x 190,
            // y 20; plus at x 250, y 30.
            rl.Children.Add(
				minusImage, Constraint.RelativeToView(imageBG, (parent, sibling) =>
				{
					return sibling.Width / 2;
				}),
				Constraint.RelativeToView(imageBG, (parent, sibling) =>
				{
					return sibling.Height / 4;
				}), null, null
			);
			rl.Children.Add(
				textBoxBG,
				Constraint.RelativeToView(imageBG, (parent, sibling) =>
				{
					return sibling.Width / 1.58;
				}),
				Constraint.RelativeToView(imageBG, (parent, sibling) =>
				{
					return sibling.Height / 6;
				}), null, null
			);
			// The entry copies the text box image's X, Y and width, so it lies exactly on that
			// image.
			rl.Children.Add(
				entQty,
				Constraint.RelativeToView(textBoxBG, (parent, sibling) =>
				{
					return sibling.X;
				}),
				Constraint.RelativeToView(textBoxBG, (parent, sibling) =>
				{
					return sibling.Y;
				}),
				Constraint.RelativeToView(textBoxBG, (parent, sibling) =>
				{
					return sibling.Width;
				}),
				null
			);
			rl.Children.Add(
				plusImage,
				Constraint.RelativeToView(imageBG, (parent, sibling) =>
				{
					return sibling.Width / 1.2;
				}),
				Constraint.RelativeToView(imageBG, (parent, sibling) =>
				{
					return sibling.Height / 4;
				}), null, null
			);
            // Uses the same offsets as the text box, so this hidden label shares that spot.
            rl.Children.Add(
                lblVolAvailable,
                Constraint.RelativeToView(imageBG, (parent, sibling) =>
                {
                    return sibling.Width / 1.58;
                }),
                Constraint.RelativeToView(imageBG, (parent, sibling) =>
                {
                    return sibling.Height / 6;
                }), null, null
            );
            Content = rl;
		}

		private async void OnAddClicked(object sender, EventArgs e)
		{
		}

		private async void OnSubtractClicked(object sender, EventArgs e)
		{
		}
	}
}
