/*
 * Shows the user's barcode scan history for a chosen date range, split into successful and
 * unsuccessful scans. Two tap handlers switch the isSuccessful flag and which list is visible. The
 * button handler reads both date pickers and passes that flag to the loader. The loader posts the
 * stored profile data to one of two endpoints, turns each returned row's DATE and TIME into
 * display text, and fills one collection that the active list binds to. Failures end in an alert
 * instead of an exception leaving the page.
 */
using System;
using System.Collections.ObjectModel;
using DordeZo.Common;
using DordeZo.DAO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using ZXing;
using Newtonsoft.Json;
using DordeZo.Helpers;
using System.Globalization;

namespace DordeZo.Screens.BarCordScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TranscationHistoryPage : ContentPage
    {
        private string startDate;
        private string endDate;
        private string url;
        private CommonServices csr;
        /// <summary>
        /// Both lists share this one collection. Each load and each toggle clears it before reuse,
        /// so only one result set exists at a time.
        /// </summary>
        ObservableCollection<SuccessfullTransactionHistoryList> transcationHistoryList = new ObservableCollection<SuccessfullTransactionHistoryList>();
        /// <summary>
        /// Chooses which endpoint the next load calls. Its starting value of true matches the
        /// constructor, which highlights the successful label.
        /// </summary>
        private bool isSuccessful = true;

        public TranscationHistoryPage()
        {
            InitializeComponent();

            csr = new CommonServices();

            // The default range covers the last 30 days up to today. The end picker cannot be set
            // past the current moment.
            dtpStartDate.Date = DateTime.Now.AddDays(-30).Date;
            dtpEndDate.MaximumDate = DateTime.Now;
            lbl_successful.TextColor = Color.FromHex("#762873");
            lbl_unsuccessful.TextColor = Color.Black;
            list_SucessTranscationHistory.IsVisible = true;
            list_UnsucessTranscationHistory.IsVisible = true;
            list_SucessTranscationHistory.ItemsSource = null;
            list_UnsucessTranscationHistory.ItemsSource = null;
        }

        /// <summary>
        /// Returns false and shows an alert when the device reports no connection. The alert is not
        /// awaited, so the caller goes on at once.
        /// </summary>
        private bool isValid()
        {
            if (CrossConnectivity.Current.IsConnected == false)
            {
                DisplayAlert("Alert", "There is No Internet connection", "OK");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Acts only while the successful view is active, so tapping the option that is already
        /// selected changes nothing. Rows from the previous load are cleared, so the user must
        /// search again to see unsuccessful scans.
        /// </summary>
        void OnTapGestureRecognizerTapped_Unsuccessful(object sender, EventArgs args)
        {
            if (isSuccessful == true)
            {
                lbl_successful.TextColor = Color.Black;
                lbl_unsuccessful.TextColor = Color.FromHex("#762873");
                this.Successful.Source = ImageSource.FromFile("radiobuttonUnselected.png");
                this.Unsuccessful.Source = ImageSource.FromFile("radiobuttonSelected.png");
                transcationHistoryList.Clear();
                list_UnsucessTranscationHistory.ItemsSource = null;
                list_UnsucessTranscationHistory.IsVisible = true;
                list_SucessTranscationHistory.IsVisible = false;
                isSuccessful = false;
            }
        }
        /// <summary>
        /// Mirrors the unsuccessful handler: it restores the successful highlight, clears the
        /// loaded rows and sets the flag back to true.
        /// </summary>
        void OnTapGestureRecognizerTapped_Successful(object sender, EventArgs args)
        {
            if (isSuccessful == false)
            {
                lbl_successful.TextColor = Color.FromHex("#762873");
                lbl_unsuccessful.TextColor = Color.Black;
                this.Unsuccessful.Source = ImageSource.FromFile("radiobuttonUnselected.png");
                this.Successful.Source = ImageSource.FromFile("radiobuttonSelected.png");
                transcationHistoryList.Clear();
                list_SucessTranscationHistory.ItemsSource = null;
                list_SucessTranscationHistory.IsVisible = true;
                list_UnsucessTranscationHistory.IsVisible = false;
                isSuccessful = true;
            }
        }

        /// <summary>
        /// A null argument also throws. Both callers catch this and leave TIME empty.
        /// </summary>
        public static DateTime TimeOfDayToDateTime(string timeOfDay)
        {
            // Parses a six-digit "HHmmss" string: for example, "143005" becomes today's date at
            // 14:30:05. Any other shape throws FormatException.
            return DateTime.ParseExact(timeOfDay, "HHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Because this is async void, callers cannot await it. Its outer catch turns any exception
        /// into a single error alert, including a null response or a null data list.
        /// </summary>
        private async void GetTranscationHistoryAPICAll(Boolean isSuccessfull, string startDate, string endDate)
        {
            try
            {
                String jsonString, scanHistoryUrl;
                DAO_RES_SuccessfullTransactionHistory jsonResult;

                if (isSuccessfull == true)
                {
                    DAO_REQ_Profile data = new DAO_REQ_Profile
                    {
                        bpNumber = Settings.BP,
                        password = Settings.Password,
                        salt = CommonData.salt,
                    };

                    jsonString = JsonConvert.SerializeObject(data);
                    // The start and end strings are appended to the query string as given. The
                    // request body carries the profile data serialized as JSON.
                    scanHistoryUrl = CommonData.apigeeBaseUri + "SuccessfulBarcodeScans?IP_CONTRACTOR=" + Settings.BP + "&start=" + startDate + "&end=" + endDate;
                    jsonResult = await csr.scanHistorySuccessfull(scanHistoryUrl, jsonString);
                    // The listed failure codes and any other status besides "200" both show the
                    // server's message. Only "200" reaches the code that builds the list.
                    if (jsonResult.status.Equals(CommonData.codeurlNotFound) || jsonResult.status.Equals(CommonData.codeinternalServerError) || jsonResult.status.Equals(CommonData.codebadRequest) || jsonResult.status.Equals(CommonData.coderequestTimeout) || jsonResult.status.Equals(CommonData.codeserviceUnavailable) || jsonResult.status.Equals(CommonData.codeunauthorized) || jsonResult.status.Equals(CommonData.codeunknown))
                    {
                        await DisplayAlert(CommonData.failed, jsonResult.message, "Ok");
                    }
                    else if (jsonResult.status.Equals("200"))
                    {
                        transcationHistoryList.Clear();
                        list_SucessTranscationHistory.ItemsSource = null;

                        foreach (SuccessfullTransactionHistoryList result in jsonResult.data)
                        {
                            try
                            {
                                // DATE arrives as "/Date(ms)/". Stripping the wrapper leaves
                                // milliseconds since 1970, which are rounded to whole seconds. For
                                // example, "/Date(86400000)/" gives 86400 seconds and shows as
                                // 02-01-1970. No time zone shift is applied.
                                double ms = Convert.ToDouble(result.DATE.Replace("/Date(", "").Replace(")/", ""));
                                System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                                dt = dt.AddSeconds(Math.Round(ms / 1000));
                                result.DATE = dt.ToString("dd-MM-yyyy");
                            }
                            catch (Exception)
                            {
                                // Some values fail the conversion, such as a missing DATE or one
                                // with an offset suffix like "/Date(123+0100)/". These are shown
                                // blank, and the loop keeps going.
                                result.DATE = "";
                            }
                            try
                            {
                                // The conversion attaches the device's local offset, but only the clock
                                // part is shown. The "hh:mm tt" format is 12-hour, so "143005"
                                // shows as 02:30 PM, with the AM/PM text taken from the current
                                // culture.
                                DateTimeOffset time = TimeOfDayToDateTime(result.TIME);
                                result.TIME = time.ToString("hh:mm tt");
                            }
                            catch
                            {
                                result.TIME = "";
                            }

                            // Each row is rewritten in place, so the response objects themselves
                            // now hold the display strings.
                            transcationHistoryList.Add(result);
                        }
                        list_SucessTranscationHistory.ItemsSource = transcationHistoryList;
                        list_SucessTranscationHistory.IsVisible = true;
                        list_UnsucessTranscationHistory.IsVisible = false;

                        // This notice appears after binding, so the list is already empty on
                        // screen when the user sees it.
                        if (jsonResult.data.Count == 0)
                        {
                            await DisplayAlert("Message", "No Successful data!!", "OK");
                        }
                    }
                    else
                    {
                        await DisplayAlert(CommonData.failed, jsonResult.message, "Ok");
                    }
                }
                else
                {
                    DAO_REQ_Profile data = new DAO_REQ_Profile
                    {
                        bpNumber = Settings.BP,
                        password = Settings.Password,
                        salt = CommonData.salt,
                    };

                    jsonString = JsonConvert.SerializeObject(data);
                    // This branch uses the same service call and response type as the successful
                    // branch. Only the endpoint path differs.
                    scanHistoryUrl = CommonData.apigeeBaseUri + "UnSuccessfulBarcodeScans?IP_CONTRACTOR=" + Settings.BP + "&start=" + startDate + "&end=" + endDate;
                    jsonResult = await csr.scanHistorySuccessfull(scanHistoryUrl, jsonString);
                    if (jsonResult.status.Equals(CommonData.codeurlNotFound) || jsonResult.status.Equals(CommonData.codeinternalServerError) || jsonResult.status.Equals(CommonData.codebadRequest) || jsonResult.status.Equals(CommonData.coderequestTimeout) || jsonResult.status.Equals(CommonData.codeserviceUnavailable) || jsonResult.status.Equals(CommonData.codeunauthorized) || jsonResult.status.Equals(CommonData.codeunknown))
                    {
                        await DisplayAlert(CommonData.failed, jsonResult.message, "Ok");
                    }
                    else if(jsonResult.status.Equals("200"))
                    {
                        transcationHistoryList.Clear();
                        list_SucessTranscationHistory.ItemsSource = null;

                        foreach (SuccessfullTransactionHistoryList result in jsonResult.data)
                        {
                            try
                            {
                                double ms = Convert.ToDouble(result.DATE.Replace("/Date(", "").Replace(")/", ""));
                                System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                                dt = dt.AddSeconds(Math.Round(ms / 1000));
                                result.DATE = dt.ToString("dd-MM-yyyy");
                            }
                            catch (Exception)
                            {
                                result.DATE = "";
                            }
                            try
                            {
                                DateTimeOffset time = TimeOfDayToDateTime(result.TIME);
                                result.TIME = time.ToString("hh:mm tt");
                            }
                            catch
                            {
                                result.TIME = "";
                            }

                            transcationHistoryList.Add(result);
                        }
                        // Binds the shared collection to the unsuccessful list and hides the
                        // successful one.
                        list_UnsucessTranscationHistory.ItemsSource = transcationHistoryList;
                        list_SucessTranscationHistory.IsVisible = false;
                        list_UnsucessTranscationHistory.IsVisible = true;

                        if (jsonResult.data.Count == 0)
                        {
                            await DisplayAlert("Message", "No Unsuccessful data!!", "OK");
                        }
                    }
                    else
                    {
                        await DisplayAlert(CommonData.failed, jsonResult.message, "Ok");
                    }

                }
            }
            catch (Exception exc)
            {
                // The exception detail is not shown. The user sees only a generic message.
                await DisplayAlert("Error", "Could not load transcation list", "Ok");
            }
        }

        /// <summary>
        /// Does nothing if the first check finds no connection. isValid repeats the check and shows
        /// its own alert. So the else branch runs only when the connection drops between the two
        /// checks, and then two alerts appear.
        /// </summary>
        private async void TranscationHistoryBtnAction(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected == true)
            {
                if (isValid())
                {
                    // The {0:MM/dd/yyyy} pattern has no effect on a string argument. The value
                    // sent is the sortable "s" form, yyyy-MM-ddTHH:mm:ss, with a time of 00:00:00,
                    // because Date drops the clock part.
                    startDate = String.Format("{0:MM/dd/yyyy}", this.dtpStartDate.Date.ToString("s"));
                    endDate = String.Format("{0:MM/dd/yyyy}", this.dtpEndDate.Date.ToString("s"));
                    // This call is not awaited, so the handler returns while the request is still
                    // running. Repeated taps can start overlapping loads that write into the same
                    // collection.
                    GetTranscationHistoryAPICAll(isSuccessful, startDate, endDate);
                }
                else
                {
                    await DisplayAlert("Alert", "There is No Internet connection", "OK");
                }
            }
        }

    }
}
