/*
 * Redeems a scratch or bar code by posting it to the ScanBarcode endpoint, taking the code either
 * from text typed into entryToken or from a result decoded by the zxingOne camera view. Both paths
 * build the same request from the code, the phone number given to the constructor, the stored BP
 * and password and the common salt, send it through CommonServices, then branch on the returned
 * status string. On status "200" with data, known English server messages are swapped for fixed
 * Bengali texts before the user chooses to enter another token or leave the page. The _isScanning
 * flag and zxingOne.IsAnalyzing together keep one camera request in flight at a time.
 */
using DordeZo.Common;
using DordeZo.DAO;
using DordeZo.Helpers;
using DordeZo.Interface;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace DordeZo.Screens.BarCordScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRScannerPage : ContentPage
    {
        /// <summary>
        /// Gate for the camera callback: true means the next decoded result is accepted. It is
        /// cleared as soon as a result is taken and set back to true together with
        /// zxingOne.IsAnalyzing, so the two must be changed as a pair.
        /// </summary>
        bool _isScanning = true;

        /// <summary>
        /// Sent as ImCntmobile in every request; it stays empty when the page is built with the
        /// parameterless constructor.
        /// </summary>
        string mobileNumer = "";

        private string startDate;

        private string endDate;

        /// <summary>
        /// Performs the ScanBarcode call. It is created only in the phone-number constructor, so
        /// both request paths depend on the page being built that way.
        /// </summary>
        CommonServices csr;

        private ObservableCollection<DAO_REQ_QRScanner> objQRScanner = new ObservableCollection<DAO_REQ_QRScanner>();
        /// <summary>
        /// Loads the XAML only; no phone number is stored and no service object is created.
        /// </summary>
        public QRScannerPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the phone number for ImCntmobile and creates the service that both request paths
        /// call through scanBarCodeAPI.
        /// </summary>
        public QRScannerPage(string phoneNumber)
        {
            this.InitializeComponent();
            this.mobileNumer = phoneNumber;
            csr = new CommonServices();
        }

        /// <summary>
        /// Handles the manual submit button by sending the text in entryToken through the same
        /// request and message mapping as the camera callback. Unlike that callback, it checks
        /// connectivity first, and on an error status it shows the alert without changing the
        /// scanner's analyzing state.
        /// </summary>
        public async void SubmitQRCodeClicked(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // A null or empty token stops here, before any request is made or the loading
                // indicator is shown.
                if (string.IsNullOrEmpty(this.entryToken.Text))
                {
                    await DisplayAlert("Alert", "Check Enter Text", "OK");
                    return;
                }
                else
                {
                    try
                    {
                        // The finally block hides the indicator only after every awaited alert or
                        // navigation in the try block has finished, so it stays visible while the
                        // result dialog is open.
                        this.actLoadIndicator.IsRunning = true;
                        this.actLoadIndicator.IsVisible = true;

                        // Json.NET serializes this wrapper with its nested d object, so the
                        // property names set below become the JSON keys sent to the endpoint.
                        DAO_REQ_BarScanCode dao_req_bs = new DAO_REQ_BarScanCode();
                        dao_req_bs.d = new DAO_REQ_BarScanCode.Data();

                        dao_req_bs.d.ImScratchCode = entryToken.Text;
                        dao_req_bs.d.ImCntmobile = mobileNumer;
                        // Fixed source tag, sent unchanged by both the manual and the camera path.
                        dao_req_bs.d.ImSource = "CONTRACTOR_APP";
                        dao_req_bs.d.bpNumber = Settings.BP;
                        dao_req_bs.d.password = Settings.Password;
                        dao_req_bs.d.salt = CommonData.salt;

                        string jsonString = JsonConvert.SerializeObject(dao_req_bs);
                        
                        string url = CommonData.apigeeBaseUri + "ScanBarcode";

                        
                        // Status is compared as a string, so each CommonData code constant and the
                        // literal "200" must use the same text form that status carries.
                        DAO_RES_BarCodeScan barCodeScan = await csr.scanBarCodeAPI(url, jsonString);
                        // A status in this list ends the call with the server's message under the
                        // failed title. The final else does the same for any other status that is
                        // not "200", so both branches end the same way.
                        if (barCodeScan.status.Equals(CommonData.codeurlNotFound) || barCodeScan.status.Equals(CommonData.codeinternalServerError) || barCodeScan.status.Equals(CommonData.codebadRequest)
                            || barCodeScan.status.Equals(CommonData.coderequestTimeout) || barCodeScan.status.Equals(CommonData.codeserviceUnavailable)
                            || barCodeScan.status.Equals(CommonData.codeunauthorized) || barCodeScan.status.Equals(CommonData.codeunknown))
                        {
                            await this.DisplayAlert(CommonData.failed, barCodeScan.message, "Ok");

                            return;
                        }
                        else if (barCodeScan.status.Equals("200"))
                        {
                            // A "200" without data has no message to show, so the scanner is
                            // re-armed and a toast reports the failure instead.
                            if (barCodeScan.data != null)
                            {
                                // The chain below tests the server message against known English
                                // texts in order and replaces it with a fixed Bengali text on the
                                // first one that matches. A message that matches none is shown
                                // unchanged.
                                string returnMessage = barCodeScan.data.Message;
                                // This pattern has a literal space before "no", so exactly one
                                // plain space is accepted there, while \s elsewhere accepts any
                                // single whitespace character.
                                if (Regex.IsMatch(returnMessage, @"No\sMSB\sPARTNER\sfound\sfor\smobile no\."))
                                {
                                    string pattern4 = @"No\sMSB\sPARTNER\sfound\sfor\smobile no\.";
                                    // The loop runs once per match, and each pass assigns the same
                                    // fixed text, so any number of matches yields one replacement.
                                    foreach (Match m4 in Regex.Matches(returnMessage, pattern4, RegexOptions.Multiline))
                                    {
                                        returnMessage = "আপনার প্রগতি ক্লাবের রেজিস্ট্রেশন সম্পন্ন হয়নি। " +
                                            "রেজিস্ট্রেশনের জন্য অনুগ্রহ করে বিক্রয় প্রতিনিধির সাথে যোগাযোগ করুন।";
                                    }
                                }
                                else if (Regex.IsMatch(returnMessage, @"Not\sa\sValid\sBarcode\s\-\s"))
                                {
                                    // The group captures everything after "Not a Valid Barcode - "
                                    // up to the end of that line, because "." stops at a newline.
                                    // For "Not a Valid Barcode - AB12", the shown text starts with
                                    // "AB12". When there are several matches, the last one wins.
                                    string pattern5 = @"Not\sa\sValid\sBarcode\s\-\s(.*)";
                                    foreach (Match m5 in Regex.Matches(returnMessage, pattern5, RegexOptions.Multiline))
                                    {
                                        returnMessage = m5.Groups[1].Value + " এই কোডটি সঠিক নয়। অনুগ্রহ করে পুনরায় কোডটি চেক করুন অথবা অন্য টোকেন ব্যবহার করুন।";
                                    }
                                }
                                else if (Regex.IsMatch(returnMessage, @"Thank\syou\sfor\susing\sCALVETO\sproduct\.\sYour\saccount\shas\sbeen\scredited\swith\s[\d.]+\sMS\sPoints\.\sYour\stotal\spoints\sare\s[\d.]+"))
                                {
                                    // Group 1 is the credited amount and group 2 the total, each
                                    // made of digits or dots. For "...credited with 10 MS Points.
                                    // Your total points are 250.5", the Bengali text receives 10
                                    // and 250.5. This path's text ends without the closing " ।"
                                    // that the camera path adds.
                                    string pattern = @"Thank\syou\sfor\susing\sCALVETO\sproduct\.\sYour\saccount\shas\sbeen\scredited\swith\s([\d.]+)\sMS\sPoints\.\sYour\stotal\spoints\sare\s([\d.]+)";
                                    foreach (Match m in Regex.Matches(returnMessage, pattern, RegexOptions.Multiline))
                                    {
                                        returnMessage = "আপনার অ্যাকাউন্টে টোকেনের " + m.Groups[1].Value + " পয়েন্ট  জমা হয়েছে এবং প্রগতি ক্লাব মোট পয়েন্ট "+m.Groups[2].Value;
                                    }
                                }
                                else if (Regex.IsMatch(returnMessage, @"This\sbarcode\shas\salready\sbeen\sscanned\sby.+"))
                                {
                                    // Group 1 takes the rest of the line after "scanned by",
                                    // including its leading space, and is appended after the
                                    // Bengali prefix and its hyphen.
                                    string pattern1 = @"This\sbarcode\shas\salready\sbeen\sscanned\sby(.+)";
                                    foreach (Match m in Regex.Matches(returnMessage, pattern1, RegexOptions.Multiline))
                                    {
                                        returnMessage = "এই টোকেনটি আগে ব্যবহৃত হয়েছে-" + m.Groups[1].Value;
                                    }
                                }
                                else if (Regex.IsMatch(returnMessage, @"Barcode\sScan\sDate\sis\sNOT\sOK\."))
                                {
                                    // This check and the next two have no groups and swap in fixed
                                    // texts in the same way as the first check.
                                    string pattern7 = @"Barcode\sScan\sDate\sis\sNOT\sOK\.";
                                    foreach (Match m7 in Regex.Matches(returnMessage, pattern7, RegexOptions.Multiline))
                                    {
                                        returnMessage = "বর্তমানে এই টোকেনের বিপরীতে কোনো পয়েন্ট দেওয়া হচ্ছে না। " +
                                            "অনুগ্রহ করে কিছুদিন পর আবার চেষ্টা করুন।";
                                    }
                                }
                                else if (Regex.IsMatch(returnMessage, @"Currently\syour\saccount\sis\sinactive\."))
                                {
                                    string pattern8 = @"Currently\syour\saccount\sis\sinactive\.";
                                    foreach (Match m8 in Regex.Matches(returnMessage, pattern8, RegexOptions.Multiline))
                                    {
                                        returnMessage = "বর্তমানে আপনার অ্যাকাউন্টটি নিষ্ক্রিয় রয়েছে। " +
                                            "অনুগ্রহ করে বিক্রয় প্রতিনিধির সাথে যোগাযোগ করুন।";
                                    }
                                }
                                else if (Regex.IsMatch(returnMessage, @"This\sscratch\-code\sis\savailable\sin\sZMSB_PBM_CI"))
                                {
                                    string pattern9 = @"This\sscratch\-code\sis\savailable\sin\sZMSB_PBM_CI";
                                    foreach (Match m9 in Regex.Matches(returnMessage, pattern9, RegexOptions.Multiline))
                                    {
                                        returnMessage = "বর্তমানে এই টোকেনটি নিষ্ক্রিয় রয়েছে। " +
                                            "অনুগ্রহ করে কিছুদিন পর আবার চেষ্টা করুন।";
                                    }
                                }



                                // Accepting returns true: the entry is cleared and the camera is
                                // re-armed for another code. Declining pops this page with
                                // animation.
                                var action = await this.DisplayAlert("Alert", returnMessage + " \n\n Do you want to Scan Again ?", "ENTER TOKEN AGAIN", "DONE");
                                if (action)
                                {
                                    this.entryToken.Text = "";
                                    this.zxingOne.IsAnalyzing = true;
                                    _isScanning = true;
                                }
                                else
                                {
                                    await this.Navigation.PopAsync(true);
                                }

                                // Returning still runs finally, which hides the indicator after
                                // the dialog or navigation completes.
                                return;
                            }
                            else
                            {
                                this.zxingOne.IsAnalyzing = true;
                                _isScanning = true;
                                DependencyService.Get<IToastMessage>().displayToastMessage("Unable to perform Transaction!", "Long");
                                return;
                            }

                        }
                        else
                        {
                            await this.DisplayAlert(CommonData.failed, barCodeScan.message, "Ok");

                            return;
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception while building, sending or mapping the request ends here
                        // and is reported as a connectivity problem. The scanner and flag are
                        // re-armed so a new scan can start.
                        this.zxingOne.IsAnalyzing = true;
                        _isScanning = true;
                        this.actLoadIndicator.IsRunning = false;
                        this.actLoadIndicator.IsVisible = false;
                        DependencyService.Get<IToastMessage>().displayToastMessage("Taking too long, try later with good connectivity!", "Long");

                    }
                    finally
                    {
                        this.actLoadIndicator.IsRunning = false;
                        this.actLoadIndicator.IsVisible = false;
                        
                    }
                    
                }
            }
            else
            {
                // Offline: no request is made and the loading indicator is never shown. Only the
                // manual path makes this check.
                await DisplayAlert("Alert", "There is No Internet connection", "OK");
            }
            
        }
        /// <summary>
        /// Camera callback, called once for each decoded code. The work is queued onto the main
        /// thread because it updates the page's views and shows dialogs.
        /// </summary>
        private async void ZXingScannerView_OnOnScanResult(Result result)
        {

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (_isScanning)
                {
                    

                    // Cleared before any await. Results already queued on the main thread run
                    // after this one yields, find the flag false and are dropped.
                    _isScanning = false;

                    // Stops decoding but keeps the preview running. It is set back to true only on
                    // the paths that re-arm the scanner: retry, null data, an error status once its
                    // alert is closed, and exception.
                    this.zxingOne.IsAnalyzing = false;
                    try
                    {
                        this.actLoadIndicator.IsRunning = true;
                        this.actLoadIndicator.IsVisible = true;
                        DAO_REQ_BarScanCode dao_req_bs = new DAO_REQ_BarScanCode();
                        dao_req_bs.d = new DAO_REQ_BarScanCode.Data();

                        // The decoded text becomes the scratch code. Every other request field
                        // matches the manual path.
                        dao_req_bs.d.ImScratchCode = result.Text;
                        dao_req_bs.d.ImCntmobile = mobileNumer;
                        dao_req_bs.d.ImSource = "CONTRACTOR_APP";
                        dao_req_bs.d.bpNumber = Settings.BP;
                        dao_req_bs.d.password = Settings.Password;
                        dao_req_bs.d.salt = CommonData.salt;

                        string jsonString = JsonConvert.SerializeObject(dao_req_bs);

                        string url = CommonData.apigeeBaseUri + "ScanBarcode";

                        DAO_RES_BarCodeScan barCodeScan = await csr.scanBarCodeAPI(url, jsonString);
                        if (barCodeScan.status.Equals(CommonData.codeurlNotFound) || barCodeScan.status.Equals(CommonData.codeinternalServerError) || barCodeScan.status.Equals(CommonData.codebadRequest)
                            || barCodeScan.status.Equals(CommonData.coderequestTimeout) || barCodeScan.status.Equals(CommonData.codeserviceUnavailable)
                            || barCodeScan.status.Equals(CommonData.codeunauthorized) || barCodeScan.status.Equals(CommonData.codeunknown))
                        {
                            await this.DisplayAlert(CommonData.failed, barCodeScan.message, "Ok");
                            this.zxingOne.IsAnalyzing = true;
                            _isScanning = true;

                            return;
                        }
                        else if (barCodeScan.status.Equals("200"))
                        {
                            if (barCodeScan.data != null)
                            {
                                // Same message mapping as the manual path. The only difference is
                                // the " ।" appended to the points text below.
                                string returnMessage = barCodeScan.data.Message;
                                if (Regex.IsMatch(returnMessage, @"No\sMSB\sPARTNER\sfound\sfor\smobile no\."))
                                {
                                    string pattern4 = @"No\sMSB\sPARTNER\sfound\sfor\smobile no\.";
                                    foreach (Match m4 in Regex.Matches(returnMessage, pattern4, RegexOptions.Multiline))
                                    {
                                        returnMessage = "আপনার প্রগতি ক্লাবের রেজিস্ট্রেশন সম্পন্ন হয়নি। " +
                                            "রেজিস্ট্রেশনের জন্য অনুগ্রহ করে বিক্রয় প্রতিনিধির সাথে যোগাযোগ করুন।";
                                    }
                                }
                                else if (Regex.IsMatch(returnMessage, @"Not\sa\sValid\sBarcode\s\-\s"))
                                {
                                    string pattern5 = @"Not\sa\sValid\sBarcode\s\-\s(.*)";
                                    foreach (Match m5 in Regex.Matches(returnMessage, pattern5, RegexOptions.Multiline))
                                    {
                                        returnMessage = m5.Groups[1].Value + " এই কোডটি সঠিক নয়। অনুগ্রহ করে পুনরায় কোডটি চেক করুন অথবা অন্য টোকেন ব্যবহার করুন।";
                                    }
                                }
                                else if (Regex.IsMatch(returnMessage, @"Thank\syou\sfor\susing\sCALVETO\sproduct\.\sYour\saccount\shas\sbeen\scredited\swith\s[\d.]+\sMS\sPoints\.\sYour\stotal\spoints\sare\s[\d.]+"))
                                {
                                    string pattern = @"Thank\syou\sfor\susing\sCALVETO\sproduct\.\sYour\saccount\shas\sbeen\scredited\swith\s([\d.]+)\sMS\sPoints\.\sYour\stotal\spoints\sare\s([\d.]+)";
                                    foreach (Match m in Regex.Matches(returnMessage, pattern, RegexOptions.Multiline))
                                    {
                                        returnMessage = "আপনার অ্যাকাউন্টে টোকেনের " + m.Groups[1].Value + " পয়েন্ট  জমা হয়েছে এবং প্রগতি ক্লাব মোট পয়েন্ট " + m.Groups[2].Value + " ।";
                                    }
                                }
                                else if (Regex.IsMatch(returnMessage, @"This\sbarcode\shas\salready\sbeen\sscanned\sby.+"))
                                {
                                    string pattern1 = @"This\sbarcode\shas\salready\sbeen\sscanned\sby(.+)";
                                    foreach (Match m in Regex.Matches(returnMessage, pattern1, RegexOptions.Multiline))
                                    {
                                        returnMessage = "এই টোকেনটি আগে ব্যবহৃত হয়েছে-" + m.Groups[1].Value;
                                    }
                                }
                                else if (Regex.IsMatch(returnMessage, @"Barcode\sScan\sDate\sis\sNOT\sOK\."))
                                {
                                    string pattern7 = @"Barcode\sScan\sDate\sis\sNOT\sOK\.";
                                    foreach (Match m7 in Regex.Matches(returnMessage, pattern7, RegexOptions.Multiline))
                                    {
                                        returnMessage = "বর্তমানে এই টোকেনের বিপরীতে কোনো পয়েন্ট দেওয়া হচ্ছে না। " +
                                            "অনুগ্রহ করে কিছুদিন পর আবার চেষ্টা করুন।";
                                    }
                                }
                                else if (Regex.IsMatch(returnMessage, @"Currently\syour\saccount\sis\sinactive\."))
                                {
                                    string pattern8 = @"Currently\syour\saccount\sis\sinactive\.";
                                    foreach (Match m8 in Regex.Matches(returnMessage, pattern8, RegexOptions.Multiline))
                                    {
                                        returnMessage = "বর্তমানে আপনার অ্যাকাউন্টটি নিষ্ক্রিয় রয়েছে। " +
                                            "অনুগ্রহ করে বিক্রয় প্রতিনিধির সাথে যোগাযোগ করুন।";
                                    }
                                }
                                else if (Regex.IsMatch(returnMessage, @"This\sscratch\-code\sis\savailable\sin\sZMSB_PBM_CI"))
                                {
                                    string pattern9 = @"This\sscratch\-code\sis\savailable\sin\sZMSB_PBM_CI";
                                    foreach (Match m9 in Regex.Matches(returnMessage, pattern9, RegexOptions.Multiline))
                                    {
                                        returnMessage = "বর্তমানে এই টোকেনটি নিষ্ক্রিয় রয়েছে। " +
                                            "অনুগ্রহ করে কিছুদিন পর আবার চেষ্টা করুন।";
                                    }
                                }



                                // On DONE the page is popped while the flag stays false, so no
                                // further camera result is handled while the page closes.
                                var action = await this.DisplayAlert("Alert", returnMessage + " \n\n Do you want to Scan Again ?", "ENTER TOKEN AGAIN", "DONE");
                                if (action)
                                {
                                    this.entryToken.Text = "";
                                    this.zxingOne.IsAnalyzing = true;
                                    _isScanning = true;
                                }
                                else
                                {
                                    await this.Navigation.PopAsync(true);
                                    
                                }
                           
                                return;
                            }
                            else
                            {
                                this.zxingOne.IsAnalyzing = true;
                                _isScanning = true;
                                DependencyService.Get<IToastMessage>().displayToastMessage("Unable to perform Transaction!", "Long");
                                return;
                            }

                        }
                        else
                        {
                            await this.DisplayAlert(CommonData.failed, barCodeScan.message, "Ok");
                            this.zxingOne.IsAnalyzing = true;
                            _isScanning = true;

                            return;
                        }
                    }
                    catch (Exception)
                    {
                        // Re-arms scanning without an alert, so the camera can decode again
                        // straight away while the toast is still showing.
                        this.zxingOne.IsAnalyzing = true;
                        _isScanning = true;
                        DependencyService.Get<IToastMessage>().displayToastMessage("Taking too long, try later with good connectivity!", "Long");
                        this.actLoadIndicator.IsRunning = false;
                        this.actLoadIndicator.IsVisible = false;
                    }
                    finally
                    {
                        this.actLoadIndicator.IsRunning = false;
                        this.actLoadIndicator.IsVisible = false;
                    }
                }
            });
        }



        /// <summary>
        /// Flips the camera torch on each tap of the overlay's flash button. It leaves the scanning
        /// flag and the analyzing state as they are.
        /// </summary>
        void Overlay_OnFlashButtonClicked(Button sender, EventArgs e)
        {
            zxingOne.IsTorchOn = !zxingOne.IsTorchOn;
        }
    }
}
