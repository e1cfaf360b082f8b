/*
 * Shows a page of product tiles for one dealer, lets the user type quantities, and sends them as
 * one DPU transaction request. The constructor stores the dealer data and builds the tiles. The
 * submit handler reads each tile's label and quantity entry and checks each quantity against the
 * sale volume of the matching product-volume entry. Only when every check passes and the total is
 * above zero does it post the positive quantities as JSON. A static flag blocks overlapping
 * submissions, and on success the pages above TabProductTransaction are dropped before popping
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DordeZo.Common;
using DordeZo.DAO;
using DordeZo.Helpers;
using DordeZo.Screens.Views;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DordeZo.Screens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cart : ContentPage
    {
        /// <summary>
        /// Source of the tiles: setUI adds one tile per entry in products.data, and both submit
        /// loops walk the tiles in that order.
        /// </summary>
        DAO_RES_VolumeAvailable products;
        string dealer_code, dealer_name;
        CommonServices csr;
        /// <summary>
        /// Kept in step with OnAppearing and OnDisappearing so that the submit handler's catch
        /// block shows an error alert only while this page is on screen.
        /// </summary>
        bool pageIsVisible;
        DAO_REQ_RaiseDPUTransaction rasideDPU;
        /// <summary>
        /// Static, so it is shared by every Cart instance: while one submission is running, a
        /// second tap on any Cart page does nothing. The finally block in OnSubmitClicked clears it
        /// on every exit path.
        /// </summary>
        static bool searchClicked = false;
        DAO_RES_RaiseDPUTransaction response;
        /// <summary>
        /// Looked up by product text for each tile: Salevol is the upper limit for the entered
        /// quantity, and Dealer is copied into the submitted record.
        /// </summary>
        DAO_RES_ProductVolumeByDealer responseProductVolume;

        /// <summary>
        /// Only builds the XAML: csr, the product lists and the tiles stay unset, so submitting
        /// from this instance has no data to work with.
        /// </summary>
        public Cart()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// products supplies the tiles that are shown. productVolume supplies the per-product limits
        /// and dealer codes, matched to the tiles by product text.
        /// </summary>
        public Cart(string dealer_code, string dealer_name, DAO_RES_VolumeAvailable products, DAO_RES_ProductVolumeByDealer productVolume)
        {
            // InitializeComponent has to run first because stll, which setUI fills, is created by
            // the XAML.
            InitializeComponent();            
            csr = new CommonServices();
            Title = CommonData.screenCart;
            this.dealer_code = dealer_code;
            this.dealer_name = dealer_name;
            this.products = products;
            this.responseProductVolume = productVolume;
            stll.Padding = 20;
            setUI();            
        }

        /// <summary>
        /// The tracking call is wrapped so that a tracking failure cannot throw out of OnAppearing.
        /// </summary>
        protected override void OnAppearing()
        {
            pageIsVisible = true;
            //Track app page

            try
            {
                FASConnect.Track_App_Page(CommonData.screenCart, "");
            }
            catch (Exception ex1)
            {

            }
        }

        protected override void OnDisappearing()
        {
            pageIsVisible = false;
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {            
            
        }

        /// <summary>
        /// Each tile gets item.ZZAPG as its first and third argument and "0" as its second. Tile
        /// order follows products.data.
        /// </summary>
        public async void setUI()
        {
                     
           
            foreach(DatumDAO_RES_VolumeAvailable item in products.data)
            {                
                stll.Children.Add(new ProductTile(item.ZZAPG,"0",item.ZZAPG));       

            }
        }

        public async void OnSubmitClicked(object sender, EventArgs e)
        {

            // Checked before the busy flag is set, so an offline tap changes no state.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("Alert", "Please check your internet connectivity", "Ok");
                return;
            }

            try
            {
                StringBuilder sb = new StringBuilder();
                try
                {
                    // When a submission is already running the whole body is skipped; the finally
                    // block still runs and clears the flag.
                    if (!searchClicked)
                    {
                        searchClicked = true;
                        IsBusy = true;
                        acx.IsRunning = true;
                        acx.IsVisible = true;

                        int totalQty = 0;
                        for (int i = 0; i < stll.Children.Count; i++)
                        {
                            // Depends on the ProductTile layout: child 1 of its RelativeLayout
                            // must be the product label and child 4 the quantity entry, or these
                            // casts throw into the catch below.
                            RelativeLayout r =(RelativeLayout) ((ProductTile)stll.Children[i]).Content;
                            Label lblDesc = (Label)r.Children[1];
                            Entry entQty = (Entry)r.Children[4];

                            string availableVolume = "0";
                            // A tile with no matching Prod keeps availableVolume at "0", so any
                            // positive quantity for it is reported as exceeding.
                            int productIndex = responseProductVolume.data.FindIndex(x => x.Prod == lblDesc.Text);
                            if (productIndex > -1)
                            {
                                ProductVolumeDealerList t = responseProductVolume.data[productIndex];
                                availableVolume = t.Salevol;
                                Console.WriteLine(t.Salevol);
                            }

                            int val;
                            double available;

                            // Blank text counts as 0 for both quantity and limit. A non-integer
                            // quantity, such as "2.5", makes Convert.ToInt32 throw, which shows
                            // the numeric alert and leaves the handler at once; the finally block
                            // then resets the busy state.
                            try
                            {

                                //check product is consumed beyond limit
                                if (entQty.Text.Trim().Equals(""))
                                {
                                    val = 0;
                                }
                                else
                                {
                                    val = Convert.ToInt32(entQty.Text);
                                    totalQty += Convert.ToInt32(entQty.Text);
                                }                               

                                //check available column is empty or not
                                if ((availableVolume.Trim().Equals("")))
                                {
                                    available = 0;
                                }
                                else
                                {
                                    available = Convert.ToDouble(availableVolume);
                                }
                            }
                            catch(Exception ex1)
                            {
                                DisplayAlert("Alert", "Enter numeric value for quantity.", "OK");
                                return;
                            }

                            // Compares an integer quantity with a double limit. For example,
                            // quantity 5 against Salevol "3.5" appends "<product> volume exceeds."
                            // to sb, while 3 against "3.5" passes.
                            if(val > available)
                            {
                                sb.Append(lblDesc.Text + " volume exceeds." + Environment.NewLine);
                            }
                                                      
                        }

                        // Sends only when at least one quantity was entered and no tile exceeded
                        // its limit. Otherwise the else branch reports either the missing quantity
                        // or the collected lines.
                        if((totalQty > 0) && (sb.ToString().Equals("")))
                        {
                            DAO_REQ_RaiseDPUTransactionPostData rasideDPUPost = new DAO_REQ_RaiseDPUTransactionPostData();
                            rasideDPUPost.d = new DAO_REQ_RaiseDPUTransaction();

                            List<ProdVolSetDAO_REQ_RaiseDPUTransaction> listRaiseDPU = new List<ProdVolSetDAO_REQ_RaiseDPUTransaction>();
                            // Second pass over the same tiles. It builds the request records after
                            // validation, so these quantities already parsed in the first loop.
                            for (int i = 0; i < stll.Children.Count; i++)
                            {
                                RelativeLayout r = (RelativeLayout)((ProductTile)stll.Children[i]).Content;
                                Label lblDesc = (Label)r.Children[1];
                                Entry entQty = (Entry)r.Children[4];

                                // Stays empty when the product has no entry in
                                // responseProductVolume.
                                string dealer = "";
                                int productIndex = responseProductVolume.data.FindIndex(x => x.Prod == lblDesc.Text);
                                if (productIndex > -1)
                                {
                                    ProductVolumeDealerList t = responseProductVolume.data[productIndex];
                                    dealer = t.Dealer;
                                    Console.WriteLine(t.Salevol);
                                }

                                try
                                {
                                    int val;
                                    //check quantity column is empty or not
                                    if (entQty.Text.Trim().Equals(""))
                                    {
                                        val = 0;
                                    }
                                    else
                                    {
                                        val = Convert.ToInt32(entQty.Text);
                                    }

                                    //Submit only positive values
                                    if(val > 0)
                                    {
                                        ProdVolSetDAO_REQ_RaiseDPUTransaction singleRecord = new ProdVolSetDAO_REQ_RaiseDPUTransaction();
                                        singleRecord.Source = "CONTRACTOR_APP";
                                        singleRecord.Dealer = dealer;
                                        singleRecord.Volume = val.ToString();
                                        singleRecord.Contractor = Settings.BP;
                                        singleRecord.Prod = lblDesc.Text;                                        

                                        listRaiseDPU.Add(singleRecord);                                        
                                    }     

                                }
                                catch(Exception ex1)
                                {
                                    
                                }
                                                                                               
                            }

                            foreach(var item in listRaiseDPU)
                            {
                                Console.WriteLine(item);
                            }

                            List<ProdVolSetDAO_REQ_RaiseDPUTransaction> RETURNSet = new List<ProdVolSetDAO_REQ_RaiseDPUTransaction>();

                            // The request wraps everything in a "d" object. It carries the
                            // positive records, an empty RETURNSet list, a fixed Id of "1" and the
                            // user's stored credentials, and the whole object is serialized with
                            // Newtonsoft.Json.
                            rasideDPUPost.d.ProdVolSet = listRaiseDPU;
                            rasideDPUPost.d.RETURNSet = RETURNSet;
                            rasideDPUPost.d.Id = "1";
                            rasideDPUPost.d.bpNumber = Settings.BP;
                            rasideDPUPost.d.salt = CommonData.salt;
                            rasideDPUPost.d.password = Settings.Password;

                            var jsonData = JsonConvert.SerializeObject(rasideDPUPost);

                            response = await csr.RaiseDPU(CommonData.apigeeBaseUri + "DpuTransaction", jsonData);

                            // Any of these transport or server status codes shows the server's
                            // message and leaves the page as it is.
                            if (response.status.Equals(CommonData.codeurlNotFound) || response.status.Equals(CommonData.codeinternalServerError) || response.status.Equals(CommonData.codebadRequest) || response.status.Equals(CommonData.coderequestTimeout) || response.status.Equals(CommonData.codeserviceUnavailable) || response.status.Equals(CommonData.codeunauthorized) || response.status.Equals(CommonData.codeunknown))
                            {
                                await DisplayAlert(CommonData.failed, response.message, "Ok");
                            }
                            else if (response.status.Equals("200"))
                            {
                                // All result messages are joined with ", " so that one string can
                                // be shown and searched.
                                string msg = string.Join(", ", response.data.RETURNSet.results.Select(item => item.Message));

                                //Dpu request creation message


                                if (Regex.IsMatch(msg, @"DPU\sRequest\s\-\s(\d{8,10})\shas\sbeen\screated\ssuccessfully !!!"))
                                {
                                    string pattern = @"DPU\sRequest\s\-\s(\d{8,10})\shas\sbeen\screated\ssuccessfully !!!";


                                    foreach (Match match in Regex.Matches(msg, pattern, RegexOptions.Multiline))
                                    {
                                        msg = "সফলভাবে ডিপিইউ অনুরোধ- " + match.Groups[1].Value + " তৈরি হয়েছে!";
                                    }


                                }


                                await DisplayAlert(CommonData.success,  msg, "নির্বাচন");

                                int length = 0, more = 0;
                                // Walks down from the page just below this one, stopping at index
                                // 1 at the lowest, so the root page is never a candidate. It stops
                                // at the first TabProductTransaction; length ends at the lowest
                                // index reached and more counts the pages seen.
                                for (int i = Navigation.NavigationStack.Count - 2; i > 0; i--)
                                {
                                    //remove from here
                                    if (Navigation.NavigationStack[i].GetType().Equals(typeof(TabProductTransaction)))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        length = i;
                                        more += 1;
                                    }
                                }
                                // Removing at the same index each time works because later pages
                                // shift down. For example, with the stack [Root,
                                // TabProductTransaction, A, B, Cart], length is 2 and more is 2: A
                                // and then B are removed, and PopAsync lands on
                                // TabProductTransaction.
                                for (int i = 0; i < more; i++)
                                {
                                    Navigation.RemovePage(Navigation.NavigationStack[length]);

                                }
                                await Navigation.PopAsync();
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
                                // Opens the update address for the current platform; iOS and
                                // Android each use their own CommonData URL.
                                Device.OpenUri(new System.Uri(Device.OnPlatform<string>(CommonData.iOSUpdateURL, CommonData.androidUpdateURL, "")));
                            }
                            else if (response.status.Equals("04"))
                            {

                            }
                            else
                            {
                                // A status that matches none of the cases above gets the generic
                                // unknown-error text rather than the server's message.
                                await DisplayAlert(CommonData.failed, CommonData.unknownError, "Ok");
                            }
                        }

                        else
                        {
                            if (sb.ToString().Equals(""))
                            {
                                DisplayAlert("Alert", "Please enter product quantity", "OK");
                            }
                            else
                            {                                
                                DisplayAlert("Alert", sb.ToString(), "OK");
                            }
                        }
                        

                    }
                }
                catch (Exception ex1)
                {
                    // Skips the alert when the user has already left the page, but still records
                    // the exception and resets the busy state.
                    if (pageIsVisible)
                    {
                        DisplayAlert("Error", CommonData.exceptionOccured, "OK");
                    }
                                      //Track App Exception
                    try
                    {
                        FASConnect.Track_App_Exception(ex1, false, "");
                    }
                    catch (Exception exc1)
                    {

                    }
                    searchClicked = false;
                    IsBusy = false;
                    acx.IsRunning = false;
                    acx.IsVisible = false;
                }
                finally
                {
                    searchClicked = false;
                    IsBusy = false;
                    acx.IsRunning = false;
                    acx.IsVisible = false;
                }
            }
            catch (Exception ex1)
            {
                // Outer guard for exceptions thrown outside the inner try, including any raised
                // while the inner catch itself runs.
                DisplayAlert("Error", CommonData.exceptionOccured, "OK");
            }
        }
    }
}
