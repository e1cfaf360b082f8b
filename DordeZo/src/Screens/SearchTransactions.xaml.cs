/*
 * Lets the user choose a date range and search one of two tabs, then draws one card per returned
 * record in the stkContent stack. tabToggle records the active tab: 1 sends the search to the
 * SearchTransactions endpoint, and 2 sends it to the SelfClaim endpoint. Both tabs use the same
 * request body and the same date checks. The result goes into response or response1. Its status
 * decides whether cards, a single empty-result card, an alert or an update link follows. The
 * buttonClicked guard, the disabled search image and the IsBusy and indicator flags are set before
 * the network call and cleared in the finally block.
 */
using DordeZo.Common;
using DordeZo.Helpers;
using Newtonsoft.Json;
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DordeZo.Screens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchTransactions : ContentPage
    {
        /// <summary>
        /// Set in OnAppearing and cleared in OnDisappearing. Every validation and error alert
        /// checks it first, so no dialog is raised while another page is on top.
        /// </summary>
        bool pageIsVisible;
        /// <summary>
        /// Re-entry guard for OnSearchClicked. A second tap that arrives while a search is in
        /// progress passes the animation and then does nothing.
        /// </summary>
        bool buttonClicked;
        /// <summary>
        /// Service object whose GetDPUTransctions method performs both tab searches.
        /// </summary>
        CommonServices csr;
        /// <summary>
        /// The active tab: 1 for the transaction tab and 2 for the DPU tab. The click handlers set
        /// it, and OnSearchClicked reads it to choose both the endpoint and the rendering branch.
        /// </summary>
        private int tabToggle = 1;
        /// <summary>
        /// response holds the latest tab-1 result and response1 the latest tab-2 result. Each is
        /// overwritten by the next search on its own tab.
        /// </summary>
        DAO.DAO_RES_DPUTransactions response, response1;
        /// <summary>
        /// Display text for the status of the card being built. Each tab-2 loop pass assigns it
        /// before using it, so a value from an earlier card is never shown.
        /// </summary>
        string productstatus;
        /// <summary>
        /// Sets up the pickers and the tab strip once. The pickers keep their values for as long as
        /// this page instance lives.
        /// </summary>
        public SearchTransactions()
        {
            InitializeComponent();
            csr = new CommonServices();
            Title = CommonData.screenSearchTransactions;
            // Both pickers show day-month-year. The request URLs format the same dates separately
            // as yyyyMMdd.
            dtpStartDate.Format = "dd-MM-yyyy";
            dtpEndDate.Format = "dd-MM-yyyy";
            // The start picker cannot go below a fixed earliest date. The end picker cannot go
            // past the moment the page was built, so no future end date can be chosen.
            dtpStartDate.MinimumDate = Convert.ToDateTime("2013-01-01");
            dtpEndDate.MaximumDate = DateTime.Now;
            // Each of the two tab headers, underlines and lower lines gets half the screen width,
            // so the two tabs sit side by side and fill one row.
            stkTransaction.WidthRequest = CommonData.screen_width / 2;
            stkDPU.WidthRequest = CommonData.screen_width / 2;
            stkTransactionUnderline.WidthRequest = CommonData.screen_width / 2;
            stkDPUUnderline.WidthRequest = CommonData.screen_width / 2;
            stkTransactionBelowLine.WidthRequest = CommonData.screen_width / 2;
            stkDPUBelowLine.WidthRequest = CommonData.screen_width / 2;
        }

        /// <summary>
        /// Marks the page visible so alerts may show, clears the shared CommonData.DPUback flag,
        /// and reports the page view.
        /// </summary>
        protected override void OnAppearing()
        {
            CommonData.DPUback = false;
            pageIsVisible = true;
            // A failure in the page-tracking call is swallowed so that it cannot stop the page
            // from appearing.
            try
            {
                FASConnect.Track_App_Page(CommonData.screenSearchTransactions, "");
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Blocks alerts from this page's handlers while it is hidden.
        /// </summary>
        protected override void OnDisappearing()
        {
            pageIsVisible = false;
        }

        void OnRefreshClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// True when the end date is before the start date. Equal dates return false, so a
        /// single-day range is allowed.
        /// </summary>
        private bool checkDateGreater()
        {
            if (dtpEndDate.Date < dtpStartDate.Date)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the range is longer than 31 days or negative. TotalDays counts whole days
        /// between the picker dates, so a range from the 1st to the 1st of the next 31-day month
        /// gives 31 and passes, while one more day gives 32 and is rejected. The callers test
        /// checkDateGreater first, so the negative arm only repeats that case.
        /// </summary>
        private bool checkDateDiff31()
        {
            if ((dtpEndDate.Date - dtpStartDate.Date).TotalDays > 31 || (dtpEndDate.Date - dtpStartDate.Date).TotalDays < 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only warns about a bad range and leaves the chosen date in place. The same checks run
        /// again in OnSearchClicked, and that is where an invalid search is actually stopped.
        /// </summary>
        async void OnStartDateChanged(Object sender, DateChangedEventArgs e)
        {
            if (checkDateGreater())
            {
                if (pageIsVisible)
                {
                    DisplayAlert("Error", "Start date should be less than End date.", "OK");
                }
                return;
            }
            else if (checkDateDiff31())
            {
                if (pageIsVisible)
                {
                    DisplayAlert("Error", "Date difference should be maximum 31 days.", "OK");
                }
            }
        }

        /// <summary>
        /// Same checks and messages as OnStartDateChanged, triggered from the end picker.
        /// </summary>
        async void OnEndDateChanged(Object sender, DateChangedEventArgs e)
        {
            if (checkDateGreater())
            {
                if (pageIsVisible)
                {
                    DisplayAlert("Error", "Start date should be less than End date.", "OK");
                }
                return;
            }
            else if (checkDateDiff31())
            {
                if (pageIsVisible)
                {
                    DisplayAlert("Error", "Date difference should be maximum 31 days.", "OK");
                }
            }
        }

        /// <summary>
        /// Switches to the DPU tab. The DPU underline gets the darker colour and the transaction
        /// underline the lighter one. Existing cards are cleared only when coming from another tab,
        /// so results stay in place when the active tab is tapped again.
        /// </summary>
        async void OnDPUClicked(Object sender, EventArgs e)
        {
            stkTransactionUnderline.BackgroundColor = Color.FromHex("#C0A1C0");
            stkDPUUnderline.BackgroundColor = Color.FromHex("#630460");
            if (tabToggle != 2)
            {
                stkContent.Children.Clear();
            }
            tabToggle = 2;
        }

        /// <summary>
        /// Switches to the transaction tab with the underline colours reversed. Cards are cleared
        /// only when leaving tab 2.
        /// </summary>
        async void OnTransactionClicked(Object sender, EventArgs e)
        {
            stkTransactionUnderline.BackgroundColor = Color.FromHex("#630460");
            stkDPUUnderline.BackgroundColor = Color.FromHex("#C0A1C0");
            if (tabToggle == 2)
            {
                stkContent.Children.Clear();
            }
            tabToggle = 1;
        }

        /// <summary>
        /// Tap target on the DPU underline, with the same effect as OnDPUClicked.
        /// </summary>
        async void OnDPUUnderlineClicked(Object sender, EventArgs e)
        {
            stkTransactionUnderline.BackgroundColor = Color.FromHex("#C0A1C0");
            stkDPUUnderline.BackgroundColor = Color.FromHex("#630460");
            if (tabToggle != 2)
            {
                stkContent.Children.Clear();
            }
            tabToggle = 2;
        }

        /// <summary>
        /// Tap target on the transaction underline, with the same effect as OnTransactionClicked.
        /// </summary>
        async void OnTransactionUnderlineClicked(Object sender, EventArgs e)
        {
            stkTransactionUnderline.BackgroundColor = Color.FromHex("#630460");
            stkDPUUnderline.BackgroundColor = Color.FromHex("#C0A1C0");
            if (tabToggle == 2)
            {
                stkContent.Children.Clear();
            }
            tabToggle = 1;
        }

        /// <summary>
        /// Tap target on the DPU lower line, with the same effect as OnDPUClicked.
        /// </summary>
        async void OnDPUBelowLineClicked(Object sender, EventArgs e)
        {
            stkTransactionUnderline.BackgroundColor = Color.FromHex("#C0A1C0");
            stkDPUUnderline.BackgroundColor = Color.FromHex("#630460");
            if (tabToggle != 2)
            {
                stkContent.Children.Clear();
            }
            tabToggle = 2;
        }

        /// <summary>
        /// Tap target on the transaction lower line, with the same effect as OnTransactionClicked.
        /// </summary>
        async void OnTransactionBelowLineClicked(Object sender, EventArgs e)
        {
            stkTransactionUnderline.BackgroundColor = Color.FromHex("#630460");
            stkDPUUnderline.BackgroundColor = Color.FromHex("#C0A1C0");
            if (tabToggle == 2)
            {
                stkContent.Children.Clear();
            }
            tabToggle = 1;
        }

        /// <summary>
        /// Runs a search for the active tab and rebuilds stkContent from the reply. It validates
        /// the range first, then sends the request, then branches on the status string of the
        /// matching response field.
        /// </summary>
        async void OnSearchClicked(Object sender, EventArgs e)
        {
            // A press animation, shrinking to 90% and back over 100 ms each. It is awaited, so the
            // search starts only after about 200 ms. The sender must be an Image, or the cast
            // throws before the guard is reached.
            await ((Image)sender).ScaleTo(0.9, 100, Easing.SpringIn);
            await ((Image)sender).ScaleTo(1, 100, Easing.SpringOut);
            // The guard is set before any await that follows, so taps queued during the request
            // find it true and are ignored.
            if (!buttonClicked)
            {
                buttonClicked = true;
                // These early returns happen before the try block, so the finally block does not
                // run for them. That is why buttonClicked is reset by hand here; without it, every
                // later search would be blocked.
                if (checkDateGreater())
                {
                    if (pageIsVisible)
                    {
                        DisplayAlert("Error", "Start date should be less than End date.", "OK");
                    }
                    buttonClicked = false;
                    return;
                }
                else if (checkDateDiff31())
                {
                    if (pageIsVisible)
                    {
                        DisplayAlert("Error", "Date difference should be maximum 31 days.", "OK");
                    }
                    buttonClicked = false;
                    return;
                }
                // Disabling the image and setting IsBusy gives visible feedback and a second
                // barrier against repeat taps while the request is awaited.
                imgSearch.IsEnabled = false;
                IsBusy = true;
                try
                {
                    actLoadingIndicator.IsRunning = true;
                    actLoadingIndicator.IsVisible = true;
                    // Old cards are removed before the request, so a failed search leaves the area
                    // empty rather than showing results from a previous range.
                    stkContent.Children.Clear();
                    // Tab 1 request. The body carries Settings.BP, CommonData.salt and
                    // Settings.Password, and the contractor and date range travel in the query
                    // string.
                    if (tabToggle.Equals(1))
                    {
                        var requestJson = JsonConvert.SerializeObject(new DAO.DAO_REQ_DPUTransactions
                        {
                            bpNumber = Settings.BP,
                            salt = CommonData.salt,
                            password = Settings.Password
                        });
                        // The end bound is the end date followed by 235959, so it reaches the last
                        // second of that day, while start is the bare yyyyMMdd day. A range picked
                        // as the 1st to the 5th therefore covers all five days.
                        var url = CommonData.apigeeBaseUri + "SearchTransactions?IP_CONTRACTOR=" + Settings.BP + "&start=" + dtpStartDate.Date.ToString("yyyyMMdd") + "&end=" + dtpEndDate.Date.ToString("yyyyMMdd") + "235959";
                        // Any exception thrown by the call, or while reading its result, goes to
                        // the catch block below.
                        response = await csr.GetDPUTransctions(url, requestJson);
                    }
                    else if (tabToggle.Equals(2))
                    {
                        var requestJson = JsonConvert.SerializeObject(new DAO.DAO_REQ_DPUTransactions
                        {
                            bpNumber = Settings.BP,
                            salt = CommonData.salt,
                            password = Settings.Password
                        });
                        // Same request body and query shape as tab 1, sent to the SelfClaim
                        // endpoint, with the reply kept separately in response1.
                        var url1 = CommonData.apigeeBaseUri + "SelfClaim?IP_CONTRACTOR=" + Settings.BP + "&start=" + dtpStartDate.Date.ToString("yyyyMMdd") + "&end=" + dtpEndDate.Date.ToString("yyyyMMdd") + "235959";
                        response1 = await csr.GetDPUTransctions(url1, requestJson);
                    }
                    else
                    {
                        var salt = "abc123";
                        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                        byte[] encodedBytes = System.Text.Encoding.ASCII.GetBytes(salt);

                        var jsonRequest = JsonConvert.SerializeObject(new DAO.DAO_REQ_VTTransactions
                        {
                            BP_Number = Settings.BP,
                            salt = encoding.GetString(encodedBytes, 0, encodedBytes.Length),
                            password = CommonMethods.CalculateMD5Hash(CommonMethods.CalculateSha256Hash(Settings.Password), encoding.GetString(encodedBytes, 0, encodedBytes.Length)),
                            version = CommonData.app_version,
                            source = "APP",
                            startdate = dtpStartDate.Date.ToString("yyyyMMdd"),
                            enddate = dtpEndDate.Date.ToString("yyyyMMdd")
                        });
                    }
                    // The order of checks matters. The shared CommonData error codes are tested
                    // first, then "200" for success, then the tab's own codes. Any status that
                    // matches none of them produces the generic unknown-error alert.
                    if (tabToggle.Equals(1))
                    {
                        // For any of these transport-level codes, the server's message is shown as
                        // it is.
                        if (response.status.Equals(CommonData.codeurlNotFound) || response.status.Equals(CommonData.codeinternalServerError) || response.status.Equals(CommonData.codebadRequest) || response.status.Equals(CommonData.coderequestTimeout) || response.status.Equals(CommonData.codeserviceUnavailable) || response.status.Equals(CommonData.codeunauthorized) || response.status.Equals(CommonData.codeunknown))
                        {
                            await DisplayAlert(CommonData.failed, response.message, "Ok");
                        }
                        else if (response.status.Equals("200"))
                        {
                            // With an empty data list, a single message card is drawn in place of
                            // result cards, and the method returns early.
                            if (response.data.Count == 0)
                            {
                                // This card is anchored to the top, unlike the result cards, which
                                // are centred.
                                ContentView cv = new ContentView() { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };
                                RelativeLayout rlayout = new RelativeLayout() { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                                Image img = new Image
                                {
                                    Aspect = Aspect.Fill,
                                    Source = "details_box.png"
                                };
                                StackLayout rootstack = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                                Label nrf_lbl = new Label { Text = "NO TRANSACTIONS FOUND FOR THE SELECTED CRITERIA. PLEASE CHANGE THE DATE RANGE.", TextColor = Color.FromHex("572F8C"), FontSize = 14, FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.CharacterWrap, HeightRequest = 70, YAlign = TextAlignment.Center, XAlign = TextAlignment.Center };

                                rootstack.Children.Add(nrf_lbl);

                                // The background image is stretched to the full size of the
                                // relative layout.
                                rlayout.Children.Add(img,
                                    xConstraint: Constraint.Constant(0),
                                    yConstraint: Constraint.Constant(0),
                                    widthConstraint: Constraint.RelativeToParent((parent) => { return parent.Width; }),
                                    heightConstraint: Constraint.RelativeToParent((parent) => { return parent.Height; })
                                    );

                                // The message stack is placed at the image's position and width,
                                // so the text sits centred over the box. It has no height
                                // constraint, so it takes the height the stack requests.
                                rlayout.Children.Add(rootstack,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.X; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Y; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width; })
                                    );

                                cv.Content = rlayout;
                                stkContent.Children.Add(cv);
                                // The loading state is cleared before the return. Because this
                                // return is inside the try block, the finally block still runs and
                                // resets buttonClicked.
                                actLoadingIndicator.IsRunning = false;
                                actLoadingIndicator.IsVisible = false;
                                IsBusy = false;
                                imgSearch.IsEnabled = true;
                                return;
                            }
                            // One card per record, added in the order the server sent them.
                            for (int i = 0; i < response.data.Count; i++)
                            {
                                ContentView cv = new ContentView() { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                                RelativeLayout rlayout = new RelativeLayout() { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                                Image img = new Image
                                {
                                    Aspect = Aspect.Fill
                                };
                                // Even indexes use one background and odd indexes the other, so
                                // consecutive cards alternate. Index 0 gets detailsbox1, and index
                                // 1 gets detailsbox2.
                                if (i % 2 == 0)
                                    img.Source = "detailsbox1.png";
                                else
                                    img.Source = "detailsbox2.png";
                                // The image gets only a position, not a size, so it takes its
                                // natural size. Every label below is laid out as a fraction of
                                // that size.
                                rlayout.Children.Add(img,
                                   xConstraint: Constraint.Constant(0),
                                   yConstraint: Constraint.Constant(0)
                                   );
                                Label apgname_lbl = new Label { Text = response.data[i].ZZAPG, TextColor = Color.White, FontSize = 14, FontAttributes = FontAttributes.Bold, HeightRequest = 20 };
                                // Header row, placed a thirtieth of the width in and a twentieth
                                // of the height down. For a 300×200 image, that gives x 10, y 10
                                // and width about 277.8 (300/1.08).
                                rlayout.Children.Add(apgname_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 30; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 20; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 1.08; })
                                    );

                                // Caption in the left column. For a 300×200 image, x is 10, y is
                                // about 46.5 (200/4.3) and width is about 138.9 (300/2/1.08).
                                Label dealername_lbl = new Label { Text = "DEALER", TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 32 };
                                rlayout.Children.Add(dealername_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 30; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 4.3; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.08; })
                                    );

                                // The value starts at half the width and is right-aligned. For a
                                // 300-wide image, that gives x 150 and width about 136.4
                                // (300/2/1.1), leaving a small right margin.
                                Label dealername_value_lbl = new Label { Text = response.data[i].DealerName, TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 32, XAlign = TextAlignment.End };
                                rlayout.Children.Add(dealername_value_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 4.3; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.1; })
                                    );

                                // The date row sits halfway down. For a 200-high image, y is 100.
                                Label date_lbl = new Label { Text = "DATE", TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 16 };
                                rlayout.Children.Add(date_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 30; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 2; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.08; })
                                    );

                                Label date_value_lbl = new Label { Text = response.data[i].ZCREATED_AT, TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 16, XAlign = TextAlignment.End };
                                rlayout.Children.Add(date_value_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 2; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.1; })
                                    );

                                // The volume row sits at y ≈ 129 for a 200-high image (200/1.55).
                                Label volume_lbl = new Label { Text = "VOLUME", TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 16 };
                                rlayout.Children.Add(volume_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 30; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 1.55; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.08; })
                                    );

                                // Shows ZZAPV as it is, with no formatting applied.
                                Label volume_value_lbl = new Label { Text = response.data[i].ZZAPV, TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 16, XAlign = TextAlignment.End };
                                rlayout.Children.Add(volume_value_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 1.55; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.1; })
                                    );

                                // The points row sits at y ≈ 157.5 for a 200-high image
                                // (200/1.27). It is the lowest row.
                                Label points_lbl = new Label { Text = "POINTS", TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 16 };
                                rlayout.Children.Add(points_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 30; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 1.27; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.08; })
                                    );

                                Label points_value_lbl = new Label { Text = response.data[i].ZZCONT_TRX, TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 16, XAlign = TextAlignment.End };
                                rlayout.Children.Add(points_value_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 1.27; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.1; })
                                    );
                                // Each card is wrapped in its own ContentView and appended to
                                // stkContent.
                                cv.Content = rlayout;
                                stkContent.Children.Add(cv);
                            }

                        }
                        else if (response.status.Equals("01"))
                        {
                            // Codes "01" and "42" both show the server's message under the failure
                            // title.
                            await DisplayAlert(CommonData.failed, response.message, "Ok");
                        }
                        else if (response.status.Equals("42"))
                        {
                            await DisplayAlert(CommonData.failed, response.message, "Ok");
                        }
                        else if (response.status.Equals("43"))
                        {
                            // For "43", the store update link for the running platform is opened
                            // instead of showing results. The third argument of Device.OnPlatform
                            // covers other platforms.
                            Device.OpenUri(new Uri(Device.OnPlatform(CommonData.iOSUpdateURL, CommonData.androidUpdateURL, String.Empty)));
                        }
                        else if (!response.status.Equals("44"))
                        {
                            // A status of "44" falls through all branches without any alert. Any
                            // other unmatched status shows the generic unknown-error text.
                            await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                        }
                    }
                    else if (tabToggle == 2)
                    {
                        // Tab 2 uses the same shared error codes as tab 1, read from response1.
                        if (response1.status.Equals(CommonData.codeurlNotFound) || response1.status.Equals(CommonData.codeinternalServerError) || response1.status.Equals(CommonData.codebadRequest) || response1.status.Equals(CommonData.coderequestTimeout) || response1.status.Equals(CommonData.codeserviceUnavailable) || response1.status.Equals(CommonData.codeunauthorized) || response1.status.Equals(CommonData.codeunknown))
                        {
                            await DisplayAlert(CommonData.failed, response1.message, "Ok");
                        }
                        else if (response1.status.Equals("200"))
                        {
                            // Identical empty-result card to tab 1, including the early return
                            // that still passes through the finally block.
                            if (response1.data.Count == 0)
                            {
                                ContentView cv = new ContentView() { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };
                                RelativeLayout rlayout = new RelativeLayout() { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                                Image img = new Image
                                {
                                    Aspect = Aspect.Fill,
                                    Source = "details_box.png"
                                };
                                StackLayout rootstack = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                                Label nrf_lbl = new Label { Text = "NO TRANSACTIONS FOUND FOR THE SELECTED CRITERIA. PLEASE CHANGE THE DATE RANGE.", TextColor = Color.FromHex("572F8C"), FontSize = 14, FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.CharacterWrap, HeightRequest = 70, YAlign = TextAlignment.Center, XAlign = TextAlignment.Center };

                                rootstack.Children.Add(nrf_lbl);

                                rlayout.Children.Add(img,
                                    xConstraint: Constraint.Constant(0),
                                    yConstraint: Constraint.Constant(0),
                                    widthConstraint: Constraint.RelativeToParent((parent) => { return parent.Width; }),
                                    heightConstraint: Constraint.RelativeToParent((parent) => { return parent.Height; })
                                    );

                                rlayout.Children.Add(rootstack,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.X; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Y; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width; })
                                    );

                                cv.Content = rlayout;
                                stkContent.Children.Add(cv);
                                actLoadingIndicator.IsRunning = false;
                                actLoadingIndicator.IsVisible = false;
                                IsBusy = false;
                                imgSearch.IsEnabled = true;
                                return;
                            }
                            // Same card layout as tab 1, with a status label on the header row and
                            // a combined volume value.
                            for (int i = 0; i < response1.data.Count; i++)
                            {
                                ContentView cv = new ContentView() { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                                RelativeLayout rlayout = new RelativeLayout() { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                                Image img = new Image
                                {
                                    Aspect = Aspect.Fill
                                };
                                if (i % 2 == 0)
                                    img.Source = "detailsbox1.png";
                                else
                                    img.Source = "detailsbox2.png";
                                rlayout.Children.Add(img,
                                   xConstraint: Constraint.Constant(0),
                                   yConstraint: Constraint.Constant(0)
                                   );
                                // The header is narrowed to the left part of the row. For a
                                // 300-wide image, the width is 187.5 (300/2/0.8).
                                Label apgname_lbl = new Label { Text = response1.data[i].ZZAPG, TextColor = Color.White, FontSize = 14, FontAttributes = FontAttributes.Bold, HeightRequest = 20 };
                                rlayout.Children.Add(apgname_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 30; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 20; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 0.8; })
                                    );

                                // ZZDAS carries a short status code for the record. Any value
                                // other than H, A or R is shown raw.
                                string status = response1.data[i].ZZDAS;

                                if (status.Equals("H"))
                                {
                                    productstatus = "OnHold";
                                }
                                else if (status.Equals("A"))
                                {
                                    productstatus = "APPROVED";
                                }
                                else if (status.Equals("R"))
                                {
                                    productstatus = "REJ";
                                }
                                else
                                {
                                    productstatus = status;
                                }

                                // The status sits to the right of the header. For a 300-wide
                                // image, x is 200 (300/2/0.75) and width is about 87.2
                                // (300/2/1.72), so it ends near x 287.
                                Label status_lbl = new Label { Text = productstatus, TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 20 };
                                rlayout.Children.Add(status_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 0.75; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 20; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.72; })
                                    );

                                Label dealername_lbl = new Label { Text = "DEALER", TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 32 };
                                rlayout.Children.Add(dealername_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 30; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 4.3; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.08; })
                                    );

                                Label dealername_value_lbl = new Label { Text = response1.data[i].DealerName, TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 32, XAlign = TextAlignment.End };
                                rlayout.Children.Add(dealername_value_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 4.3; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.1; })
                                    );

                                Label date_lbl = new Label { Text = "DATE", TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 16 };
                                rlayout.Children.Add(date_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 30; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 2; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.08; })
                                    );

                                Label date_value_lbl = new Label { Text = response1.data[i].ZCREATED_AT, TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 16, XAlign = TextAlignment.End };
                                rlayout.Children.Add(date_value_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 2; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.1; })
                                    );

                                // The caption reflects that this value joins two figures.
                                Label volume_lbl = new Label { Text = "VOLUME(CNTR/DLR)", TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 16 };
                                rlayout.Children.Add(volume_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 30; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 1.55; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.08; })
                                    );

                                // Shows ZZCCV and ZZAPV joined by a slash; for example, values 10
                                // and 8 display as "10/8".
                                Label volume_value_lbl = new Label { Text = response1.data[i].ZZCCV + "/" + response1.data[i].ZZAPV, TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 16, XAlign = TextAlignment.End };
                                rlayout.Children.Add(volume_value_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 1.55; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.1; })
                                    );

                                Label points_lbl = new Label { Text = "POINTS", TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 16 };
                                rlayout.Children.Add(points_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 30; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 1.27; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.08; })
                                    );

                                Label points_value_lbl = new Label { Text = response1.data[i].ZZCONT_TRX, TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, HeightRequest = 16, XAlign = TextAlignment.End };
                                rlayout.Children.Add(points_value_lbl,
                                    xConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2; }),
                                    yConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Height / 1.27; }),
                                    widthConstraint: Constraint.RelativeToView(img, (parent, sibling) => { return sibling.Width / 2 / 1.1; })
                                    );
                                cv.Content = rlayout;
                                stkContent.Children.Add(cv);
                            }
                        }
                        else if (response1.status.Equals("01"))
                        {
                            // Codes "01" and "02" both show the server's message. Tab 2 uses a
                            // different set of codes from tab 1's "01", "42", "43" and "44".
                            await DisplayAlert(CommonData.failed, response1.message, "Ok");
                        }
                        else if (response1.status.Equals("02"))
                        {
                            await DisplayAlert(CommonData.failed, response1.message, "Ok");
                        }
                        else if (response1.status.Equals("03"))
                        {
                            // For "03", the platform's store update link is opened, as "43" does
                            // on tab 1.
                            Device.OpenUri(new Uri(Device.OnPlatform(CommonData.iOSUpdateURL, CommonData.androidUpdateURL, String.Empty)));
                        }
                        else if (!response1.status.Equals("04"))
                        {
                            // A status of "04" is silent. Any other unmatched status shows the
                            // generic unknown-error alert.
                            await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                        }
                    }
                    // These resets are done again in the finally block, which runs after this
                    // point in every case.
                    actLoadingIndicator.IsRunning = false;
                    actLoadingIndicator.IsVisible = false;
                    imgSearch.IsEnabled = true;
                    IsBusy = false;
                }
                catch (Exception)
                {
                    // Any failure during the request or rendering shows a generic error, but only
                    // while the page is visible. Cards already added before the failure stay on
                    // screen.
                    if (pageIsVisible)
                        DisplayAlert("Error", CommonData.exceptionOccured, "OK");
                    // The tracking call has its own try block, so an exception from it cannot
                    // escape the handler.
                    try
                    {
                        FASConnect.Track_App_Page(CommonData.screenProfile, "");
                    }
                    catch (Exception)
                    {

                    }
                }
                finally
                {
                    // Runs after success, after an early return from inside the try block and
                    // after an exception. It restores the guard, the indicator and the search
                    // image so that another search can start.
                    buttonClicked = false;
                    actLoadingIndicator.IsRunning = false;
                    actLoadingIndicator.IsVisible = false;
                    imgSearch.IsEnabled = true;
                    IsBusy = false;
                }
            }
        }
    }
}
