/*
 * Runs the change-password screen: the submit handler checks the three password fields, sends a
 * JSON change request through CommonServices, and reacts to the status code in the reply. Settings
 * supplies the contractor number and stored password, and the stored password is updated only when
 * the server answers "200". A busy flag and an activity indicator are set before the work and
 * cleared in one finally block, so every exit path resets the screen.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DordeZo.DAO;
using DordeZo.Common;
using Newtonsoft.Json;
using DordeZo.Helpers;
using System.Net.Http.Headers;
using System.Net.Http;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace DordeZo.Screens.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePassword : ContentPage
    {
        /// <summary>
        /// csr performs the network call, buttonClicked blocks a second submit while one is
        /// running, and response keeps the last parsed server reply.
        /// </summary>
        CommonServices csr;
        bool buttonClicked = false;
        private DAO_RES_ChangePassword response = new DAO_RES_ChangePassword();
        public ChangePassword()
        {
            InitializeComponent();
            csr = new CommonServices();
            Title = CommonData.screenChangePassword;
        }
        public async void OnSubmitClicked(object sender, System.EventArgs e)
        {
            // The press animation plays before the guard is checked, so a tap during a pending
            // request still animates but does nothing else.
            await ((Image)sender).ScaleTo(0.9, 100, Easing.SpringIn);
            await ((Image)sender).ScaleTo(1, 100, Easing.SpringOut);
            if (!buttonClicked)
            {
                buttonClicked = true;
                IsBusy = true;
                actLoadIndicator.IsRunning = true;
                actLoadIndicator.IsVisible = true;
                // Each validation failure returns early, and the finally block still hides the
                // indicator and clears buttonClicked.
                try
                {
                    if (string.IsNullOrEmpty(entOldPass.Text) || entOldPass.Text.Trim() == "")
                    {
                        await DisplayAlert("Error", "Existing password cannot be empty.", "Ok");
                        return;
                    }
                    if (string.IsNullOrEmpty(entNewPass.Text) || entNewPass.Text.Trim() == "")
                    {
                        await DisplayAlert("Error", "New password cannot be empty.", "Ok");
                        return;
                    }
                    if (string.IsNullOrEmpty(entReNewPass.Text) || entReNewPass.Text.Trim() == "")
                    {
                        await DisplayAlert("Error", "Re-enter new password cannot be empty.", "Ok");
                        return;
                    }
                    // Both values are trimmed before comparing, so "abc " matches "abc", but the
                    // value sent below is built from the untrimmed re-entered text.
                    if (entNewPass.Text.Trim() != entReNewPass.Text.Trim())
                    {
                        await DisplayAlert("Error", "Entered new passwords must match.", "Ok");
                        return;
                    }
                    // The existing password is taken from Settings rather than from entOldPass,
                    // which is only checked for being non-empty.
                    DAO_REQ_ChangePassword changePassword = new DAO_REQ_ChangePassword();
                    changePassword.bpNumber = Settings.BP;
                    changePassword.salt = CommonData.salt;
                    changePassword.password = Settings.Password;
                    changePassword.newPassword = CommonMethods.ConvertMD5(entReNewPass.Text);
                    changePassword.version = CommonData.app_version;
                    changePassword.source = "CONTRACTOR_APP";
                    string jsonData = JsonConvert.SerializeObject(changePassword);
                    // The contractor number from Settings goes both in the query string and in the
                    // request body as bpNumber.
                    string url = CommonData.apigeeBaseUri + "ChangePassword?IP_CONTRACTOR=" + Settings.BP;
                    response = JsonConvert.DeserializeObject<DAO_RES_ChangePassword>(await csr.ChangePassword(url, jsonData));
                    // For these error codes the server's own message is shown, and Settings is
                    // left unchanged.
                    if (response.status.Equals(CommonData.codeurlNotFound) ||
                      response.status.Equals(CommonData.codeinternalServerError) ||
                      response.status.Equals(CommonData.codebadRequest) ||
                      response.status.Equals(CommonData.coderequestTimeout) ||
                      response.status.Equals(CommonData.codeserviceUnavailable) ||
                      response.status.Equals(CommonData.codeunauthorized) ||
                      response.status.Equals(CommonData.codeunknown)
                     )
                    {
                        await DisplayAlert(CommonData.failed, response.message, "Ok");
                    }
                    else if (response.status.Equals("200"))
                    {
                        // The stored value becomes ConvertMD5 of the salt joined to the already
                        // converted new password, and the page is then popped.
                        Settings.Password = CommonMethods.ConvertMD5(CommonData.salt + changePassword.newPassword);
                        await DisplayAlert(CommonData.success, response.message, "Ok");
                        Navigation.PopAsync();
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
                        // Status "03" opens the platform's update URL chosen by Device.OnPlatform
                        // and shows no alert.
                        Device.OpenUri(new System.Uri(Device.OnPlatform(CommonData.iOSUpdateURL, CommonData.androidUpdateURL, "")));
                    }
                    else if (!response.status.Equals("04"))
                    {
                        await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                    }
                }
                catch (System.Exception ex)
                {
                    // Parsing failures and network exceptions land here, and any exception raised
                    // while tracking is swallowed so the handler cannot fail from the catch block.
                    DisplayAlert("Error", CommonData.exceptionOccured, "Ok");
                    try
                    {
                        FASConnect.Track_App_Exception(ex, false, "");
                    }
                    catch (System.Exception)
                    {
                    }
                }
                finally
                {
                    // Runs after success, early returns and exceptions alike, so the next tap can
                    // submit again.
                    actLoadIndicator.IsRunning = false;
                    actLoadIndicator.IsVisible = false;
                    buttonClicked = false;
                    IsBusy = false;
                }
            }
        }
    }
}
