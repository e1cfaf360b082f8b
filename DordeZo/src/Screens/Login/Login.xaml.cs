/*
 * Checks a contractor's password against a remote service and, on success, saves the BP number and
 * the hashed password in Settings, then replaces the app's main page with a navigation page rooted
 * at HomePage. The bpNumber constructor sets up the services and runs the home redirect at once,
 * so a page built while Settings.BP already holds a value swaps itself out immediately. Both tap
 * handlers share the buttonClicked flag, IsBusy and the activity indicator, so a tap while a
 * request is in flight is ignored, and each handler resets all of them in finally. Replies are
 * sorted by their status string: the CommonData error codes show an alert, "200" continues, and a
 * few service-specific codes show a message or open an update link.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DordeZo.DAO;
using DordeZo.Common;
using DordeZo.Helpers;
using Plugin.Connectivity;

namespace DordeZo.Screens.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// Helper object built by the bpNumber constructor; it is never read in the handlers shown
        /// here.
        /// </summary>
        CommonDataInitialize cdi;
        /// <summary>
        /// Service client used by both handlers for the authenticate and forgot-password calls.
        /// </summary>
        CommonServices csr;
        /// <summary>
        /// Contractor BP number given to the constructor; it is sent with both requests and saved
        /// to Settings on a successful login.
        /// </summary>
        string bpNumber;
        /// <summary>
        /// Shared guard: set when either handler starts a request and cleared in its finally block.
        /// </summary>
        bool buttonClicked = false;
        DAO_RES_Authenticate response;
        DAO_RES_ForgotPassword responseForgotPassword;

        /// <summary>
        /// Only loads the XAML. The services and bpNumber are set only by the other constructor,
        /// and the handlers use them.
        /// </summary>
        public Login()
        {
            InitializeComponent();
        }

        public Login(string bpNumber)
        {
            InitializeComponent();
            cdi = new CommonDataInitialize();
            csr = new CommonServices();
            Title = CommonData.screenValidatePassword;
            this.bpNumber = bpNumber;
            lblBPNumberDesc.Text = bpNumber;
            // Not awaited, so the constructor returns before any redirect happens; when
            // Settings.BP is empty the call does nothing.
            NaviagteToHomeAsync();
        }

        public async Task NaviagteToHomeAsync()
        {
            if (!string.IsNullOrEmpty(DordeZo.Helpers.Settings.BP))
            {
                // Because of this await, the MainPage swap runs after the caller, such as the
                // constructor, has already returned.
                await Task.Delay(1);
                var navPage = new NavigationPage(new HomePage());
                navPage.BarBackgroundColor = Color.FromHex("#762873");
                // Replaces the whole page stack, so back navigation cannot return to this login
                // page.
                Xamarin.Forms.Application.Current.MainPage = navPage;
            }
        }

        /// <summary>
        /// This method is called when the user clicks on the submit image
        /// before navigating to the HomePage
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Arguments</param>
        public async void OnSubmitClicked(object sender, EventArgs e)
        {
            //Animation while image clicked
            await ((Image)sender).ScaleTo(0.9, 100, Easing.SpringIn);
            // The press animation runs before any check, so every tap takes about 200 ms before
            // validation starts.
            await ((Image)sender).ScaleTo(1, 100, Easing.SpringOut);
            //Validate entered data
            if (string.IsNullOrEmpty(entPass.Text) || string.IsNullOrWhiteSpace(entPass.Text))
            {
                // IsNullOrWhiteSpace already covers the null and empty cases, so text made only of
                // spaces is rejected too.
                await DisplayAlert("Error", "Enter Password.", "OK");
                return;
            }

            else if (!CrossConnectivity.Current.IsConnected)
            {
                // Connectivity is checked before the busy guard is set, so this early return
                // leaves no state to reset.
                await DisplayAlert("Alert", "Please check your internet connectivity", "Ok");
                return;
            }

            // A second tap while a request is running skips the whole block without any message.
            if (!buttonClicked)
            {
                buttonClicked = true;
                IsBusy = true;
                actLoadIndicator.IsRunning = true;
                actLoadIndicator.IsVisible = true;
                try
                {
                    //Setting the data to the request
                    //contactor bp and password
                    DAO_REQ_Authenticate validatepasswrd = new DAO_REQ_Authenticate();
                    validatepasswrd.bpNumber = bpNumber;
                    // For an entered password p, the value sent is ConvertMD5(salt +
                    // ConvertMD5(p).ToUpper()). The salt is also sent in the request on its own.
                    var tempPass = CommonMethods.ConvertMD5(entPass.Text).ToUpper();
                    tempPass = CommonData.salt + tempPass;
                    validatepasswrd.password = CommonMethods.ConvertMD5(tempPass);
                    validatepasswrd.version = CommonData.app_version;
                    validatepasswrd.source = "CONTRACTOR_APP";
                    validatepasswrd.salt = CommonData.salt;
                    //converting request(DAO_REQ_Authenticate) to json
                    string postData = JsonConvert.SerializeObject(validatepasswrd);
                    // If this call throws, the catch below shows a generic error and finally
                    // clears the busy state.
                    response = await csr.ValidatePassword(CommonData.apigeeBaseUri + "SignUp", postData);
                    // Every code in this list gives the same "Invalid password" alert, whatever
                    // the real cause was.
                    if (response.status.Equals(CommonData.codeurlNotFound) || response.status.Equals(CommonData.codeinternalServerError) || response.status.Equals(CommonData.codebadRequest) || response.status.Equals(CommonData.coderequestTimeout) || response.status.Equals(CommonData.codeserviceUnavailable) || response.status.Equals(CommonData.codeunauthorized) || response.status.Equals(CommonData.codeunknown))
                    {
                        // Request Fails
                        await DisplayAlert(CommonData.failed, "Invalid password", "Ok");
                    }
                    else
                    {
                        // Status strings are compared exactly. "01" and "02" show the server's
                        // message, "03" opens the platform's update link, "04" does nothing and
                        // leaves the user on this page, and any other value shows
                        // CommonData.unknownError.
                        if (response.status.Equals("200"))
                        {
                            // Request Success
                            Settings.BP = bpNumber;// Save the contractor bp number for further use
                            // Saves the double-hashed value that was sent, not the text the user
                            // typed.
                            Settings.Password = validatepasswrd.password;// Save the contractor password(encrypted) for further use
                            // Settings.BP was set just above, so this call always takes the
                            // redirect branch.
                            NaviagteToHomeAsync();
                        }
                        else if (response.status.Equals("01"))
                        {
                            // Request Success minor app version mismatch
                            // alert message case
                            await DisplayAlert(CommonData.failed, response.message, "Ok");
                        }
                        else if (response.status.Equals("02"))
                        {
                            // Request Success major app version mismatch
                            // alert messages

                            await DisplayAlert(CommonData.failed, response.message, "Ok");
                        }
                        else if (response.status.Equals("03"))
                        {
                            // Request Success iOS app version change.
                            Device.OpenUri(new Uri(Device.OnPlatform<string>(CommonData.iOSUpdateURL, CommonData.androidUpdateURL, "")));
                        }
                        else if (response.status.Equals("04"))
                        {
                        }
                        else
                        {
                            // other general error case
                            await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                        }
                    }
                }
                catch (Exception exp)
                {
                    //General App Exception
                    DisplayAlert("Error", CommonData.exceptionOccured, "Ok");
                    //Sending Track_App_Exception to FAS
                    try
                    {
                        // Errors from exception tracking are caught and dropped, so reporting can
                        // never escape the async void handler.
                        FASConnect.Track_App_Exception(exp, false, "");
                    }
                    catch (Exception)
                    {}
                }
                finally
                {
                    // Runs after success, an alert or an exception, so the indicator never stays
                    // on.
                    actLoadIndicator.IsRunning = false;
                    actLoadIndicator.IsVisible = false;
                    // Clearing the flag lets either handler accept the next tap.
                    buttonClicked = false;
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// This method is called when the user clicks on the forgot passord hyper link
        /// before navigating to the Validate_OTP page
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Arguments</param>
        public async void OnForgotClicked(object sender, EventArgs e)
        {
            //Animation while label clicked
            await ((Label)sender).ScaleTo(0.9, 100, Easing.SpringIn);
            // Same press animation as the submit image. This handler does not check connectivity
            // first.
            await ((Label)sender).ScaleTo(1, 100, Easing.SpringOut);

            // Uses the same flag as OnSubmitClicked, so a forgot-password tap during a login
            // request is ignored, and the other way round.
            if (!buttonClicked)
            {
                buttonClicked = true;
                IsBusy = true;
                actLoadIndicator.IsRunning = true;
                actLoadIndicator.IsVisible = true;
                try
                {
                    //Setting the data to the request
                    //contactor bp
                    var otpRequest = new DAO_REQ_ForgotPassword()
                    {
                        BP_Number = bpNumber,
                        version = CommonData.app_version,
                        source = "APP"
                    };
                    //converting request(DAO_REQ_ForgotPassword) to json
                    var postData = JsonConvert.SerializeObject(otpRequest);
                    // The BP number travels in both the query string and the JSON body.
                    var uri = CommonData.apigeeBaseUri + "ForgotPassword?IP_CONTRACTOR=" + bpNumber;
                    // An exception here, including a null response, ends up in the catch below.
                    responseForgotPassword = await csr.ForgotPassword(uri, postData);
                    // Unlike the login path, these codes show the server's own message and not a
                    // fixed text.
                    if (responseForgotPassword.status.Equals(CommonData.codeurlNotFound) || responseForgotPassword.status.Equals(CommonData.codeinternalServerError) || responseForgotPassword.status.Equals(CommonData.codebadRequest) || responseForgotPassword.status.Equals(CommonData.coderequestTimeout) || responseForgotPassword.status.Equals(CommonData.codeserviceUnavailable) || responseForgotPassword.status.Equals(CommonData.codeunauthorized) || responseForgotPassword.status.Equals(CommonData.codeunknown))
                    {
                        // Request Fails
                        await DisplayAlert(CommonData.failed, responseForgotPassword.message, "Ok");
                    }
                    else
                    {
                        // On "200" the OTP page is pushed onto the current stack, so back returns
                        // here. "41" and "42" show the server's message, "43" opens the update
                        // link, "44" does nothing, and other values show the unknown-error text.
                        if (responseForgotPassword.status.Equals("200"))
                        {
                            //Navigating to the Validate_OTP screen
                            await Navigation.PushAsync(new Validate_OTP(bpNumber));
                        }
                        else if (responseForgotPassword.status.Equals("41"))
                        {
                            // alert message case
                            await DisplayAlert(CommonData.failed, responseForgotPassword.message, "Ok");
                        }
                        else if (responseForgotPassword.status.Equals("42"))
                        {
                            // alert messages

                            await DisplayAlert(CommonData.failed, responseForgotPassword.message, "Ok");
                        }
                        else if (responseForgotPassword.status.Equals("43"))
                        {
                            // Request Success iOS app version change.
                            Device.OpenUri(new Uri(Device.OnPlatform<string>(CommonData.iOSUpdateURL, CommonData.androidUpdateURL, "")));

                        }
                        else if (responseForgotPassword.status.Equals("44"))
                        {
                        }
                        else
                        {
                            // other general error case
                            await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                        }
                    }
                }
                catch (Exception exp)
                {
                    //General App Exception
                    DisplayAlert("Error", CommonData.exceptionOccured, "Ok");
                    //Sending Track_App_Exception to FAS
                    try
                    {
                        // Failures while reporting are swallowed here, the same way as in the
                        // submit handler.
                        FASConnect.Track_App_Exception(exp, false, "");
                    }
                    catch (Exception)
                    {}
                }
                finally
                {
                    // Resets the shared busy state so that either handler can run again.
                    actLoadIndicator.IsRunning = false;
                    actLoadIndicator.IsVisible = false;
                    buttonClicked = false;
                    IsBusy = false;
                }
            }
        }
    }
}
