/*
 * Loads a contractor's product volume summary from a remote service and rebuilds the summary
 * screen in code each time the page appears or a refresh is requested. OnAppearing and
 * OnRefreshClick both call GetProductTransactionData behind the shared buttonClicked flag, so only
 * one load runs at a time. That method clears the stack layouts and sends a JSON request with the
 * stored BP number and password, plus a VT_Summary URL, to CommonServices. It then branches on the
 * status in the response: a 200 with rows draws a header bar and up to six positioned product
 * rows, 03 opens an update link, and the other handled statuses show a "NO SUMMARY FOUND." card.
 * Every path that finishes without an exception appends an add-volume button, and the finally
 * block stops the activity indicator.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DordeZo.Common;
using DordeZo.DAO;
using Newtonsoft.Json;

namespace DordeZo.Screens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductSummary : ContentPage
    {
        /// <summary>
        /// Tracks whether the page is on screen: set true in OnAppearing and false in
        /// OnDisappearing.
        /// </summary>
        bool pageIsVisible = false;
        /// <summary>
        /// Reentrancy guard shared by OnAppearing and OnRefreshClick. It is set before the first
        /// await and cleared after the load returns. A refresh tap, or a second appearance while a
        /// request is still pending, therefore does nothing instead of starting a parallel load
        /// that would clear and rebuild stkSummary while the first one is still adding views.
        /// </summary>
        bool buttonClicked = false;

        /// <summary>
        /// Service object created once in the constructor and reused by every load;
        /// GetProductTransactionData calls its GetProductSummaryDetails method.
        /// </summary>
        CommonServices csr;
        /// <summary>
        /// Holds the most recent service result, including error statuses. Each load overwrites it,
        /// and the 200 branch reads response.data while building rows.
        /// </summary>
        DAO_ProductSummary_Response response;

        /// <summary>
        /// Builds only the page shell; no request is made here. Data is fetched when the page
        /// appears.
        /// </summary>
        public ProductSummary()
        {
            // Must run before anything else, because it creates the XAML elements, such as
            // actLoadIndicator, stkSummary and stkContent, that the load method uses.
            InitializeComponent();
            // One CommonServices instance is kept in csr for all later loads.
            csr = new CommonServices();
            // The same CommonData.screenSummary text is used as the page name sent to
            // FASConnect.Track_App_Page in OnAppearing.
            Title = CommonData.screenSummary;
        }

        /// <summary>
        /// Runs every time the page comes to the front, including when the user returns from
        /// DealerSelection, so the summary is fetched again on each appearance. Because the method
        /// is async void, the framework gets control back at the first await. Page tracking below
        /// runs after the load finishes, or at once if a load is already running.
        /// </summary>
        protected override async void OnAppearing()
        {
            // Set before any await, so the flag already reads true while the load below is
            // pending.
            pageIsVisible = true;

            // Skips the load if OnRefreshClick or an earlier appearance already has one in
            // progress; tracking below still runs in that case.
            if (!buttonClicked)
            {
                // Claimed before awaiting, so a refresh tap during the request sees true and
                // returns.
                buttonClicked = true;

                // Control comes back here only after the request, the status branch and the
                // add-volume button have all completed.
                await GetProductTransactionData();

                // GetProductTransactionData catches its own exceptions, so this line is reached
                // after every load and the flag does not stay true.
                buttonClicked = false;
            }

            // Analytics is wrapped so that a failure inside FASConnect never surfaces from the
            // page lifecycle; any exception is discarded.
            try
            {
                // Reports this screen under the same name used for the page title, with an empty
                // string as the second argument.
                FASConnect.Track_App_Page(CommonData.screenSummary, "");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only lowers pageIsVisible. A load already in progress is not cancelled; it still
        /// completes and fills stkSummary.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Pairs with the true set at the start of OnAppearing.
            pageIsVisible = false;
        }

        /// <summary>
        /// Refresh handler. It shares buttonClicked with OnAppearing, so taps during any load,
        /// including one started by the page appearing, are ignored.
        /// </summary>
        private async void OnRefreshClick(object sender, EventArgs e)
        {
            // When the flag is already true, the tap returns immediately and nothing is queued for
            // later.
            if (!buttonClicked)
            {
                // Set before the await so that repeated taps during the request fall into the skip
                // above.
                buttonClicked = true;

                // Rebuilds the whole summary from a fresh request; the previous views are cleared
                // at the start of the load.
                await GetProductTransactionData();

                // Reached after each load, because the load method handles its own exceptions.
                buttonClicked = false;
            }
        }
        
        /// <summary>
        /// Fetches the summary and rebuilds stkSummary from scratch. The steps are: show the
        /// spinner, clear the old views, call the service, pick one branch by response.status,
        /// append the add-volume button, and hide the spinner in finally. Each status branch builds
        /// its own local views; only the 200 branch with rows shares View, relayout and
        /// containerImg across loop iterations. A null response or a null data list throws when its
        /// member is read, and the exception lands in the catch. If that happens before the
        /// add-volume region, no button is added for that load.
        /// </summary>
        private async Task GetProductTransactionData()
        {
            // Covers the request, all branches and the add-volume region; the catch and finally
            // below handle the outcome.
            try
            {
                // Page-level busy flag, set together with the indicator. Most status branches
                // clear it again, and finally clears it on every path.
                IsBusy = true;
                // The indicator is both started and made visible; finally reverses both, so it is
                // hidden again after success or failure.
                actLoadIndicator.IsRunning = true;
                actLoadIndicator.IsVisible = true;

                // Clearing first keeps repeated loads from stacking. Each load adds at most one
                // summary or empty card plus one add-volume button, so without this every refresh
                // or reappearance would append another copy below the old one.
                stkSummary.Children.Clear();
                // stkContent is emptied as well; the branches below add only to stkSummary.
                stkContent.Children.Clear();


                #region Get Product Summary
                // Request body built from the stored BP number and password in Helpers.Settings,
                // plus CommonData.salt, and serialized with Json.NET.
                string requestJsonVolumeTransaction = JsonConvert.SerializeObject(new DAO_REQ_ProductSummary
                                                                                  {
                                                                                      bpNumber = Helpers.Settings.BP,
                                                                                      salt = CommonData.salt,
                                                                                      password = Helpers.Settings.Password
                                                                                  });

                // The BP number is also appended to the VT_Summary path on
                // CommonData.apigeeBaseUri as IP_CONTRACTOR. For a stored BP of 1234, the URL ends
                // in VT_Summary?IP_CONTRACTOR=1234.
                string url = CommonData.apigeeBaseUri+"VT_Summary?IP_CONTRACTOR="+Helpers.Settings.BP;
                // The URL and the JSON go to CommonServices together. The result is kept in the
                // response field, and everything below branches on its status and message.
                response = await csr.GetProductSummaryDetails(url, requestJsonVolumeTransaction);
                #endregion

                // The first branch groups the failure codes kept in CommonData. Each test uses
                // Equals, so the status must match a code exactly. This list is checked before the
                // literal 200, 01, 02, 03 and 04 tests, so a match here shows the server's message
                // followed by the empty card.
                if (response.status.Equals(CommonData.codeurlNotFound) || response.status.Equals(CommonData.codeinternalServerError) || response.status.Equals(CommonData.codebadRequest) || response.status.Equals(CommonData.coderequestTimeout) || response.status.Equals(CommonData.codeserviceUnavailable) || response.status.Equals(CommonData.codeunauthorized) || response.status.Equals(CommonData.codeunknown))
                {
                    // Awaited, so the card below is built only after the user dismisses the alert.
                    // The alert text is response.message exactly as the service returned it.
                    await DisplayAlert(CommonData.failed, response.message, "Ok");
                    // Empty-state card: a ContentView holding a RelativeLayout, in which an image
                    // fills the layout and a centered label sits on top. The zero-rows, 01, 02 and
                    // unrecognised-status branches repeat the same construction, so a change to
                    // the card has to be made in each copy.
                    ContentView View = new ContentView
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };

                    // Gives its children positions through the constraint delegates below rather
                    // than stacking them.
                    RelativeLayout relayout = new RelativeLayout
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };

                    // Card background. Its size comes from the constraints at the Add call below,
                    // not from the image itself.
                    Image box = new Image
                    {
                        Aspect = Aspect.Fill,
                        Source = "details_box.png"
                    };

                    // Wrapper that lets the label be centered inside the width taken from the box.
                    StackLayout stkNoSummary = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };

                    // HeightRequest 70 with centered X and Y alignment gives the message vertical
                    // room inside the box, and CharacterWrap lets it break at any character when
                    // the width is short.
                    Label lblNoSummary = new Label
                    {
                        Text = "NO SUMMARY FOUND.",
                        TextColor = Color.FromHex("572F8C"),
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        LineBreakMode = LineBreakMode.CharacterWrap,
                        HeightRequest = 70,
                        YAlign = TextAlignment.Center,
                        XAlign = TextAlignment.Center
                    };

                    // The label goes into the stack before the stack is added to the layout; the
                    // stack's size follows the label's.
                    stkNoSummary.Children.Add(lblNoSummary);
                    // The box is pinned at (0,0) and sized to the RelativeLayout's own width and
                    // height, so the background stretches to whatever size the layout receives.
                    relayout.Children.Add(box,
                                        Constraint.Constant(0),
                                        Constraint.Constant(0),
                                        Constraint.RelativeToParent((parent) => { return parent.Width; }),
                                        Constraint.RelativeToParent((parent) => { return parent.Height; }));

                    // The text stack copies the box's X, Y and width. Its height is null, so it
                    // takes its own measured height. With a box at (0,0) that is 320 wide, the
                    // stack sits at (0,0) and is 320 wide.
                    relayout.Children.Add(stkNoSummary,
                                            Constraint.RelativeToView(box, (parent, sibling) => {
                                                return sibling.X;
                                            }),
                                            Constraint.RelativeToView(box, (parent, sibling) => {
                                                return sibling.Y;
                                            }),
                                            Constraint.RelativeToView(box, (parent, sibling) => {
                                                return sibling.Width;
                                            }),
                                            null);

                    // Only the outer ContentView is placed into stkSummary; the add-volume button
                    // is appended after it later in this method.
                    View.Content = relayout;
                    stkSummary.Children.Add(View);

                    // Cleared here as well as in finally, so the page reads as idle as soon as the
                    // card exists.
                    IsBusy = false;


                }
                else if (response.status.Equals("200"))
                {
                    // Declared outside the loop because they are created only at index 0 and
                    // reused by later rows. Every row adds its views to the same relayout and
                    // positions them against the same containerImg.
                    ContentView View=null;
                    // Assigned in the index 0 block; later iterations rely on it already holding
                    // the frame.
                    RelativeLayout relayout=null;
                    // Set at index 0 to the background panel; all row y positions are fractions of
                    // its height.
                    Image containerImg=null;
                    // Writes the row count to the console output. A null data list would throw
                    // here and go to the catch.
                    Console.WriteLine(response.data.Count);
                    // Zero rows takes the else below, which shows the empty card with no alert,
                    // unlike the failure statuses.
                    if (response.data.Count > 0)
                    {
                        // Each iteration builds three labels and a divider image for one product
                        // row. Placement is chosen by exact index: branches exist for indexes 0
                        // through 5, each with its own fraction of containerImg's height.
                        for (int i = 0; i < response.data.Count; i++)
                        {

                        
                        // Index 0 builds the shared frame once: a header bar image, the background
                        // image below it, and three column titles.
                        if(i==0)
                        {
                        // Centered in stkSummary; it receives relayout as content only after the
                        // last row.
                        View = new ContentView
                                     {
                                         HorizontalOptions = LayoutOptions.CenterAndExpand,
                                         VerticalOptions = LayoutOptions.CenterAndExpand
                                     };

                             // A single layout that holds the header, the panel and every row, so
                             // all positions are relative to its top-left corner.
                             relayout = new RelativeLayout
                                         {
                                             HorizontalOptions = LayoutOptions.CenterAndExpand,
                                             VerticalOptions = LayoutOptions.CenterAndExpand
                                         };

                             // Header bar image. Every header title position below is a fraction
                             // of this image's measured size.
                             Image containerImgHd = new Image
                                                   {
                                                       Aspect = Aspect.Fill,
                                                       Source = "overalbox_headerbar.png"
                                                   };

                            // Background panel for the rows. It is stored in the outer
                            // containerImg so the row constraints of later iterations can refer to
                            // it.
                            containerImg = new Image
                                            {
                                                Aspect = Aspect.Fill,
                                                Source = "overalbox_bg.png"
                                            };

                            // Placed at the layout's top-left with null width and height, so it
                            // keeps its measured size.
                            relayout.Children.Add(containerImgHd,
                                                  Constraint.Constant(0),
                                                  Constraint.Constant(0),
                                                  null,
                                                  null);


                            // containerImg takes the header's X and is placed at a Y equal to the
                            // header's height, which puts it directly below the header because the
                            // header sits at y 0. Its own size is also left to measurement.
                            relayout.Children.Add(containerImg,
                                                  Constraint.RelativeToView(containerImgHd, (parent, sibling) =>
                                                                            {
                                                                                
                                                                                // Tracks the header's X, which is 0 here; moving the
                                                                                // header moves the panel with it.
                                                                                return sibling.X;
                                                                            }),
                                                  Constraint.RelativeToView(containerImgHd, (parent, sibling) =>
                                                                            {
                                                                                
                                                                                // The header's height, not its Y plus height; this
                                                                                // equals the header's bottom edge only while the
                                                                                // header stays at y 0.
                                                                                return sibling.Height;
                                                                            }),
                                                  null,
                                                  null);


                            // First column title, which starts at the same left margin as the
                            // product names below it.
                            Label volLabel = new Label
                                              {
                                                  Text = "সর্বমোট পণ্যের পরিমাণ",
                                                  TextColor = Color.White,
                                                  FontSize = 12,
                                                  FontAttributes = FontAttributes.Bold,
                                                  HeightRequest = 30
                                              };

                            // Column 1 of the header: x = width/30 and width = width/2 - width/30.
                            // For a 300-wide header, that gives x 10 and width 140.
                            relayout.Children.Add(volLabel,
                                                  Constraint.RelativeToView(containerImgHd, (parent, sibling) => {
                                                      return sibling.Width / 30;
                                                  }),
                                                  Constraint.RelativeToView(containerImgHd, (parent, sibling) => {
                                                      // All three titles share y = header height / 20; a
                                                      // 40-high header puts them at y 2.
                                                      return sibling.Height / 20;
                                                  }),
                                                  Constraint.RelativeToView(containerImgHd, (parent, sibling) => {
                                                      // Ends the column at half the header width, so it
                                                      // does not run into the second title.
                                                      return (sibling.Width / 2) - (sibling.Width / 30) ;
                                                  }),
                                                  null);



                            // Second column title, positioned above the thisYrVolume values.
                            Label ThisYrLabel = new Label
                                                 {
                                                     Text = "এই বছর",
                                                     TextColor = Color.White,
                                                     FontSize = 12,
                                                     FontAttributes = FontAttributes.Bold,
                                                     HeightRequest = 30
                                                 };


                            // Column 2 starts at half the header width. For a 300-wide header: x
                            // 150 and width 75 - 10 = 65.
                            relayout.Children.Add(ThisYrLabel,
                                                  Constraint.RelativeToView(containerImgHd, (parent, sibling) => {
                                                      return sibling.Width / 2;
                                                  }),
                                                  Constraint.RelativeToView(containerImgHd, (parent, sibling) => {
                                                      return sibling.Height / 20;
                                                  }),
                                                  Constraint.RelativeToView(containerImgHd, (parent, sibling) => {
                                                      // A quarter of the width minus the same 1/30 gap
                                                      // keeps a margin before column 3.
                                                      return (sibling.Width / 4) - (sibling.Width / 30) ;
                                                  }),
                                                  null);


                            // Third column title, positioned above the lastYrVolume values.
                            Label lastYrLabel = new Label
                                                 {
                                                     Text = "গত বছর",
                                                     TextColor = Color.White,
                                                     FontSize = 12,
                                                     FontAttributes = FontAttributes.Bold,
                                                     HeightRequest = 30
                                                 };



                            // Column 3 starts at three quarters of the width. For a 300-wide
                            // header: x 225 and width 65, which ends at 290 and leaves 10 as the
                            // right margin.
                            relayout.Children.Add(lastYrLabel,
                                                  Constraint.RelativeToView(containerImgHd, (parent, sibling) => {
                                                      return (sibling.Width / 2) + (sibling.Width / 4);
                                                  }),
                                                  Constraint.RelativeToView(containerImgHd, (parent, sibling) => {
                                                      return sibling.Height / 20;
                                                  }),
                                                  Constraint.RelativeToView(containerImgHd, (parent, sibling) => {
                                                      return (sibling.Width / 4) - (sibling.Width / 30);
                                                  }),
                                                  null);


                        }



                            // Product name for this row, taken from
                            // response.data[i].ProductCategory and drawn in the first column.
                            Label productLabel = new Label
                                                  {
                                                      Text = response.data[i].ProductCategory,
                                                      TextColor = Color.Silver,
                                                      FontSize = 18,
                                                      FontAttributes = FontAttributes.Bold,
                                                      HeightRequest = 20
                                                  };


                            // Value from response.data[i].VolumeConsumed_TY, shown under the
                            // second header column.
                            Label thisYrVolume = new Label
                                                  {
                                                      Text = response.data[i].VolumeConsumed_TY,
                                                      TextColor = Color.Silver,
                                                      FontSize = 18,
                                                      FontAttributes = FontAttributes.Bold,
                                                      HeightRequest = 20
                                                  };



                            // Value from response.data[i].VolumeConsumed_LY, shown under the third
                            // header column.
                            Label lastYrVolume = new Label
                                                  {
                                                      Text = response.data[i].VolumeConsumed_LY,
                                                      TextColor = Color.Silver,
                                                      FontSize = 18,
                                                      FontAttributes = FontAttributes.Bold,
                                                      HeightRequest = 20
                                                  };

                            // Divider line drawn under the row. Each row gets a new instance,
                            // because a view can belong to only one layout.
                            Image LnImg = new Image
                          {
                             Aspect = Aspect.Fill,
                             Source = "overall_volumeboxlines.png"
                          };


                            // Row 0 placement. Each row uses the header's x scheme (width/30,
                            // width/2, width*3/4) measured on containerImg, and a y equal to
                            // containerImg.Height divided by a per-row constant. That y is
                            // measured from the top of relayout and is not added to
                            // containerImg.Y.
                            if (i == 0)
                            {
                            // Every view is added with a null height, so each label keeps its
                            // HeightRequest of 20.
                            relayout.Children.Add(productLabel,
                                                 Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                     return sibling.Width / 30;
                                                 }),
                                                 Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                     // Row 0 sits at height/6, about 63.3 for a 380-high
                                                     // panel.
                                                     return sibling.Height / 6;
                                                 }),
                                                 Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                     // Half the panel width minus the left margin; the
                                                     // value column starts right after.
                                                     return (sibling.Width / 2) - (sibling.Width/30) ;
                                                 }),
                                                 null);


                            relayout.Children.Add(thisYrVolume,
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      // The value column starts at the panel's midpoint,
                                                      // matching the header's second title.
                                                      return sibling.Width / 2 ;
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return sibling.Height / 6;
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      // For a 300-wide panel, the width is 75 - 10 = 65,
                                                      // the same as the header column above.
                                                      return (sibling.Width / 4) - (sibling.Width/30);
                                                  }),
                                                  null);


                            relayout.Children.Add(lastYrVolume,
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      // The third column starts at three quarters of the
                                                      // panel width, 225 for a 300-wide panel.
                                                      return (sibling.Width / 2) + (sibling.Width / 4);
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return sibling.Height / 6;
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 4) - (sibling.Width/30);
                                                  }),
                                                  null);

                            // Row 0 divider at height/3.80, about 100 for a 380-high panel, just
                            // above row 1 at about 101.3.
                            relayout.Children.Add(LnImg,
                                Constraint.RelativeToView(containerImg, (parent, sibling) =>
                                {

                                    // Lines up with the product names at the same 1/30 left
                                    // margin; its width is its measured size.
                                    return sibling.Width/30;
                                }),
                                Constraint.RelativeToView(containerImg, (parent, sibling) =>
                                {

                                    return (sibling.Height / 3.80);
                                }),
                                null,
                                null);

                            }





                            // Row 1 starts at height/3.75 (about 101.3 for 380), just below the
                            // row 0 divider. Its own divider goes at height/2.78 (about 136.7).
                            if (i == 1)
                            {
                            // The same three-column x scheme as row 0; only the y divisor differs.
                            relayout.Children.Add(productLabel,
                                         Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                             return sibling.Width / 30;
                                         }),
                                         Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                             // Each row's divisor and the previous row's divider
                                             // divisor are set together; changing one without the
                                             // other moves a row onto or away from its line.
                                             return (sibling.Height / 3.75);
                                         }),
                                         Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                             return (sibling.Width / 2)- (sibling.Width / 30);
                                         }),
                                         null);


                            // Current-year value for row 1, at the same x and width as the
                            // header's second title.
                            relayout.Children.Add(thisYrVolume,
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return sibling.Width / 2;
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Height / 3.75);
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 4)- (sibling.Width / 30);
                                                  }),
                                                  null);

                            // Previous-year value for row 1, at the same x and width as the
                            // header's third title.
                            relayout.Children.Add(lastYrVolume,
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 2) +(sibling.Width / 4) ;
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Height / 3.75);
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 4) - (sibling.Width/30);
                                                  }),
                                                  null);

                            // A new divider per row, each one added to the same relayout.
                            relayout.Children.Add(LnImg,
                                Constraint.RelativeToView(containerImg, (parent, sibling) =>
                                {

                                    return sibling.Width / 30;
                                }),
                                Constraint.RelativeToView(containerImg, (parent, sibling) =>
                                {

                                    // 2.78 places this line about 1 unit above row 2, which sits
                                    // at 2.76.
                                    return (sibling.Height / 2.78);
                                }),
                                null,
                                null);
                            }

                             // Row 2 at height/2.76 (about 137.7 for 380); its divider is at
                             // height/2.20 (about 172.7).
                             if (i == 2)
                            {
                            relayout.Children.Add(productLabel,
                                         Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                             return sibling.Width / 30;
                                         }),
                                         Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                             // Slightly below the row 1 divider at 2.78.
                                             return (sibling.Height / 2.76);
                                         }),
                                         Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                             return (sibling.Width / 2) - (sibling.Width / 30);
                                         }),
                                         null);


                            // The middle column for row 2, positioned exactly like the rows above.
                            relayout.Children.Add(thisYrVolume,
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return sibling.Width / 2;
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Height / 2.76);
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 4)- (sibling.Width/30) ;
                                                  }),
                                                  null);

                            // The right column for row 2.
                            relayout.Children.Add(lastYrVolume,
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 2) + (sibling.Width / 4) ;
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Height / 2.76);
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 4) - (sibling.Width/30);
                                                  }),
                                                  null);

                            // Divider under row 2.
                            relayout.Children.Add(LnImg,
                                Constraint.RelativeToView(containerImg, (parent, sibling) =>
                                {

                                    return sibling.Width / 30;
                                }),
                                Constraint.RelativeToView(containerImg, (parent, sibling) =>
                                {

                                    // 2.20 is also the y of row 3, so this line and the next row
                                    // share the same top.
                                    return (sibling.Height / 2.20);
                                }),
                                null,
                                null);
                            }

                        // Row 3 reuses 2.20 as its y, so it starts at the row 2 divider (about
                        // 172.7 for 380). Its own divider is at height/1.8 (about 211.1).
                        if (i == 3)
                        {
                            // Product name for the fourth row.
                            relayout.Children.Add(productLabel,
                                         Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                             return sibling.Width / 30;
                                         }),
                                         Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                             return (sibling.Height / 2.20);
                                         }),
                                         Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                             return (sibling.Width / 2) - (sibling.Width / 30);
                                         }),
                                         null);


                            // Current-year value for the fourth row.
                            relayout.Children.Add(thisYrVolume,
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return sibling.Width / 2;
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Height / 2.20);
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 4) - (sibling.Width/30) ;
                                                  }),
                                                  null);

                            // Previous-year value for the fourth row.
                            relayout.Children.Add(lastYrVolume,
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 2) + (sibling.Width / 4);
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Height / 2.20);
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 4) - (sibling.Width/30);
                                                  }),
                                                  null);

                            // Divider under row 3.
                            relayout.Children.Add(LnImg,
                                Constraint.RelativeToView(containerImg, (parent, sibling) =>
                                {

                                    return sibling.Width / 30;
                                }),
                                Constraint.RelativeToView(containerImg, (parent, sibling) =>
                                {

                                    // 1.8 is reused as the y of row 4 below.
                                    return (sibling.Height / 1.8);
                                }),
                                null,
                                null);
                        }

                        // Row 4 likewise starts at the previous divider's y, height/1.8; its
                        // divider is at height/1.55 (about 245.2 for 380).
                        if (i == 4)
                            {
                                // Same column scheme; only the vertical fraction changes.
                                relayout.Children.Add(productLabel,
                                            Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                return sibling.Width / 30;
                                            }),
                                            Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                return (sibling.Height / 1.8);
                                            }),
                                            Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                return (sibling.Width / 2) - (sibling.Width/30);
                                            }),
                                            null);


                                // Middle column value for the fifth row.
                                relayout.Children.Add(thisYrVolume,
                                                      Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                          return sibling.Width / 2;
                                                      }),
                                                      Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                          return (sibling.Height / 1.8);
                                                      }),
                                                      Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                          return (sibling.Width / 4) - (sibling.Width/30);
                                                      }),
                                                      null);


                                // Right column value for the fifth row.
                                relayout.Children.Add(lastYrVolume,
                                                      Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                          return (sibling.Width / 2) + (sibling.Width / 4);
                                                      }),
                                                      Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                          return (sibling.Height / 1.8);
                                                      }),
                                                      Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                          return (sibling.Width / 4) - (sibling.Width/30);
                                                      }),
                                                      null);


                            // Divider under row 4.
                            relayout.Children.Add(LnImg,
                                Constraint.RelativeToView(containerImg, (parent, sibling) =>
                                {

                                    return sibling.Width / 30;
                                }),
                                Constraint.RelativeToView(containerImg, (parent, sibling) =>
                                {

                                    // 1.55 is reused by row 5 as its top.
                                    return (sibling.Height / 1.55);
                                }),
                                null,
                                null);

                            }

                        // Row 5 starts at height/1.55. Its divider, at height/1.35 (about 281.5
                        // for 380), is the lowest line placed by this loop.
                        if (i == 5)
                        {
                            // Product name for the sixth row.
                            relayout.Children.Add(productLabel,
                                        Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                            return sibling.Width / 30;
                                        }),
                                        Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                            return (sibling.Height / 1.55);
                                        }),
                                        Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                            return (sibling.Width / 2) - (sibling.Width/30);
                                        }),
                                        null);


                            // Middle column value for the sixth row.
                            relayout.Children.Add(thisYrVolume,
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return sibling.Width / 2;
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Height / 1.55);
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 4) - (sibling.Width/30);
                                                  }),
                                                  null);


                            // Right column value for the sixth row.
                            relayout.Children.Add(lastYrVolume,
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 2) + (sibling.Width / 4);
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Height / 1.55);
                                                  }),
                                                  Constraint.RelativeToView(containerImg, (parent, sibling) => {
                                                      return (sibling.Width / 4) - (sibling.Width/30);
                                                  }),
                                                  null);

                            // Divider under row 5.
                            relayout.Children.Add(LnImg,
                                Constraint.RelativeToView(containerImg, (parent, sibling) =>
                                {

                                    return sibling.Width / 30;
                                }),
                                Constraint.RelativeToView(containerImg, (parent, sibling) =>
                                {

                                    // With a 380-high panel, this leaves about 98 units below the
                                    // last line.
                                    return (sibling.Height / 1.35);
                                }),
                                null,
                                null);

                        }

                            // The frame is attached once, after the last row has been added, so
                            // stkSummary gets a single summary card whatever the row count. With
                            // one row, index 0 is also the last index, and the card is attached in
                            // the same iteration that built it.
                            if(i==response.data.Count-1)
                            {
                                // By now relayout holds the header, the panel and every row view
                                // added in earlier iterations.
                                View.Content = relayout;
                                // The card goes in before the add-volume button, so the button
                                // appears below it.
                                stkSummary.Children.Add(View);
                            }
                        }
                    }

                    else
                {

                    // Zero-row case: the same empty card as the failure branch, but with no alert
                    // first.
                    ContentView emptyView = new ContentView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            // Same structure as the failure card: a box filling the layout with the text stack on
            // top.
            RelativeLayout emptyRelayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // Background for the empty card.
            Image box = new Image
            {
                Aspect = Aspect.Fill,
                Source = "details_box.png"
            };

            StackLayout stkNoSummary = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // The same message, color and alignment as in the other empty-card copies.
            Label lblNoSummary = new Label
            {
                Text = "NO SUMMARY FOUND.",
                TextColor = Color.FromHex("572F8C"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.CharacterWrap,
                HeightRequest = 70,
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.Center
            };

            // The label goes into the stack before the stack goes into the layout.
            stkNoSummary.Children.Add(lblNoSummary);
            // The box fills the layout's width and height from (0,0).
            emptyRelayout.Children.Add(box,
                                Constraint.Constant(0),
                                Constraint.Constant(0),
                                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                                Constraint.RelativeToParent((parent) => { return parent.Height; }));

            // The text follows the box's X, Y and width, with its height left to measurement.
            emptyRelayout.Children.Add(stkNoSummary,
                                    Constraint.RelativeToView(box, (parent, sibling) => {
                                        return sibling.X;
                                    }),
                                    Constraint.RelativeToView(box, (parent, sibling) => {
                                        return sibling.Y;
                                    }),
                                    Constraint.RelativeToView(box, (parent, sibling) => {
                                        return sibling.Width;
                                    }),
                                    null);

            // One ContentView per load, because stkSummary was cleared at the start.
            emptyView.Content = emptyRelayout;
            stkSummary.Children.Add(emptyView);

            // Clears the busy flag early; finally clears it again.
            IsBusy = false;
                    }
                }
                else if(response.status.Equals("01"))
                {
                    // Status 01: shows the server's message, then the empty card. The views built
                    // are the same as in the failure branch.
                    await DisplayAlert(CommonData.failed, response.message, "Ok");
                    
                    // Fresh card views for this load.
                    ContentView View = new ContentView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            RelativeLayout relayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            Image box = new Image
            {
                Aspect = Aspect.Fill,
                Source = "details_box.png"
            };

            StackLayout stkNoSummary = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            Label lblNoSummary = new Label
            {
                Text = "NO SUMMARY FOUND.",
                TextColor = Color.FromHex("572F8C"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.CharacterWrap,
                HeightRequest = 70,
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.Center
            };

            stkNoSummary.Children.Add(lblNoSummary);
            // The box is stretched to the layout's full size.
            relayout.Children.Add(box,
                                Constraint.Constant(0),
                                Constraint.Constant(0),
                                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                                Constraint.RelativeToParent((parent) => { return parent.Height; }));

            // The message stack is aligned to the box.
            relayout.Children.Add(stkNoSummary,
                                    Constraint.RelativeToView(box, (parent, sibling) => {
                                        return sibling.X;
                                    }),
                                    Constraint.RelativeToView(box, (parent, sibling) => {
                                        return sibling.Y;
                                    }),
                                    Constraint.RelativeToView(box, (parent, sibling) => {
                                        return sibling.Width;
                                    }),
                                    null);

            // The card becomes the only content before the add-volume button.
            View.Content = relayout;
            stkSummary.Children.Add(View);

            IsBusy = false;
                }
                else if(response.status.Equals("02"))
                {
                    // Status 02 is handled like 01: a message alert, then the empty card.
                    await DisplayAlert(CommonData.failed, response.message, "Ok");
                    
                    // Card container for this status.
                    ContentView View = new ContentView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            RelativeLayout relayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            Image box = new Image
            {
                Aspect = Aspect.Fill,
                Source = "details_box.png"
            };

            StackLayout stkNoSummary = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            Label lblNoSummary = new Label
            {
                Text = "NO SUMMARY FOUND.",
                TextColor = Color.FromHex("572F8C"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.CharacterWrap,
                HeightRequest = 70,
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.Center
            };

            stkNoSummary.Children.Add(lblNoSummary);
            // The box fills the layout from (0,0).
            relayout.Children.Add(box,
                                Constraint.Constant(0),
                                Constraint.Constant(0),
                                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                                Constraint.RelativeToParent((parent) => { return parent.Height; }));

            // The text stack matches the box's position and width.
            relayout.Children.Add(stkNoSummary,
                                    Constraint.RelativeToView(box, (parent, sibling) => {
                                        return sibling.X;
                                    }),
                                    Constraint.RelativeToView(box, (parent, sibling) => {
                                        return sibling.Y;
                                    }),
                                    Constraint.RelativeToView(box, (parent, sibling) => {
                                        return sibling.Width;
                                    }),
                                    null);

            // The card is appended to the cleared stkSummary.
            View.Content = relayout;
            stkSummary.Children.Add(View);

            IsBusy = false;
                }
                else if(response.status.Equals("03"))
                {
                    // Status 03 opens an update link outside the app: Device.OnPlatform picks
                    // CommonData.iOSUpdateURL on iOS, CommonData.androidUpdateURL on Android, and
                    // the empty string on Windows Phone. No card is built. The empty 04 branch
                    // that follows also builds nothing, so in both cases the screen shows only the
                    // add-volume button.
                    Device.OpenUri(new Uri(Device.OnPlatform(CommonData.iOSUpdateURL, CommonData.androidUpdateURL, "")));
                }
                else if(response.status.Equals("04"))
                {
                    
                }
                else 
                {
                    // Any status not matched above shows the generic CommonData.unknownError text
                    // instead of response.message, then the empty card.
                    await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                    

                    // The same empty card once more, for unrecognised statuses.
                    ContentView View = new ContentView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            RelativeLayout relayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            Image box = new Image
            {
                Aspect = Aspect.Fill,
                Source = "details_box.png"
            };

            StackLayout stkNoSummary = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            Label lblNoSummary = new Label
            {
                Text = "NO SUMMARY FOUND.",
                TextColor = Color.FromHex("572F8C"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.CharacterWrap,
                HeightRequest = 70,
                YAlign = TextAlignment.Center,
                XAlign = TextAlignment.Center
            };

            stkNoSummary.Children.Add(lblNoSummary);
            // Background sized to the layout.
            relayout.Children.Add(box,
                                Constraint.Constant(0),
                                Constraint.Constant(0),
                                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                                Constraint.RelativeToParent((parent) => { return parent.Height; }));

            // The message is placed over the box.
            relayout.Children.Add(stkNoSummary,
                                    Constraint.RelativeToView(box, (parent, sibling) => {
                                        return sibling.X;
                                    }),
                                    Constraint.RelativeToView(box, (parent, sibling) => {
                                        return sibling.Y;
                                    }),
                                    Constraint.RelativeToView(box, (parent, sibling) => {
                                        return sibling.Width;
                                    }),
                                    null);

            // Attached before the add-volume button below.
            View.Content = relayout;
            stkSummary.Children.Add(View);

            // The busy flag is also reset in finally.
            IsBusy = false;
                }


                #region Add Volume

                // Runs after every status branch that completes, including 03 and 04. Because
                // stkSummary was cleared at the start, exactly one button exists after each such
                // load.
                Image imgAddsale = new Image();
                // EndAndExpand pushes the button toward the bottom of the stack's remaining space.
                imgAddsale.VerticalOptions = LayoutOptions.EndAndExpand;
                imgAddsale.Source = "add_volume_button.png";

                // Each load creates a new image and recognizer, so handlers do not pile up on one
                // view across refreshes.
                TapGestureRecognizer tapAddsale = new TapGestureRecognizer();
                tapAddsale.Tapped += async (sender, e) =>
                {
                    // Each tap pushes DealerSelection; these taps are not guarded by
                    // buttonClicked.
                    await Navigation.PushAsync(new DealerSelection());
                };
                // The tap recognizer is what makes the image act as a button.
                imgAddsale.GestureRecognizers.Add(tapAddsale);

                // Added last, so it sits below whichever card the status branch produced.
                stkSummary.Children.Add(imgAddsale);

                #endregion

            }
            catch (Exception vsException)
            {
                // Shows a generic alert with CommonData.exceptionOccured rather than the exception
                // text. The call is not awaited, so finally runs without waiting for the dialog to
                // close.
                DisplayAlert("Error", CommonData.exceptionOccured, "Ok");

                // Reporting has its own try, so a failure inside FASConnect cannot propagate out
                // of this method to the awaiting caller, where it would skip resetting
                // buttonClicked.
                try
                {
                    // Passes the caught exception, with false and an empty string as the other two
                    // arguments.
                    FASConnect.Track_App_Exception(vsException, false, "");
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                // Runs on every exit path (success, any status branch or an exception), so the
                // spinner and IsBusy are cleared every time.
                actLoadIndicator.IsRunning = false;
                actLoadIndicator.IsVisible = false;
                // Covers the 03, 04 and exception paths, which do not clear the flag themselves.
                IsBusy = false;
            }
        }
    }
}
