/*
 * Loads the signed-in contractor's loyalty point totals from a remote API and shows them on this
 * page. Both the page appearing and the refresh button call getData, which checks connectivity,
 * sends a JSON body built from stored settings and fills four labels when the reply has status
 * "200". The buttonClicked flag stops overlapping loads, and pageIsVisible decides whether an
 * exception alert is shown.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using DordeZo.DAO;
using ZXing.Net.Mobile.Forms;
using DordeZo.Common;
using DordeZo.Helpers;
using System.Net.Http;
using Plugin.Connectivity;

namespace DordeZo.Screens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Points : ContentPage
    {
        public Points()
        {
            InitializeComponent();
            csr = new CommonServices();
            this.Title = CommonData.screenPoints;
        }

        /// <summary>
        /// buttonClicked is set before the first await inside the guarded block and cleared in
        /// finally, so a second call during a load does nothing.
        /// </summary>
        private bool pageIsVisible, buttonClicked;
        private CommonServices csr;

        protected override void OnAppearing()
        {
            // Set before loading so that an exception during this load can still raise its alert.
            this.pageIsVisible = true;
            this.getData();

            try
            {
                // Analytics failures are swallowed so that tracking cannot stop the page from
                // loading.
                FASConnect.Track_App_Page(CommonData.screenPoints, "");
            }
            catch (Exception ex) { }
        }

        protected override void OnDisappearing()
        {
            this.pageIsVisible = false;
        }

        void OnRefreshClick(object sender, EventArgs e)
        {
            imgRedeem.IsVisible = false;
            this.getData();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and nothing it throws reaches them. The
        /// connectivity check comes before the busy guard, so the offline alert appears even while
        /// a load is running.
        /// </summary>
        public async void getData()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("Alert", "Please check your internet connectivity", "Ok");
                return;
            }

            if (!buttonClicked)
            {
                buttonClicked = true;
                try
                {
                    actLoadIndicator.IsRunning = true; actLoadIndicator.IsVisible = true;
                    this.IsBusy = true;

                    var parameters = JsonConvert.SerializeObject(new DAO_REQ_Points()
                    {
                        bpNumber = Settings.BP,
                        salt = CommonData.salt,
                        password = Settings.Password,
                    });

                    // The BP number is sent both in the query string and in the serialized body.
                    string apiCall = CommonData.apigeeBaseUri + "LoyalityPoints?IP_CONTRACTOR=" + Settings.BP;

                    var loyaltyPts = await this.csr.GetLoyaltyPoints(apiCall, parameters);

                    // For any of these failure codes, the server's message is shown and the labels
                    // keep their previous values.
                    if (loyaltyPts.status.Equals(CommonData.codeurlNotFound) || loyaltyPts.status.Equals(CommonData.codeinternalServerError) || loyaltyPts.status.Equals(CommonData.codebadRequest) || loyaltyPts.status.Equals(CommonData.coderequestTimeout)
                        || loyaltyPts.status.Equals(CommonData.codeserviceUnavailable) || loyaltyPts.status.Equals(CommonData.codeunauthorized) || loyaltyPts.status.Equals(CommonData.codeunknown))
                    {
                        await DisplayAlert(CommonData.failed, loyaltyPts.message, "Ok");
                    }
                    else if (loyaltyPts.status.Equals("200"))
                    {
                        // A "200" reply with no data leaves the labels unchanged and shows no
                        // alert.
                        if (loyaltyPts.data != null)
                        {
                            lblPtsEarnedTY.Text = loyaltyPts.data.pointsEarnedTY;
                            lblPtsRedeemedTY.Text = loyaltyPts.data.redeemedPointsTY;
                            lblPtsBalanceTY.Text = loyaltyPts.data.balancePointsTY;
                            lblPtsEarnedLY.Text = loyaltyPts.data.pointsEarnedLY;
                        }
                    }
                    else
                    {
                        await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                    }

                    actLoadIndicator.IsRunning = false; actLoadIndicator.IsVisible = false;
                    this.IsBusy = false;

                    try
                    {
                        FASConnect.Track_App_Event(CommonData.screenPoints, CommonData.eventSubmit, "");
                    }
                    catch (Exception ex) { }
                }
                catch (Exception ex)
                {
                    // This alert is not awaited and appears only while the page is on screen.
                    if (pageIsVisible)
                        DisplayAlert("Error", CommonData.exceptionOccured, "OK");

                    actLoadIndicator.IsRunning = false; actLoadIndicator.IsVisible = false;
                    this.IsBusy = false;
                    buttonClicked = false;

                    try
                    {
                        FASConnect.Track_App_Exception(ex, false, "");
                    }
                    catch (Exception ex2) { }
                }
                finally
                {
                    // The finally block runs after both success and exception, so the indicator
                    // and the guard are always reset for the next refresh.
                    actLoadIndicator.IsRunning = false; actLoadIndicator.IsVisible = false;
                    this.IsBusy = false;
                    buttonClicked = false;
                }
            }
        }
    }
}
