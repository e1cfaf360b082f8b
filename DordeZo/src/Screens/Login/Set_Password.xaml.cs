/*
 * Sets a new password for the BP number and OTP this page was built with: it checks the two
 * entries, hashes the new password with CommonMethods.ConvertMD5 and posts it as JSON to the
 * ValidateOtp endpoint through CommonServices. On status "200" it saves the BP number and a salted
 * hash in Settings and replaces the app's main page with a home navigation stack. Other statuses
 * show the server's message, open a store update link or show a generic error. The buttonClicked
 * flag and the finally block stop overlapping submits and reset the loading indicator.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using DordeZo.Common;
using DordeZo.DAO;
using DordeZo.Helpers;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DordeZo.Screens.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Set_Password : ContentPage
    {
        /// <summary>
        /// Created only by the two-argument constructor; OnSubmitClicked calls csr, so the page
        /// must be built through that constructor.
        /// </summary>
        CommonServices csr;
        CommonDataInitialize cdi;
        /// <summary>
        /// Supplied by the caller and copied unchanged into the request.
        /// </summary>
        String bpNumber, otp;
        /// <summary>
        /// Set before the network call and cleared in finally, so taps made while a request is
        /// running are ignored.
        /// </summary>
        bool buttonClicked = false;

        /// <summary>
        /// Only loads the XAML; csr, cdi, bpNumber and otp stay unset.
        /// </summary>
        public Set_Password()
        {
            InitializeComponent();
        }

        public Set_Password(string bpNumber, string otp)
        {
            InitializeComponent();
            csr = new CommonServices();
            cdi = new CommonDataInitialize();
            Title = CommonData.screenSetPassword;
            this.bpNumber = bpNumber;
            this.otp = otp;
        }

        /// <summary>
        /// Does nothing unless Settings.BP is non-empty, so BP must be saved first; replacing
        /// Application.Current.MainPage drops the current navigation stack, so the user cannot go
        /// back to this page.
        /// </summary>
        public async void NaviagteToHomeAsync()
        {
            if (!String.IsNullOrEmpty(Settings.BP))
            {
                await Task.Delay(1);
                var mainPage = new NavigationPage(new HomePage());
                mainPage.BarBackgroundColor = Color.FromHex("#762873");
                Application.Current.MainPage = mainPage;
            }
        }


        private DAO_RES_Set_Password response;
        /// <summary>
        /// The tapped Image acts as the button; sender must be an Image or the cast throws before
        /// any check runs.
        /// </summary>
        public async void OnSubmitClicked(object sender, EventArgs e)
        {
            await ((Image)sender).ScaleTo(.9, 100, Easing.SpringIn);
            await ((Image)sender).ScaleTo(1, 100, Easing.SpringOut);

            // Whitespace-only input is rejected, but the match check below compares untrimmed
            // text, so "abc " and "abc" do not match.
            if (entNewPass.Text == null || entNewPass.Text.Trim().Length == 0)
            {
                await DisplayAlert(CommonData.error, "Password cannot be empty.", "Ok");
            }
            else if (entReNewPass.Text != entNewPass.Text)
            {
                await DisplayAlert(CommonData.error, "Passwords must match.", "Ok");
            }
            else if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("Alert", CommonData.internetConnectivity, "Ok");
            }
            else
            {
                if (!buttonClicked)
                {
                    try
                    {
                        buttonClicked = true;
                        IsBusy = true;
                        actLoadIndicator.IsRunning = true;
                        actLoadIndicator.IsVisible = true;

                        DAO_REQ_Set_Password setpassword = new DAO_REQ_Set_Password();
                        setpassword.BP_Number = bpNumber;
                        setpassword.imei = "";
                        setpassword.mobile_No = "";
                        setpassword.otp = otp;
                        // The password is sent as the ConvertMD5 result, not as typed.
                        setpassword.password = CommonMethods.ConvertMD5(entNewPass.Text);
                        setpassword.source = "CONTRACTOR_APP";
                        setpassword.version = CommonData.app_version;

                        string jsonString = JsonConvert.SerializeObject(setpassword);
                        response = await csr.Set_Password(CommonData.apigeeBaseUri + "ValidateOtp", jsonString);

                        // For any of these error codes the service's own message is shown.
                        if (response.status.Equals(CommonData.codeurlNotFound) || response.status.Equals(CommonData.codeinternalServerError) || response.status.Equals(CommonData.codebadRequest) || response.status.Equals(CommonData.coderequestTimeout) || response.status.Equals(CommonData.codeserviceUnavailable) || response.status.Equals(CommonData.codeunauthorized) || response.status.Equals(CommonData.codeunknown))
                        {
                            await DisplayAlert(CommonData.failed, response.message, "Ok");
                        }
                        else if (response.status.Equals("200"))
                        {
                            Settings.BP = bpNumber;
                            // The stored value is ConvertMD5(salt + ConvertMD5(password)), a
                            // second hash of the value sent to the server.
                            Settings.Password = CommonMethods.ConvertMD5(CommonData.salt + setpassword.password);
                            // Not awaited; the async void method returns at its first await, and
                            // the finally block below then runs.
                            NaviagteToHomeAsync();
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
                            // Device.OnPlatform picks the iOS URL on iOS, the Android URL on
                            // Android and an empty string on other platforms.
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
                        DisplayAlert("Error", CommonData.exceptionOccured, "Ok");
                        try
                        {
                            // Wrapped so that a failure while reporting cannot escape this async
                            // void handler.
                            FASConnect.Track_App_Exception(ex, false, "");
                        }
                        catch (Exception)
                        {

                        }
                    }
                    finally
                    {
                        // Runs after success, error statuses and exceptions alike, so the next tap
                        // can submit again.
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
