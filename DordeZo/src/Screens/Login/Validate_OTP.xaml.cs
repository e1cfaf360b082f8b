/*
 * Checks a one-time code typed by the user against a remote endpoint and acts on the status code
 * that comes back. The submit handler first confirms that the entry has text and the device is
 * online. It then serializes a request with the BP number and awaits the call through the shared
 * services object. A status of "200" moves on to the password page, known failure codes show the
 * server's message, and "03" opens an update link. A flag and the busy spinner block overlapping
 * submissions until finally resets them.
 */
using System;
using DordeZo.Common;
using DordeZo.DAO;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DordeZo.Screens.Login
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Validate_OTP : ContentPage
    {
        /// <summary>
        /// Created only by the constructor that takes a BP number; the parameterless constructor
        /// leaves it null.
        /// </summary>
        private CommonServices csr;

        /// <summary>
        /// Set while a request is in flight, so further taps during the await are ignored.
        /// </summary>
        private Boolean buttonClicked = false;

        private String bpNumber;

        private DAO_RES_Validate_OTP response;

        public Validate_OTP()
		{
			InitializeComponent();
        }


        /// <summary>
        /// Keeps the BP number for the request and shows it on the page.
        /// </summary>
        public Validate_OTP(String bpNumber)
        {
            InitializeComponent();

            csr = new CommonServices();

            Title = CommonData.screenValidateOTP;

            this.bpNumber = bpNumber;

            lblBPNumberDesc.Text = bpNumber;
        }

        public async void OnSubmitClicked(object sender, EventArgs e)
        {
            // Shrinks and then restores the tapped image as press feedback; the cast throws if
            // sender is not an Image.
            await ((Image)sender).ScaleTo(0.9, 100, Easing.SpringIn);
            await ((Image)sender).ScaleTo(1, 100, Easing.SpringOut);

            // Whitespace-only input also counts as empty, because Trim leaves "".
            if (String.IsNullOrEmpty(entOTP.Text) || entOTP.Text.Trim() == "")
            {
                await DisplayAlert("Error", "Enter received OTP.", "OK");
            }
            else if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("Alert", CommonData.internetConnectivity, "Ok");
            }
            else
            {
                // Tested only after the input and connectivity checks pass, so the flag is set
                // only when a request is actually sent.
                if (buttonClicked == false)
                {
                    buttonClicked = true;

                    IsBusy = true;
                    actLoadIndicator.IsRunning = true;
                    actLoadIndicator.IsVisible = true;
                    // Only the BP number, OTP, source and version carry values; the other fields
                    // are sent as empty strings.
                    var requestData = JsonConvert.SerializeObject(new DAO_REQ_Validate_OTP
                    {
                        BP_Number = bpNumber,
                        password = "",
                        imei = "",
                        otp = entOTP.Text,
                        source = "CONTRACTOR_APP",
                        mobile_No = "",
                        version = CommonData.app_version
                    });

                    try
                    {
                        response = await csr.ValidateOTP(CommonData.apigeeBaseUri + "ValidateOtpNoUpdate", requestData);

                        // Any of the shared error codes shows the server's message instead of
                        // navigating.
                        if (response.status.Equals(CommonData.codeurlNotFound) || response.status.Equals(CommonData.codeinternalServerError) ||
                    response.status.Equals(CommonData.codebadRequest) || response.status.Equals(CommonData.coderequestTimeout) ||
                    response.status.Equals(CommonData.codeserviceUnavailable) || response.status.Equals(CommonData.codeunauthorized) ||
                    response.status.Equals(CommonData.codeunknown))
                        {
                            await DisplayAlert(CommonData.failed, response.message, "Ok");
                        }
                        else if (response.status.Equals("200"))
                        {
                            // Passes the same BP number and OTP on to the password page.
                            await Navigation.PushAsync(new Set_Password(bpNumber, entOTP.Text));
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
                            // OnPlatform chooses the iOS or Android update address for the running
                            // platform.
                            Device.OpenUri(new Uri(Device.OnPlatform<String>(CommonData.iOSUpdateURL, CommonData.androidUpdateURL, "")));
                        }
                        else if (response.status.Equals("04"))
                        {
                        }
                        else
                        {
                            await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                        }
                    }
                    catch (Exception ex1)
                    {
                        DisplayAlert("Error", CommonData.exceptionOccured, "Ok");

                        try
                        {
                            // Wrapped in its own try so that a failure while reporting cannot
                            // escape the handler.
                            FASConnect.Track_App_Exception(ex1, false, "");
                        }
                        catch (Exception) { }
                    }
                    finally
                    {
                        // Runs after success, failure or exception, hiding the spinner and
                        // allowing another submission.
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
