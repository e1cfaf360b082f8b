/*
 * Takes a contractor ID, sends it to a remote check service, and moves to the next screen based on
 * the code that comes back. On construction the page checks connectivity and, if an ID is already
 * saved in settings, pushes the Login page straight away. Tapping the submit image plays a press
 * animation, checks the input and the connection, then builds a request body and query URL from
 * the upper-cased ID. The searchClicked flag, the disabled image and the busy indicators allow one
 * request at a time, and the finally block resets them.
 */
using DordeZo.Common;
using DordeZo.DAO;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DordeZo.Screens.Login
{
    public partial class BP_Check : ContentPage
    {
        private CommonDataInitialize cdi;
        private CommonServices csr;
        /// <summary>
        /// Set when a request starts and cleared in finally, so taps made while a request is
        /// pending are ignored.
        /// </summary>
        private bool searchClicked = false;
        public BP_Check()
        {
            InitializeComponent();
            Title = CommonData.appname;
            cdi = new CommonDataInitialize();
            csr = new CommonServices();
            Title = CommonData.screenCheckBP;
            CommonMethods.IsConnected(this);
            // Called without awaiting because it is async void, so the constructor returns before
            // any navigation finishes.
            NaviagteToHome();
        }

        public async void NaviagteToHome()
        {
            // A saved ID skips manual entry; with no saved ID the user stays on this page.
            if (!string.IsNullOrEmpty(Helpers.Settings.BP))
            {
                await Navigation.PushAsync(new Login(Helpers.Settings.BP));
            }
        }

        public async void OnSubmitClicked(Object sender, EventArgs e)
        {
            // Shrinks the image to 90% and back over 100 ms each as tap feedback; sender must be
            // an Image or the cast throws.
            await ((Image)sender).ScaleTo(0.9, 100, Easing.SpringIn);
            await ((Image)sender).ScaleTo(1, 100, Easing.SpringOut);
            // Input that is only whitespace, such as "  ", also fails here after Trim.
            if (string.IsNullOrEmpty(entBPNumber.Text) || entBPNumber.Text.Trim() == "")
            {
                await DisplayAlert(CommonData.error, "Enter ID.", "OK");
            }
            else if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("Alert", CommonData.internetConnectivity, "Ok");
            }
            else
            {
                if (searchClicked == false)
                {
                    searchClicked = true;
                    imgSubmit.IsEnabled = false;
                    IsBusy = true;
                    actLogin.IsRunning = true;
                    actLogin.IsVisible = true;
                    DAO_REQ_BP_Check_Request dao_req = new DAO_REQ_BP_Check_Request();
                    // Upper-cased, so "ab12" is sent as "AB12"; the next pages get the same
                    // upper-cased text.
                    dao_req.IP_CONTRACTOR = entBPNumber.Text.ToUpper();
                    string jsonRequest = JsonConvert.SerializeObject(dao_req);
                    try
                    {
                        // The ID is sent both in this query string and in the serialized JSON
                        // body.
                        string url = CommonData.apigeeBaseUri + "BPCheck?" + "IP_CONTRACTOR=" + dao_req.IP_CONTRACTOR;
                        DAO_RES_BP_Check response = await csr.ProcessBPCheck(url, jsonRequest);
                        // Any of these status codes shows the response message and returns before
                        // response.data is read.
                        if (response.status.Equals(CommonData.codeurlNotFound) || response.status.Equals(CommonData.codeinternalServerError) || response.status.Equals(CommonData.codebadRequest) || response.status.Equals(CommonData.coderequestTimeout) || response.status.Equals(CommonData.codeserviceUnavailable) || response.status.Equals(CommonData.codeunauthorized) || response.status.Equals(CommonData.codeunknown))
                        {
                            await DisplayAlert(CommonData.failed, response.message, "Ok");
                            return;
                        }
                        else if (response.data.code.Equals("1"))
                        {
                            await DisplayAlert(CommonData.success, response.data.message, "Ok");
                        }
                        else if (response.data.code.Equals("2"))
                        {
                            await Navigation.PushAsync(new Login(entBPNumber.Text.ToUpper()));
                        }
                        else if (response.data.code.Equals("3"))
                        {
                            await Navigation.PushAsync(new Validate_OTP(entBPNumber.Text.ToUpper()));
                        }
                        else if (response.data.code.Equals("4"))
                        {
                            await DisplayAlert(CommonData.success, response.data.message, "Ok");
                        }
                        else if (response.data.code.Equals("01"))
                        {
                            await DisplayAlert(CommonData.failed, "Not a Progroti club contractor", "Ok");
                        }
                        else
                        {
                            await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        // This alert is not awaited, so the exception report below runs while the
                        // alert is still open.
                        DisplayAlert(CommonData.error, CommonData.exceptionOccured, "Ok");
                        try
                        {
                            // Any failure while reporting is swallowed. Both paths return, and
                            // finally still runs.
                            FASConnect.Track_App_Exception(ex, true, "");
                            return;
                        }
                        catch (Exception)
                        {
                            return;
                        }
                    }
                    finally
                    {
                        // Runs after every path, including the early returns, so the image, the
                        // indicators and the flag are restored for the next tap.
                        actLogin.IsRunning = false;
                        actLogin.IsVisible = false;
                        imgSubmit.IsEnabled = true;
                        searchClicked = false;
                        IsBusy = false;
                    }
                }
            }
        }

    }
}
