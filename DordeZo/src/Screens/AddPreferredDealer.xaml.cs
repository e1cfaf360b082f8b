/*
 * Lets a logged-in customer look up a dealer by code and, if the dealer exists, add it as a
 * preferred dealer and open a cart for it. setUI builds the code entry inside stkShowEntry.
 * OnSearchClicked sends the code to the dealer search service and, on a hit, awaits a chain of
 * three further calls: PreferredDealerAPICall, GetProductListApiCall and
 * CheckProductVolumeAvalibility, each reached only when the one before it returns status 200. The
 * dealer code and name found by the search, and the product list response, are kept in fields so
 * later steps in the chain can read them. The buttonClicked flag stops a refresh or a second
 * search from starting while a search is running.
 */
using DordeZo.DAO;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DordeZo.Screens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPreferredDealer : ContentPage
    {
        /// <summary>
        /// Set to true in OnAppearing and back to false in OnDisappearing.
        /// </summary>
        bool pageIsVisible;
        /// <summary>
        /// Shared guard for OnRefreshClick and OnSearchClicked: while it is true both handlers
        /// ignore clicks, so the entry cannot be rebuilt mid-search and a second search cannot
        /// overlap the first.
        /// </summary>
        bool buttonClicked;
        /// <summary>
        /// Replaced on each setUI call, so after a refresh it points to the new entry and any code
        /// typed before is gone.
        /// </summary>
        Entry entEnterDealerBP;
        Common.CommonServices csr;
        DAO_RES_PreferredDealer response1;
        /// <summary>
        /// Product list from GetProductListApiCall; CheckProductVolumeAvalibility hands it to Cart,
        /// so it must be filled before that call.
        /// </summary>
        DAO_RES_VolumeAvailable response2;
        DAO_RES_SearchDealer searchDealerResponse;
        DAO_RES_PreferredDealer addpreferredResponse;
        /// <summary>
        /// Set from the first search result; PreferredDealerAPICall reads it, and it is passed on
        /// to the volume check and to Cart.
        /// </summary>
        string dealer_code;
        string dealer_name;

        public AddPreferredDealer()
        {
            InitializeComponent();
            csr = new Common.CommonServices();

            Title = Common.CommonData.screenDealerSearch;
            // setUI adds its panel to stkShowEntry from the XAML, so it has to run after
            // InitializeComponent.
            setUI();
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            if (!buttonClicked)
            {
                buttonClicked = true;

                // Clearing first keeps setUI from stacking a second entry panel under the first
                // one.
                stkShowEntry.Children.Clear();

                setUI();
                buttonClicked = false;
            }
        }

        protected override void OnAppearing()
        {
            pageIsVisible = true;
            try
            {
                // Page-tracking failures are swallowed so they never stop the page from appearing.
                Common.FASConnect.Track_App_Page(Common.CommonData.screenDealerSearch, "");
            }
            catch (Exception delerror)
            {
            }
        }

        protected override void OnDisappearing()
        {
            pageIsVisible = false;
        }

        /// <summary>
        /// Places the header, the search bar and the code entry relative to the background image,
        /// then adds the whole panel to stkShowEntry.
        /// </summary>
        public async void setUI()
        {
            ContentView contentView = new ContentView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            RelativeLayout relativeLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var headertext = new Label { Text = "অনুগ্রহ করে ডিলার কোড প্রদান করুন", TextColor = Color.White, FontSize = 22, FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.WordWrap, HeightRequest = 60 };


           
            var image1 = new Image { Aspect = Aspect.Fill, Source = "enet_the_amountbox.png" };


            relativeLayout.Children.Add(image1,
                Constraint.Constant(0),
                Constraint.Constant(0));

            // The header is inset by a twentieth of the box on both axes and is width/1.15 wide;
            // for a 300 by 200 box that gives x 15, y 10 and a width of about 261.
            relativeLayout.Children.Add(headertext,
                Constraint.RelativeToView(image1, (parent, sibling) => sibling.Width / 20),
                Constraint.RelativeToView(image1, (parent, sibling) => sibling.Height / 20),
                Constraint.RelativeToView(image1, (parent, sibling) => sibling.Width / 1.15));

            var image3 = new Image { Aspect = Aspect.Fill, Source = "search_bar.png" };



            // The search bar starts at a twentieth of the box width and at height/1.8 down, so a
            // 180-high box puts it at y 100.
            relativeLayout.Children.Add(image3,
               Constraint.RelativeToView(image1, (parent, sibling) => sibling.Width / 20),
               Constraint.RelativeToView(image1, (parent, sibling) => sibling.Height / 1.8)
               );

            entEnterDealerBP = new Entry
            {
                Placeholder = "ডিলার কোড প্রদান করুন",
                TextColor = Color.Black,
                MinimumHeightRequest = 22
            };



            // The entry is laid over the search bar image at the same position and width, so it
            // appears inside the bar.
            relativeLayout.Children.Add(entEnterDealerBP,
                Constraint.RelativeToView(image3, (parent, sibling) => sibling.X),
                Constraint.RelativeToView(image3, (parent, sibling) => sibling.Y),
                Constraint.RelativeToView(image3, (parent, sibling) => sibling.Width)
                );

            contentView.Content = relativeLayout;
            stkShowEntry.Children.Add(contentView);
        }

        async void OnSearchClicked(object sender, EventArgs e)
        {
            // The press animation runs before any check, so it plays even when offline or while a
            // search is already running.
            await ((Image)sender).ScaleTo(0.9, 100, Easing.SpringIn);
            await ((Image)sender).ScaleTo(1, 100, Easing.SpringOut);

            // Connectivity is checked before the guard, so an offline tap only shows the alert and
            // leaves the page state unchanged.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("Alert", "Please check your internet connectivity", "Ok");
                return;
            }

            if (!buttonClicked)
            {
                {
                    buttonClicked = true;
                    IsBusy = true;
                    imgSearch.IsEnabled = false;
                    actLoadIndicator.IsRunning = true;
                    actLoadIndicator.IsVisible = true;

                    // Null or whitespace-only input is rejected before any request. The state set
                    // just above is undone by hand, because this return sits outside the try and
                    // its finally.
                    if (entEnterDealerBP.Text == null || (entEnterDealerBP.Text != null && entEnterDealerBP.Text.Trim() == ""))
                    {
                        await DisplayAlert("Error", "Enter a value.", "OK");
                        actLoadIndicator.IsRunning = false;
                        actLoadIndicator.IsVisible = false;
                        imgSearch.IsEnabled = true;
                        buttonClicked = false;
                        IsBusy = false;
                        return;
                    }

                    try
                    {
                        bool validDealer = false;
                        // Credentials and salt go in the JSON body; the dealer code itself travels
                        // in the query string.
                        var content = JsonConvert.SerializeObject(new DAO_REQ_SearchDealer()
                        {
                            bpNumber = Helpers.Settings.BP,
                            password = Helpers.Settings.Password,
                            salt = Common.CommonData.salt
                        });

                        // Final url requested to server
                        var uri = Common.CommonData.apigeeBaseUri + "SearchDealer?PARTNER=" + entEnterDealerBP.Text.ToUpper();
                        // The code in the URI was upper-cased, so typing ab12 searches for AB12.
                        searchDealerResponse = await csr.SearchDealer(uri, content);

                        // Any of the listed error codes shows the service's own message. A 200 is
                        // checked next, and every other status gets the generic unknown error.
                        if (searchDealerResponse.status.Equals(Common.CommonData.codeurlNotFound) || searchDealerResponse.status.Equals(Common.CommonData.codeinternalServerError) || searchDealerResponse.status.Equals(Common.CommonData.codebadRequest) || searchDealerResponse.status.Equals(Common.CommonData.coderequestTimeout) || searchDealerResponse.status.Equals(Common.CommonData.codeserviceUnavailable) || searchDealerResponse.status.Equals(Common.CommonData.codeunauthorized) || searchDealerResponse.status.Equals(Common.CommonData.codeunknown))
                        {
                            await DisplayAlert(Common.CommonData.failed, searchDealerResponse.message, "Ok");
                        }
                        else if (searchDealerResponse.status.Equals("200"))
                        {
                            if (searchDealerResponse.data.Count > 0)
                            {
                                // Only the first record is used, even if the search returns
                                // several.
                                await DisplayAlert(Common.CommonData.success, "Dealer Code : " + searchDealerResponse.data[0].PARTNER + Environment.NewLine + "Dealer Name : " + searchDealerResponse.data[0].MC_NAME1, "Ok");
                                
                                dealer_code = searchDealerResponse.data[0].PARTNER;
                                dealer_name = searchDealerResponse.data[0].MC_NAME1;

                                validDealer = true;
                            }
                            else
                            {
                                // On no match, the pages between TabProductTransaction and this
                                // page are removed, and then this page is popped, returning to
                                // that tab page.
                                await DisplayAlert("No Data", "Not a Progroti club dealer", "Ok");
                                var count = 0;
                                var popcount = 0;
                                // Walks down from the page just below this one and stops at
                                // TabProductTransaction or at index 1, so the root page is never
                                // removed; count ends as the lowest index to remove. For a stack
                                // of Root, TabProductTransaction, X, Y and this page, it visits
                                // indexes 3 and 2, giving count 2 and popcount 2.
                                for (int index = Navigation.NavigationStack.Count - 2; index > 0; --index)
                                {
                                    if (Navigation.NavigationStack[index].GetType().Equals(typeof(TabProductTransaction)))
                                    {
                                        break;
                                    }
                                    count = index;
                                    popcount++;
                                }
                                // Removing at the same index repeatedly works because the next
                                // page slides down: X goes first, then Y moves to index 2 and goes
                                // too.
                                for (var i = 0; i < popcount; i++)
                                    Navigation.RemovePage(Navigation.NavigationStack[count]);
                                // If no TabProductTransaction is found, this leaves only the root
                                // page on the stack.
                                await Navigation.PopAsync();
                            }
                        }
                        else
                        {
                            await DisplayAlert(Common.CommonData.failed, Common.CommonData.unknownError, "Ok");
                        }

                        // The add, products and volume calls are awaited, so the finally below
                        // re-enables the search button only once the whole chain has ended.
                        if (validDealer == true)
                        {
                            //AddPreferredDealer
                            await PreferredDealerAPICall();
                        }
                        
                        // On this path, only the finally below enables the search image again and
                        // hides the indicator.
                        buttonClicked = false;
                        IsBusy = false;
                        return;

                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // Exception-tracking failures are swallowed so the handler still
                            // resets its state.
                            Common.FASConnect.Track_App_Exception(ex, false, "");
                        }
                        catch (Exception delerror)
                        {
                        }

                        // The finally below also hides the indicator and resets the button state.
                        actLoadIndicator.IsRunning = false;
                        actLoadIndicator.IsVisible = false;
                        buttonClicked = false;
                        imgSearch.IsEnabled = true;
                        IsBusy = false;
                        return;
                    }
                    finally
                    {
                        actLoadIndicator.IsRunning = false;
                        actLoadIndicator.IsVisible = false;
                        buttonClicked = false;
                        imgSearch.IsEnabled = true;
                        IsBusy = false;
                    }

                }
            }

        }
        /// <summary>
        /// Registers the searched dealer as preferred for the logged-in customer, then moves to the
        /// product list on status 200. It leaves the load indicator running on success; when it is
        /// called from OnSearchClicked, that method's finally turns the indicator off.
        /// </summary>
        public async Task PreferredDealerAPICall()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                DisplayAlert("Alert", "Please check your internet connectivity", "Ok");
                return;
            }
            try
            {
                actLoadIndicator.IsRunning = true;
                actLoadIndicator.IsVisible = true;

                DAO_REQ_AddPreferredDealer payload = new DAO_REQ_AddPreferredDealer();
                payload.d = new DAO_REQ_AddPreferredDealer.Data();
                // Zaction is ADD, the customer BP goes in Zzcno and the dealer from the last
                // search goes in Zdealerid; Zresult is sent empty.
                payload.d.Zaction = "ADD";
                payload.d.Zzcno = Helpers.Settings.BP;
                payload.d.Zdealerid = dealer_code;
                payload.d.Zresult = "";
                payload.d.bpNumber = Helpers.Settings.BP;
                payload.d.password = Helpers.Settings.Password;
                payload.d.salt = Common.CommonData.salt;

                System.Diagnostics.Debug.WriteLine("Paramerter Creation");

                var content = JsonConvert.SerializeObject(payload);

                addpreferredResponse = await csr.postPreferredDealer(Common.CommonData.apigeeBaseUri + "PreferredDealer", content);
                // Statuses 01, 02 and any unlisted status show the server's message, while 04
                // leads to no action at all.
                if (addpreferredResponse.status.Equals(Common.CommonData.codeurlNotFound) || addpreferredResponse.status.Equals(Common.CommonData.codeinternalServerError) || addpreferredResponse.status.Equals(Common.CommonData.codebadRequest) || addpreferredResponse.status.Equals(Common.CommonData.coderequestTimeout) || addpreferredResponse.status.Equals(Common.CommonData.codeserviceUnavailable) || addpreferredResponse.status.Equals(Common.CommonData.codeunauthorized) || addpreferredResponse.status.Equals(Common.CommonData.codeunknown))
                {
                    await DisplayAlert(Common.CommonData.failed, addpreferredResponse.message, "Ok");
                }
                else if (addpreferredResponse.status.Equals("200"))
                {
                    // GetProductListApiCall is only reached after the user dismisses this alert.
                    await DisplayAlert(Common.CommonData.success,"সফলভাবে ডিলার যোগ করা হয়েছে!", "নির্বাচন");
                    await GetProductListApiCall();
                }
                else if (addpreferredResponse.status.Equals("01"))
                {
                    await DisplayAlert(Common.CommonData.failed, addpreferredResponse.message, "Ok");
                }
                else if (addpreferredResponse.status.Equals("02"))
                {
                    await DisplayAlert(Common.CommonData.failed, addpreferredResponse.message, "Ok");
                }
                else if (addpreferredResponse.status.Equals("03"))//Forcefully Update
                {
                    // Status 03 means a forced update, which opens the store page for the
                    // platform; no further calls follow.
                    Device.OpenUri(new Uri(Device.OnPlatform<string>(Common.CommonData.iOSUpdateURL, Common.CommonData.androidUpdateURL, "")));
                }
                else if (addpreferredResponse.status.Equals("04"))
                {
                    
                }
                else
                {
                    await DisplayAlert(Common.CommonData.failed, addpreferredResponse.message, "Ok");
                }
            }
            catch (Exception e)
            {
                // Errors are reported here and not rethrown, so OnSearchClicked's catch never sees
                // them.
                await DisplayAlert("Error", Common.CommonData.exceptionOccured, "OK");
                actLoadIndicator.IsRunning = false;
                actLoadIndicator.IsVisible = false;
            }
        }

        //Volume checks*********************
        public async Task GetProductListApiCall()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                DisplayAlert("Alert", "Please check your internet connectivity", "Ok");
                return;
            }
            try
            {
                actLoadIndicator.IsRunning = true;
                actLoadIndicator.IsVisible = true;

                var content = JsonConvert.SerializeObject(new DAO_REQ_VolumeAvailable()
                {
                    bpNumber = Helpers.Settings.BP,
                    salt = Common.CommonData.salt,
                    password = Helpers.Settings.Password
                });
                // The response is kept in a field because CheckProductVolumeAvalibility later
                // hands it to Cart.
                response2 = await csr.GetProductsAPI(Common.CommonData.apigeeBaseUri + "Products", content);

                if (response2.status.Equals(Common.CommonData.codeurlNotFound) || response2.status.Equals(Common.CommonData.codeinternalServerError) || response2.status.Equals(Common.CommonData.codebadRequest) || response2.status.Equals(Common.CommonData.coderequestTimeout) || response2.status.Equals(Common.CommonData.codeserviceUnavailable) || response2.status.Equals(Common.CommonData.codeunauthorized) || response2.status.Equals(Common.CommonData.codeunknown))
                {
                    await DisplayAlert(Common.CommonData.failed, response2.message, "Ok");
                }
                else if (response2.status.Equals("200"))
                {
                    // Passes the dealer code and name that the search stored.
                    await CheckProductVolumeAvalibility(dealer_code, dealer_name);
                }
                else if (response2.status.Equals("01"))
                {
                    await DisplayAlert(Common.CommonData.failed, response2.message, "Ok");
                }
                else if (response2.status.Equals("02"))
                {
                    await DisplayAlert(Common.CommonData.failed, response2.message, "Ok");
                }
                else if (response2.status.Equals("03"))//Forcefully Update
                {
                    Device.OpenUri(new Uri(Device.OnPlatform<string>(Common.CommonData.iOSUpdateURL, Common.CommonData.androidUpdateURL, "")));

                }

                else if (response2.status.Equals("04"))
                {
                }

                else
                {
                    // An unlisted status here shows the generic unknown error, while the add call
                    // shows the server's message instead.
                    await DisplayAlert(Common.CommonData.failed, Common.CommonData.unknownError, "Ok");
                }
            }
            catch (Exception e)
            {
                await DisplayAlert("Error", Common.CommonData.exceptionOccured, "OK");
                actLoadIndicator.IsRunning = false;
                actLoadIndicator.IsVisible = false;
            }
        }
        /// <summary>
        /// Opens the cart only on a 200. Any other status that is not in the error list passes
        /// silently, with no alert.
        /// </summary>
        public async Task CheckProductVolumeAvalibility(string dealer_code, string dealername)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                DisplayAlert("Alert", "Please check your internet connectivity", "Ok");
                return;
            }
            try
            {
                actLoadIndicator.IsRunning = true;
                actLoadIndicator.IsVisible = true;

                var content = JsonConvert.SerializeObject(new DAO_REQ_Products()
                {
                    bpNumber = Helpers.Settings.BP,
                    password = Helpers.Settings.Password,
                    salt = Common.CommonData.salt
                });
                // The dealer_code parameter hides the field of the same name, so this URI uses the
                // passed value.
                var uri = Common.CommonData.apigeeBaseUri + "ProductVolumeByDealer?DealerBp=" + dealer_code;
                // A local is enough here because this response goes only to Cart.
                DAO_RES_ProductVolumeByDealer productVolume = await csr.GetProductVolumeByDealerAPI(uri, content);

                if (productVolume.status.Equals(Common.CommonData.codeurlNotFound) || productVolume.status.Equals(Common.CommonData.codeinternalServerError) || productVolume.status.Equals(Common.CommonData.codebadRequest) || productVolume.status.Equals(Common.CommonData.coderequestTimeout) || productVolume.status.Equals(Common.CommonData.codeserviceUnavailable) || productVolume.status.Equals(Common.CommonData.codeunauthorized) || productVolume.status.Equals(Common.CommonData.codeunknown))
                {
                    await DisplayAlert(Common.CommonData.failed, productVolume.message, "Ok");
                }
                else if (productVolume.status.Equals("200"))
                {
                    // Cart receives the dealer, the product list from the previous call and these
                    // volumes.
                    Navigation.PushAsync(new Cart(dealer_code, dealername, response2, productVolume));
                }

            }
            catch (Exception e)
            {
                await DisplayAlert("Error", Common.CommonData.exceptionOccured, "OK");
                actLoadIndicator.IsRunning = false;
                actLoadIndicator.IsVisible = false;
            }
        }

    }
}
