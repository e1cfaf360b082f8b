/*
 * Loads the signed-in user's profile whenever the page appears or its refresh handler fires, and
 * shows it on screen. Each load checks connectivity, posts a JSON body with the stored BP number,
 * salt and password to a GetProfile endpoint, and fills the labels from the reply. The
 * buttonClicked flag stops loads from overlapping, and pageIsVisible, set and cleared by the page
 * lifecycle overrides, decides whether an exception alert is shown. The loading indicator and
 * IsBusy are switched on before the request and reset in the finally block.
 */
using DordeZo.Common;
using DordeZo.DAO;
using DordeZo.Helpers;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Runtime.CompilerServices;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DordeZo.Screens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Profile : ContentPage
    {
        /// <summary>
        /// True between OnAppearing and OnDisappearing, and read only when a load throws.
        /// </summary>
        bool pageIsVisible = false;
        /// <summary>
        /// Guards getData against overlapping loads and is cleared in finally, so a failed load
        /// does not block later refreshes.
        /// </summary>
        bool buttonClicked = false;
        CommonServices csr;
        DAO_RES_Profile response;
        public Profile()
        {
            InitializeComponent();
            csr = new CommonServices();
            this.Title = CommonData.screenProfile;            
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            getData();
        }

        protected override void OnAppearing()
        {
            pageIsVisible = true;
            // getData is async void, so it returns at its first await and page tracking runs while
            // the load is still pending.
            getData();
            try
            {
                FASConnect.Track_App_Page(CommonData.screenProfile, "");
            }
            catch (Exception ex)
            {
            }
        }

        protected override void OnDisappearing()
        {
            pageIsVisible = false;
        }
        
        /// <summary>
        /// Callers cannot await this method, so exceptions raised inside the try are caught and
        /// reported here rather than passed back.
        /// </summary>
        public async void getData()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("Alert", "Please check your internet connectivity", "Ok");
            }
            else
            {
                // A call made while a load is already running is ignored, not queued.
                if (!buttonClicked)
                {
                    buttonClicked = true;
                    try
                    {
                        IsBusy = true;
                        actLoadIndicator.IsRunning = true;
                        actLoadIndicator.IsVisible = true;
                        string jsonString = JsonConvert.SerializeObject(new DAO_REQ_Profile()
                        {
                            bpNumber = Settings.BP,
                            salt = CommonData.salt,
                            password = Settings.Password
                        });
                        // The BP number is sent both in the query string and inside the JSON body.
                        string url = CommonData.apigeeBaseUri + "GetProfile?IP_CONTRACTOR=" + Settings.BP;
                        var profile = await csr.GetProfileDetails(url, jsonString);
                        // Any of these listed error statuses shows the service's own message. A
                        // status of "200" fills the labels, and any other status falls through to
                        // the generic unknown-error alert.
                        if (profile.status.Equals(CommonData.codeurlNotFound) || profile.status.Equals(CommonData.codeinternalServerError) || profile.status.Equals(CommonData.codebadRequest) || profile.status.Equals(CommonData.coderequestTimeout) || profile.status.Equals(CommonData.codeserviceUnavailable) || profile.status.Equals(CommonData.codeunauthorized) || profile.status.Equals(CommonData.codeunknown))
                        {
                            await DisplayAlert(CommonData.failed, profile.message, "Ok");
                        }
                        else if (profile.status.Equals("200"))
                        {
                            // A 200 reply with null data leaves the labels unchanged and shows no
                            // alert.
                            if (profile.data != null)
                            {
                                lblBPNo.Text = profile.data.bpNumber;
                                lblMobNo.Text = profile.data.mobileNumber;
                                lblLoyalty.Text = "Progoti club";
                                lblDealerCode.Text = profile.data.dealerCode;
                                lblDealerLink.Text = profile.data.dealerName;
                                lblTierStatus.Text = profile.data.tier;
                                lblRolesAssigned.Text = profile.data.roleDesc;
                                // Also stores the returned mobile number in Settings.
                                Settings.mobileNum = profile.data.mobileNumber;
                            }
                        }
                        else
                        {
                            await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                        }
                    }
                    catch (Exception ex)
                    {
                        // A load that fails after the user has left the page shows no alert and is
                        // only tracked.
                        if (pageIsVisible)
                            DisplayAlert("Error", CommonData.exceptionOccured, "OK");

                        actLoadIndicator.IsRunning = false;
                        actLoadIndicator.IsVisible = false;
                        buttonClicked = false;
                        IsBusy = false;
                        try
                        {
                            FASConnect.Track_App_Exception(ex, false, "");
                        }
                        catch (Exception ex2)
                        {
                        }
                    }
                    finally
                    {
                        // Runs on every exit from the try, including after an alert, so the guard
                        // flag and the indicator are reset for the next refresh.
                        actLoadIndicator.IsRunning = false;
                        actLoadIndicator.IsVisible = false;
                        buttonClicked = false;
                        IsBusy = false;
                    }

                }
            }
        }
    }
}
