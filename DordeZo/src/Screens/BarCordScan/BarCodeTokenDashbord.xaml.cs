/*
 * Loads a contractor's barcode token summary from a remote service and shows it on this page. The
 * constructor starts the request, which posts serialized profile data to a summary endpoint keyed
 * by the stored BP value. On status "200" the returned rows replace the page's collection, and the
 * first row fills four labels. Other status codes show alerts or open an update link. The scan
 * button passes the first row's MOBILE value to the scanner page, and the refresh button repeats
 * the same request.
 */
using System;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using DordeZo.Common;
using DordeZo.Helpers;
using DordeZo.DAO;
using Newtonsoft.Json;
using Plugin.Connectivity;

namespace DordeZo.Screens.BarCordScan
{
    public partial class BarCodeTokenDashbord : ContentPage
    {
        DAO_RES_TokenBarcodeSummary response;
        private CommonServices csr;
        /// <summary>
        /// Filled only by the "200" branch, and only element [0] is ever read, both by the labels
        /// and by the scan button.
        /// </summary>
        ObservableCollection<ResultDAO_RES_TokenBarcodeSummary> barCodesTokenSummary = new ObservableCollection<ResultDAO_RES_TokenBarcodeSummary>();
        public BarCodeTokenDashbord()
        {
            InitializeComponent();
            csr = new CommonServices();
            // The request method is async void, so the constructor returns before the response
            // arrives and the labels stay unset until then.
            GetTokenDashBoardAPICall();
        }
        private void LoadBarCodeSummary()
        {
            // A "200" response with zero rows ends up here and shows an alert instead of filling
            // the labels.
            if (barCodesTokenSummary.Count  > 0)
            {
                lbl_TM.Text = barCodesTokenSummary[0].BARCODE_CONTRACTOR_POINTS_TM;
                lbl_LM.Text = barCodesTokenSummary[0].BARCODE_CONTRACTOR_POINTS_LM;
                lbl_TY.Text = barCodesTokenSummary[0].NO_OF_TOKEN_SCANNED_TY;
                lbl_LY.Text = barCodesTokenSummary[0].NO_OF_TOKEN_SCANNED_LY;
            }
            else
            {
                DisplayAlert("Message", "No data!!", "OK");
            }
        }



        async void GetTokenDashBoardAPICall()
        {
            // When offline, the method alerts and returns before the indicator is shown, leaving
            // any earlier data in place.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("Alert", "Please check your internet connectivity", "Ok");
                return;
            }
            try
            {
                IsBusy = true;
                actLoadIndicator.IsRunning = true;
                actLoadIndicator.IsVisible = true;
                // The body carries BP, salt and password, while the URL repeats BP as a query
                // parameter.
                string str = JsonConvert.SerializeObject(new DAO_REQ_Profile { bpNumber = Settings.BP, salt = CommonData.salt, password = Settings.Password });
                string appurl = CommonData.apigeeBaseUri + "TTSummary?IP_CONTRACTOR="+ Settings.BP;
                response = await csr.TokenDashBoard(appurl, str);
                // For these listed error codes, the server's own message is shown to the user.
                if (response.status.Equals(CommonData.codeurlNotFound) || response.status.Equals(CommonData.codeinternalServerError) || response.status.Equals(CommonData.codebadRequest) || response.status.Equals(CommonData.coderequestTimeout) || response.status.Equals(CommonData.codeserviceUnavailable) || response.status.Equals(CommonData.codeunauthorized) || response.status.Equals(CommonData.codeunknown))
                {
                    await DisplayAlert(CommonData.failed, response.message, "Ok");
                }
                else if (response.status.Equals("200"))
                {
                    // Clearing first makes a refresh replace the rows rather than append to them.
                    barCodesTokenSummary.Clear();
                    foreach (var item in response.data)
                    {
                        barCodesTokenSummary.Add(item);
                    }
                    LoadBarCodeSummary();
                }
                else if (response.status.Equals("01"))
                {
                    await DisplayAlert(CommonData.failed, response.message, "Ok");
                }
                else if (response.status.Equals("02"))
                {
                    await DisplayAlert(CommonData.failed, response.message, "Ok");
                }
                else if (response.status.Equals("03"))
                {
                    // Status "03" opens the iOS or Android update URL, chosen by
                    // Device.OnPlatform, with an empty string for other platforms.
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
            catch (Exception ex)
            {
                // This alert is not awaited. The indicator is also reset again in finally.
                DisplayAlert("Error", CommonData.exceptionOccured, "OK");
                actLoadIndicator.IsRunning = false;
                actLoadIndicator.IsVisible = false;
                try
                {
                    // Failures while tracking the exception are swallowed, so reporting cannot
                    // throw out of this handler.
                    FASConnect.Track_App_Exception(ex, false, "");
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                actLoadIndicator.IsRunning = false;
                actLoadIndicator.IsVisible = false;
                IsBusy = false;
            }
        }
        async void ScanBtnAction(object sender, EventArgs e)
        {
            // This is true only after a successful load that returned at least one row.
            if (barCodesTokenSummary.Count>0)
            {
                await Navigation.PushAsync(new QRScannerPage(barCodesTokenSummary[0].MOBILE));
            }
            else
            {
                await DisplayAlert("Message", "Phone Number Empty", "OK");
            }
         }
        async void refreshBtnAction(object sender, EventArgs e)
        {
            // The call is not awaited, so this handler returns as soon as the request starts.
            GetTokenDashBoardAPICall();
        }
    }
}
