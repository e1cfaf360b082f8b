/*
 * Loads the signed-in contractor's preferred dealers from the server and shows each one as a card
 * with a delete action and a select action. setUI does the loading; it runs whenever the page
 * appears or refresh is tapped, and again after each delete so the list matches the server.
 * Selecting a dealer chains two requests: GetProductListApiCall fetches products into response2,
 * then CheckProductVolumeAvalibility fetches that dealer's volumes and opens the Cart page with
 * both results. The buttonClicked flag and the shared loading indicator are the state these
 * methods coordinate on. Every request sends the stored BP number and password with the shared
 * salt.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using DordeZo.Common;
using DordeZo.DAO;
using DordeZo.Helpers;
using DordeZo.Interface;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DordeZo.Screens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DealerSelection : ContentPage
    {
        /// <summary>
        /// Set true in OnAppearing and false in OnDisappearing.
        /// </summary>
        bool pageIsVisible;
        /// <summary>
        /// Guard for setUI: true from just before the dealer-list request until the finally block,
        /// so a second setUI call made while a load is awaiting the server returns at once.
        /// </summary>
        bool buttonClicked;

        /// <summary>
        /// Shared service object that performs every HTTP call on this page; created once in the
        /// constructor.
        /// </summary>
        CommonServices csr;
        /// <summary>
        /// Last dealer-list response; its data list drives the cards built in setUI.
        /// </summary>
        private DAO_RES_DealerSelection response;
        /// <summary>
        /// Last delete response, written by each card's delete handler.
        /// </summary>
        private DAO_RES_PreferredDealer response1;
        /// <summary>
        /// Products response stored by GetProductListApiCall and later handed to Cart by
        /// CheckProductVolumeAvalibility, so the products call must finish before the volume call
        /// uses it.
        /// </summary>
        private DAO_RES_VolumeAvailable response2;

        /// <summary>
        /// No data is loaded here; the first load happens in OnAppearing.
        /// </summary>
        public DealerSelection()
        {
            InitializeComponent();
            csr = new CommonServices();
            this.Title = CommonData.screenDealerSelection;
        }

        /// <summary>
        /// Rebuilds the dealer list; does nothing while a load is already in flight because of the
        /// buttonClicked guard.
        /// </summary>
        void OnRefreshClick(object sender, EventArgs e)
        {
            setUI();
        }

        /// <summary>
        /// Plays a press animation (shrink to 0.9 and back, 100 ms each) on the tapped image before
        /// navigating.
        /// </summary>
        async void OnSearchClicked(object sender, EventArgs e)
        {
            await ((Image)sender).ScaleTo(0.9, 100, Easing.SpringIn);
            await ((Image)sender).ScaleTo(1, 100, Easing.SpringOut);
            // Not awaited; when the user comes back from AddPreferredDealer, OnAppearing reloads
            // the list so a newly added dealer shows up.
            Navigation.PushAsync(new AddPreferredDealer());
        }
        /// <summary>
        /// Reloads the dealer list every time the page becomes visible, including on return from
        /// AddPreferredDealer or Cart.
        /// </summary>
        protected override void OnAppearing()
        {
            pageIsVisible = true;
            setUI();

            //FAS logging
            try
            {
                // Page-view tracking; any exception it throws is swallowed so tracking cannot stop
                // the page from loading.
                FASConnect.Track_App_Page(CommonData.screenDealerSelection, "");
            }
            catch (System.Exception ex1)
            {
            }

        }

        protected override void OnDisappearing()
        {
            pageIsVisible = false;
        }

     
        /// <summary>
        /// Builds the dealer cards from the server. Flow: show the indicator, clear old cards,
        /// check connectivity, post the request, then branch on response.status. The finally block
        /// hides the indicator and clears IsBusy and buttonClicked whatever the outcome, including
        /// the offline path.
        /// </summary>
        private async void setUI()
        {
            // A call made while a load is still awaiting the server returns here, before the try,
            // so the finally below never clears a guard or an indicator that another load set.
            if (buttonClicked)
                return;
            try
            {

                // Indicator is shown before the connectivity check, so it also flashes briefly
                // when offline.
                actLoadingIndicator.IsRunning = true;
                actLoadingIndicator.IsVisible = true;

                // Old cards are removed first, so an offline device or a failed request leaves the
                // list empty rather than showing stale dealers.
                stkContent.Children.Clear();
                // When offline no request is sent; the alert is awaited and then finally resets
                // the indicator and flags.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await DisplayAlert("Alert", "Please check your internet connectivity", "Ok");
                }
                else
                {
                    if (!buttonClicked)
                    {
                        // Set before the first await so a reentrant call hits the early return at
                        // the top of this method.
                        buttonClicked = true;
                        IsBusy = true;
                        // Credentials go in the JSON body, while the contractor BP number also
                        // goes in the query string below.
                        var payload = new DAO_REQ_DealerSelection
                        {
                            bpNumber = Helpers.Settings.BP,
                            salt = CommonData.salt,
                            password = Helpers.Settings.Password
                        };

                        var jsonString = JsonConvert.SerializeObject(payload);
                        var url = CommonData.apigeeBaseUri + "PreferredDealerList?IP_CONTRACTOR=" + Helpers.Settings.BP;
                        // A null response or status makes the Equals calls below throw, which
                        // lands in the catch block.
                        response = await csr.DealerSelection(url, jsonString);
                        
                        // These seven status codes come from CommonData and share one handling:
                        // show the server's message.
                        if (response.status.Equals(CommonData.codeurlNotFound) ||
                            response.status.Equals(CommonData.codeinternalServerError) ||
                            response.status.Equals(CommonData.codebadRequest) ||
                            response.status.Equals(CommonData.coderequestTimeout) ||
                            response.status.Equals(CommonData.codeserviceUnavailable) ||
                            response.status.Equals(CommonData.codeunauthorized) ||
                            response.status.Equals(CommonData.codeunknown))
                        {
                            await DisplayAlert(CommonData.failed, response.message, "Ok");
                        }
                        else if (response.status.Equals("200"))
                        {
                            // A 200 with an empty list is not an error here; it sends the user to
                            // add a dealer instead.
                            if (response.data.Count > 0)
                            {
                                // One card per dealer, built in code. The order in which children
                                // are added to relativeLayout fixes their indexes, and the tap
                                // handlers below read labels by index.
                                for (int i = 0; i < response.data.Count; i++)
                                {
                                    #region content

                                    var contentView = new ContentView
                                    {
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        VerticalOptions = LayoutOptions.CenterAndExpand
                                    };

                                    var relativeLayout = new RelativeLayout
                                    {
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        VerticalOptions = LayoutOptions.CenterAndExpand
                                    };

                                    var headderImg = new Image
                                    {
                                        Aspect = Aspect.Fill
                                    };

                                    // Alternates the card background: rows 0, 2, 4 get the first
                                    // image and rows 1, 3, 5 the second.
                                    if ((i % 2) == 0)
                                    {
                                        headderImg.Source = "detailsbox1.png";
                                    }
                                    else
                                    {
                                        headderImg.Source = "detailsbox2.png";
                                    }

                                    // Child index 0. The image is placed at the origin with no
                                    // size constraints, so its natural size becomes the reference
                                    // every other child is positioned against.
                                    relativeLayout.Children.Add(headderImg, Constraint.Constant(0), Constraint.Constant(0), null, null);

                                    // Child index 1; the select handler reads the dealer name from
                                    // this index.
                                    Label dealerName = new Label
                                    {
                                        Text = response.data[i].DEALER_NAME,
                                        TextColor = Color.White,
                                        FontSize = 14,
                                        FontAttributes = FontAttributes.Bold,
                                        HeightRequest = 20
                                    };

                                    // For an image 300 wide and 200 high, x = 300/30 = 10, y =
                                    // 200/20 = 10 and width = 300/1.08 ≈ 277.8, so the name spans
                                    // almost the full card.
                                    relativeLayout.Children.Add(dealerName, Constraint.RelativeToView(headderImg, (parent, sibling) => sibling.Width / 30), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Height / 20)), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Width / 1.08)));

                                    // Child index 2: a fixed caption for the code value beside it.
                                    Label dealerCode = new Label
                                    {
                                        Text = "ডিলার কোড",
                                        TextColor = Color.White,
                                        FontSize = 12,
                                        FontAttributes = FontAttributes.Bold,
                                        HeightRequest = 32
                                    };

                                    // Left half of the row: for a 300×200 image, x = 10, y =
                                    // 200/4.3 ≈ 46.5, width = 150/1.08 ≈ 138.9.
                                    relativeLayout.Children.Add(dealerCode, Constraint.RelativeToView(headderImg, (parent, sibling) => sibling.Width / 30), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Height / 4.3)), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Width / 2 / 1.08)));


                                    // Child index 3, holding the dealer code; both tap handlers
                                    // read the code from this index, so it must stay the fourth
                                    // child added.
                                    Label dealerCodeValue = new Label
                                    {
                                        Text = response.data[i].DEALER,
                                        TextColor = Color.White,
                                        FontSize = 12,
                                        FontAttributes = FontAttributes.Bold,
                                        HeightRequest = 32,
                                        XAlign = TextAlignment.End
                                    };

                                    // Right half of the row: for width 300, x = 150 and width =
                                    // 150/1.1 ≈ 136.4, text right-aligned so it ends near the
                                    // right edge.
                                    relativeLayout.Children.Add(dealerCodeValue, Constraint.RelativeToView(headderImg, (parent, sibling) => sibling.Width / 2), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Height / 4.3)), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Width / 2 / 1.1)));


                                    // Child index 4: a fixed caption for the role value.
                                    Label dealerType = new Label
                                    {
                                        Text = "ধরণ",
                                        TextColor = Color.White,
                                        FontSize = 12,
                                        FontAttributes = FontAttributes.Bold,
                                        HeightRequest = 16
                                    };

                                    // Row at half the image height, e.g. y = 100 for a 200-high
                                    // image.
                                    relativeLayout.Children.Add(dealerType, Constraint.RelativeToView(headderImg, (parent, sibling) => sibling.Width / 30), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Height / 2)), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Width / 2 / 1.08)));

                                    // Child index 5: the dealer's role, right-aligned in the right
                                    // half.
                                    Label dealerTypeValue = new Label
                                    {
                                        Text = response.data[i].ROLE,
                                        TextColor = Color.White,
                                        FontSize = 12,
                                        FontAttributes = FontAttributes.Bold,
                                        HeightRequest = 16,
                                        XAlign = TextAlignment.End
                                    };

                                    relativeLayout.Children.Add(dealerTypeValue, Constraint.RelativeToView(headderImg, (parent, sibling) => sibling.Width / 2), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Height / 2)), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Width / 2 / 1.1)));

                                    // Child index 6: the red delete action, a tappable label.
                                    Label deleteBtn = new Label
                                    {
                                        Text = "বাতিল",
                                        TextColor = Color.Red,
                                        FontSize = 16,
                                        FontAttributes = FontAttributes.Bold,
                                        HeightRequest = 20,
                                        XAlign = TextAlignment.Center
                                    };

                                    var deleteBtntapGestureRecognizer = new TapGestureRecognizer();
                                    // Delete flow: animate, read this card's dealer code, post a
                                    // DELETE to PreferredDealer, report the result, then reload
                                    // the whole list.
                                    deleteBtntapGestureRecognizer.Tapped += async (object sender, EventArgs e) =>
                                    {
                                        await ((Label)sender).ScaleTo(0.9, 100, Easing.SpringIn);
                                        await ((Label)sender).ScaleTo(1, 100, Easing.SpringOut);

                                        try
                                        {
                                            // The sender's parent is the card layout, so the code
                                            // is read from the card that was tapped, not from the
                                            // loop variable.
                                            var view = (RelativeLayout)((Label)sender).Parent;
                                            // Index 3 is dealerCodeValue; adding, removing or
                                            // reordering earlier children would make this read the
                                            // wrong label or throw on the cast.
                                            var label = (Label)view.Children[3];
                                            string dealerCode2 = label.Text;
                                            var payload1 = new DAO_REQ_AddPreferredDealer();
                                            // The request fields live under the nested d object;
                                            // Zaction selects the delete operation and Zdealerid
                                            // names the dealer.
                                            payload1.d = new DAO_REQ_AddPreferredDealer.Data();
                                            payload1.d.Zaction = "DELETE";
                                            payload1.d.Zzcno = Helpers.Settings.BP;
                                            payload1.d.Zdealerid = dealerCode2;
                                            payload1.d.Zresult = "";
                                            payload1.d.bpNumber = Helpers.Settings.BP;
                                            payload1.d.password = Helpers.Settings.Password;
                                            payload1.d.salt = CommonData.salt;
                                            var jsonString1 = JsonConvert.SerializeObject(payload1);
                                            // Stored in the response1 field; the status checks
                                            // below read it from there.
                                            response1 = await csr.postPreferredDealer(CommonData.apigeeBaseUri + "PreferredDealer", jsonString1);

                                            if (response1.status.Equals(CommonData.codeurlNotFound) ||
                                        response1.status.Equals(CommonData.codeinternalServerError) ||
                                        response1.status.Equals(CommonData.codebadRequest) ||
                                        response1.status.Equals(CommonData.coderequestTimeout) ||
                                        response1.status.Equals(CommonData.codeserviceUnavailable) ||
                                        response1.status.Equals(CommonData.codeunauthorized) ||
                                        response1.status.Equals(CommonData.codeunknown))
                                            {
                                                await DisplayAlert(CommonData.failed, response1.message, "Ok");
                                            }
                                            else if (response1.status.Equals("200"))
                                            {
                                                // Platform toast obtained through DependencyService;
                                                // IToastMessage has to be registered on each
                                                // platform.
                                                DependencyService.Get<IToastMessage>().displayToastMessage("Dealer deleted Successfully.", "Long");
                                            }
                                            else if (response1.status.Equals("01"))
                                            {
                                                await DisplayAlert(CommonData.failed, response1.message, "Ok");
                                            }
                                            else if (response1.status.Equals("02"))
                                            {
                                                await DisplayAlert(CommonData.failed, response1.message, "Ok");
                                            }
                                            else if (response1.status.Equals("03"))
                                            {
                                                // Status 03 opens the store update link for the
                                                // running platform instead of showing an alert.
                                                Device.OpenUri(new Uri(Device.OnPlatform(CommonData.iOSUpdateURL, CommonData.androidUpdateURL, "")));
                                            }
                                            else if (response1.status.Equals("04"))
                                            {
                                            }
                                            else
                                            {
                                                // Any status not handled above gets a generic
                                                // failure alert.
                                                await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                                            }
                                            // Runs after every handled status, including failures,
                                            // so the list always mirrors the server; the reload is
                                            // not awaited and clears all cards, including this
                                            // one.
                                            setUI();

                                        }
                                        catch (Exception ex)
                                        {
                                            // On an exception the alert is not awaited and the
                                            // list is not reloaded.
                                            DisplayAlert("Error", "Server down for maintenance, Kindly try again after some time.","OK");
                                        }
                                    };
                                    deleteBtn.GestureRecognizers.Add(deleteBtntapGestureRecognizer);                                 

                                    relativeLayout.Children.Add(deleteBtn, Constraint.RelativeToView(headderImg, (parent, sibling) => sibling.Width / 30), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Height / 1.4)), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Width / 2 / 1.08)));

                                    // Child index 7: the select action, placed in the right half
                                    // of the bottom row.
                                    Label selectbtn = new Label
                                    {
                                        Text = "নির্বাচন",
                                        TextColor = Color.White,
                                        FontSize = 16,
                                        FontAttributes = FontAttributes.Bold,
                                        HeightRequest = 20,
                                        XAlign = TextAlignment.Center
                                    };

                                    var selectBtntapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                                    selectBtntapGestureRecognizer.Tapped += async (object sender, EventArgs e) =>
                                    {
                                        await ((Label)sender).ScaleTo(0.9, 100, Easing.SpringIn);
                                        await ((Label)sender).ScaleTo(1, 100, Easing.SpringOut);

                                        try
                                        {
                                          
                                            // Same parent lookup as delete: index 3 gives the
                                            // dealer code and index 1 the dealer name.
                                            var view = (RelativeLayout)((Label)sender).Parent;
                                            var label = (Label)view.Children[3];
                                             var label1 = (Label)view.Children[1];
                                           string dealercode = label.Text;
                                            string dealername = label1.Text;    

                                            // A 2 ms pause after the press animation before the
                                            // request chain starts.
                                            await Task.Delay(2);

                                            // Not awaited; GetProductListApiCall catches its own
                                            // exceptions and manages the indicator, so this try
                                            // only guards the label lookups.
                                            GetProductListApiCall(dealercode, dealername);
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    };
                                    selectbtn.GestureRecognizers.Add(selectBtntapGestureRecognizer);

                                    // Bottom row at height/1.4, e.g. y ≈ 142.9 for a 200-high
                                    // image.
                                    relativeLayout.Children.Add(selectbtn, Constraint.RelativeToView(headderImg, (parent, sibling) => sibling.Width / 2), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Height / 1.4)), Constraint.RelativeToView(headderImg, (parent, sibling) => (sibling.Width / 2 / 1.1)));
                                    contentView.Content = relativeLayout;
                                    // Cards are appended in response order, one ContentView each.
                                    stkContent.Children.Add(contentView);
                                    #endregion
                                }
                            }
                            else
                            {
                                // The pop is started without awaiting and the push is awaited, so
                                // this page is replaced by the add-dealer page rather than stacked
                                // under it.
                                Navigation.PopAsync();
                                await Navigation.PushAsync(new AddPreferredDealer());
                            }
                        }
                        else if (response.status.Equals("01"))
                        {
                            // Status 01 with no dealers counts as an empty list and redirects like
                            // the 200 case; with data present it is shown as a failure.
                            if (response.data == null || response.data.Count == 0)
                            {
                                Navigation.PopAsync();
                                await Navigation.PushAsync(new AddPreferredDealer());
                            }
                            else
                            {
                                await DisplayAlert(CommonData.failed, response.message, "Ok");
                            }
                        }
                        else if (response.status.Equals("02"))
                        {
                            await DisplayAlert(CommonData.failed, response.message, "Ok");
                        }
                        else if (response.status.Equals("03"))
                        {
                            // Same update-link handling as in the delete handler.
                            Device.OpenUri(new Uri(Device.OnPlatform(CommonData.iOSUpdateURL, CommonData.androidUpdateURL, "")));
                        }
                        else if (response.status.Equals("04"))
                        {
                        }
                        else
                        {
                            await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors such as a null response, a cast failure or a network exception end up
                // here; the page keeps whatever cards were already added.
                Debug.WriteLine(ex.Message);
              

                actLoadingIndicator.IsRunning = false;
                actLoadingIndicator.IsVisible = false;

                IsBusy = false;
                buttonClicked = false;

                try
                {
                    // Exception reporting is wrapped so a failure in the tracker cannot escape
                    // this handler.
                    FASConnect.Track_App_Exception(ex, false, "");
                }
                catch (Exception ex1)
                {
                }
            }
            finally
            {
                // Runs on every exit after the guard, releasing buttonClicked so the next refresh,
                // appearance or delete can reload.
                actLoadingIndicator.IsRunning = false;
                actLoadingIndicator.IsVisible = false;
                IsBusy = false;
                buttonClicked = false;
            }
        }


        /// <summary>
        /// First step of selecting a dealer. It fetches products into response2 and, only on status
        /// 200, awaits the volume check for the chosen dealer. The request body does not include
        /// the dealer; dealer_code and dealername are only passed on.
        /// </summary>
        public async void GetProductListApiCall(string dealer_code, string dealername)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // The offline alert is not awaited and the method returns without touching the
                // indicator.
                DisplayAlert("Alert", "Please check your internet connectivity", "Ok");
            }
            else
            {
                try
                {
                    actLoadingIndicator.IsRunning = true;
                    actLoadingIndicator.IsVisible = true;
                    // Same credential body as the dealer list, with no dealer field.
                    var payload = new DAO_REQ_Products
                    {
                        bpNumber = Helpers.Settings.BP,
                        password = Helpers.Settings.Password,
                        salt = CommonData.salt
                    };

                    var jsonString = JsonConvert.SerializeObject(payload);

                    // Stored in the field rather than a local because
                    // CheckProductVolumeAvalibility passes it to Cart.
                    response2 = await csr.GetProductsAPI(CommonData.apigeeBaseUri + "Products", jsonString);


                    // Same seven error codes as in setUI: show the server's message and stop the
                    // chain.
                    if (response2.status.Equals(CommonData.codeurlNotFound) ||
                   response2.status.Equals(CommonData.codeinternalServerError) ||
                   response2.status.Equals(CommonData.codebadRequest) ||
                   response2.status.Equals(CommonData.coderequestTimeout) ||
                   response2.status.Equals(CommonData.codeserviceUnavailable) ||
                   response2.status.Equals(CommonData.codeunauthorized) ||
                   response2.status.Equals(CommonData.codeunknown))
                    {
                        await DisplayAlert(CommonData.failed, response2.message, "Ok");
                    }
                    else if (response2.status.Equals("200"))
                    {
                        // On success the indicator is left running while the volume request is
                        // awaited; the finally blocks below turn it off.
                        await Task.Delay(4);
                        // Any exception from the volume step is caught there, so this catch only
                        // sees failures from the products request.
                        await CheckProductVolumeAvalibility(dealer_code,dealername);
                    }
                    else if (response2.status.Equals("01"))
                    {
                        await DisplayAlert(CommonData.failed, response2.message, "Ok");
                    }
                    else if (response2.status.Equals("02"))
                    {
                        await DisplayAlert(CommonData.failed, response2.message, "Ok");
                    }
                    else if (response2.status.Equals("03"))
                    {
                        // Update-link handling, as in setUI.
                        Device.OpenUri(new Uri(Device.OnPlatform(CommonData.iOSUpdateURL, CommonData.androidUpdateURL, "")));

                    }
                    else if (response2.status.Equals("04"))
                    {

                    }

                    else
                    {
                        // Any other status stops the chain with a generic failure alert.
                        await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                    }

                }
                catch (Exception ex)
                {
                    // The alert is awaited before the indicator is hidden, so the spinner stays
                    // visible behind it.
                    await DisplayAlert("Error", CommonData.exceptionOccured, "OK");

                    actLoadingIndicator.IsRunning = false;
                    actLoadingIndicator.IsVisible = false;
                }
                finally
                {
                    actLoadingIndicator.IsRunning = false;
                    actLoadingIndicator.IsVisible = false;
                }

            }
        }


        /// <summary>
        /// Second step of selecting a dealer. It asks for product volumes by dealer and, on status
        /// 200, opens Cart with the dealer code, the dealer name, the products response held in
        /// response2 and the volume response. It must run after a successful products call, since
        /// Cart receives response2 as stored by then.
        /// </summary>
        public async Task CheckProductVolumeAvalibility(string dealer_code, string dealername)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // Offline check repeated here, so connectivity lost between the two requests is
                // caught before the second one; the alert is not awaited.
                DisplayAlert("Alert", "Please check your internet connectivity", "Ok");
            }
            else
            {
                try
                {
                    actLoadingIndicator.IsRunning = true;
                    actLoadingIndicator.IsVisible = true;
                    var payload = new DAO_REQ_Products
                    {
                        bpNumber = Helpers.Settings.BP,
                        password = Helpers.Settings.Password,
                        salt = CommonData.salt
                    };

                    // The body carries the credentials; the dealer is identified only through the
                    // DealerBp query parameter below.
                    var jsonString = JsonConvert.SerializeObject(payload);

                    // The dealer code read from the card is appended unencoded, e.g. a code of
                    // 12345 gives ...ProductVolumeByDealer?DealerBp=12345.
                    var productvolbydealerapiurl = CommonData.apigeeBaseUri + "ProductVolumeByDealer?DealerBp="+dealer_code;

                    DAO_RES_ProductVolumeByDealer productVolume = await csr.GetProductVolumeByDealerAPI(productvolbydealerapiurl, jsonString);


                    // Error codes show the server's message; statuses other than these and 200
                    // fall through with no alert, leaving only the indicator reset.
                    if (productVolume.status.Equals(CommonData.codeurlNotFound) ||
                     productVolume.status.Equals(CommonData.codeinternalServerError) ||
                     productVolume.status.Equals(CommonData.codebadRequest) ||
                     productVolume.status.Equals(CommonData.coderequestTimeout) ||
                     productVolume.status.Equals(CommonData.codeserviceUnavailable) ||
                     productVolume.status.Equals(CommonData.codeunauthorized) ||
                     productVolume.status.Equals(CommonData.codeunknown))
                    {
                        await DisplayAlert(CommonData.failed, productVolume.message, "Ok");
                    }
                    else if (productVolume.status.Equals("200"))
                    {
                        // Cart is pushed without awaiting; the finally block hides the indicator
                        // once the navigation has started.
                        Navigation.PushAsync(new Cart(dealer_code, dealername,response2,productVolume));
                    }

                }
                catch (Exception ex)
                {
                    // Covers null responses and network errors from the volume call; no navigation
                    // happens.
                    await DisplayAlert("Error", CommonData.exceptionOccured, "OK");

                    actLoadingIndicator.IsRunning = false;
                    actLoadingIndicator.IsVisible = false;
                }
                finally
                {
                    // Hides the indicator whether or not Cart was opened.
                    actLoadingIndicator.IsRunning = false;
                    actLoadingIndicator.IsVisible = false;
                }

            }
        }


    }
}
