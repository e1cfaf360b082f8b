/*
 * Runs each job of the app on a Phone from typed commands and checks the screen text that the
 * commands return. Do runs its commands in order and returns the screen after the last one. In
 * that text, alerts, toasts, entries, cameras and spinners appear as bracketed or parenthesised
 * markers, and the assertions search for these. An open alert must be closed with an answer
 * command before the page behind it can be used. A new Phone starts on the ID check unless it is
 * built with keepLogin true.
 */
using System.Text.RegularExpressions;
using DordeZo.Helpers;
using Xunit;

namespace DordeZo.Tests
{
    /// <summary>Each job of the app, run from the start on typed commands.</summary>
    public class JobTests
    {
        /// <summary>
        /// The home page shows this image, so finding it on the screen proves that a login or a
        /// stored login reached home.
        /// </summary>
        const string Home = "barcode_scanning.png";
        /// <summary>
        /// Menu commands name the item by its displayed title; these two open the password change
        /// page and the logout question.
        /// </summary>
        const string ChangePasswordMenu = "menu গোপন নাম্বার পরিবর্তন করুন";
        const string LogoutMenu = "menu প্রস্থান";

        /// <summary>As after the password is changed on another phone: the backend refuses the stored login (401).</summary>
        static void PasswordChangedElsewhere() => Settings.Password = "changed on another phone";

        [Fact]
        public void StartShowsTheIdCheckAndAStoredLoginGoesHome()
        {
            // The first Phone logs in and is disposed; the second, built with keepLogin, must
            // start on the home page from that stored login alone.
            using (var phone = new Phone())
            {
                Assert.Contains("[entry entBPNumber]", phone.Screen);
                phone.LogIn();
            }
            using (var phone = new Phone(keepLogin: true))
                Assert.Contains(Home, phone.Screen);
        }

        [Fact]
        public void CheckingAnIdRoutesByWhatTheBackendKnows()
        {
            using var phone = new Phone();
            // An empty ID is refused before anything else, then c9999 raises the club contractor
            // alert; c1002 goes on to the OTP entry and c1001 to the password entry, and back
            // leaves the OTP page between the two.
            Assert.Contains("Enter ID.", phone.Do("tap imgSubmit"));
            Assert.Contains("club contractor", phone.Do("answer ok", "type entBPNumber c9999", "tap imgSubmit"));
            phone.Do("answer ok", "type entBPNumber c1002", "tap imgSubmit");
            Assert.Contains("[entry entOTP]", phone.Screen);
            phone.Do("back", "type entBPNumber c1001", "tap imgSubmit");
            Assert.Contains("[entry entPass]", phone.Screen);
        }

        [Fact]
        public void LogInWithThePassword()
        {
            using var phone = new Phone();
            // A wrong password leaves its alert over the password page, so after answer ok the
            // right password can be typed without returning to the ID check.
            Assert.Contains("Invalid password", phone.LogIn(password: "9999"));
            phone.Do("answer ok", "type entPass 1234", "tap imgSubmit");
            Assert.Contains(Home, phone.Screen);
            // After the default LogIn, the stored ID reads C1001 in capitals.
            Assert.Equal("C1001", Settings.BP);
        }

        [Fact]
        public void ForgotPasswordLeadsToTheOtpPage()
        {
            using var phone = new Phone();
            phone.Do("type entBPNumber c1001", "tap imgSubmit", "tap গোপন নাম্বারটি ভুলে গেছি?");
            Assert.Contains("[entry entOTP]", phone.Screen);
            // Otp must give a non-empty code for C1001 once the forgot-password link has been
            // tapped.
            Assert.NotEmpty(phone.Otp("C1001"));
        }

        [Fact]
        public void VerifyTheOtp()
        {
            using var phone = new Phone();
            phone.Do("type entBPNumber c1002", "tap imgSubmit");
            // A wrong code raises an alert; the code read with Otp opens the new password page.
            Assert.Contains("Invalid OTP.", phone.Do("type entOTP 000000", "tap imgSubmit"));
            phone.Do("answer ok", "type entOTP " + phone.Otp("C1002"), "tap imgSubmit");
            Assert.Contains("[entry entNewPass]", phone.Screen);
        }

        [Fact]
        public void SetThePasswordAndEnter()
        {
            using var phone = new Phone();
            phone.Do("type entBPNumber c1002", "tap imgSubmit");
            phone.Do("type entOTP " + phone.Otp("C1002"), "tap imgSubmit");
            Assert.Contains("Passwords must match.", phone.Do("type entNewPass abcd", "type entReNewPass abce", "tap imgSubmit"));
            // After the mismatch alert only the repeat entry is retyped, because entNewPass still
            // holds abcd.
            phone.Do("answer ok", "type entReNewPass abcd", "tap imgSubmit");
            Assert.Contains(Home, phone.Screen);
            phone.Do(LogoutMenu, "answer yes");
            // Logging out and in again with abcd shows that the password just set is the one now
            // accepted.
            phone.LogIn("c1002", "abcd");
            Assert.Contains(Home, phone.Screen);
        }

        [Fact]
        public void ChangeThePasswordThenLogInWithTheNewOne()
        {
            using var phone = new Phone();
            phone.LogIn();
            // The old, new and repeated passwords are all typed before the single submit.
            var changed = phone.Do(ChangePasswordMenu, "type entOldPass 1234", "type entNewPass 5678", "type entReNewPass 5678", "tap imgSubmit");
            Assert.Contains("Password changed successfully.", changed);
            phone.Do("answer ok", LogoutMenu, "answer yes");
            // The old password 1234 is refused from now on.
            Assert.Contains("Invalid password", phone.LogIn(password: "1234"));
            phone.Do("answer ok", "type entPass 5678", "tap imgSubmit");
            Assert.Contains(Home, phone.Screen);
        }

        [Fact]
        public void LogOutClearsTheStoredLogin()
        {
            using var phone = new Phone();
            phone.LogIn();
            Assert.Contains("Do you really want to logout?", phone.Do(LogoutMenu));
            phone.Do("answer yes");
            Assert.Contains("[entry entBPNumber]", phone.Screen);
            // Logout empties the stored BP instead of leaving the old ID behind.
            Assert.Equal("", Settings.BP);
        }

        [Fact]
        public void BackOnTheHomePageAsksThenClosesTheApp()
        {
            using var phone = new Phone();
            phone.LogIn();
            // Back on the home page asks first; answer no must leave the app open, and only answer
            // yes closes it.
            Assert.Contains("Do you really want to exit?", phone.Do("back"));
            phone.Do("answer no");
            Assert.False(phone.Closed);
            phone.Do("back", "answer yes");
            Assert.True(phone.Closed);
        }

        [Fact]
        public void ProfileShownAndRefreshed()
        {
            using var phone = new Phone();
            phone.LogIn();
            var shown = phone.Do("tap imgProfile");
            Assert.Contains("01711000001", shown);
            Assert.Contains("Rahman Paint House", shown);
            // Refresh must reload the profile without raising an alert and still show the tier.
            var refreshed = phone.Do("menu Refresh");
            Assert.Contains("Gold", refreshed);
            Assert.DoesNotContain("[alert]", refreshed);
        }

        [Fact]
        public void LoyaltyPointsShown()
        {
            using var phone = new Phone();
            phone.LogIn();
            // Balance: 325 points earned from transfers, approved claims and scans, less 150 redeemed.
            Assert.Contains("\n175\n", phone.Do("tap loyalty_points_information.png"));
        }

        [Fact]
        public void PurchasedVolumeSummary()
        {
            using var phone = new Phone();
            phone.LogIn();
            // The summary lists product categories and carries the add-volume button.
            var summary = phone.Do("tap product_lifting.png");
            Assert.Contains("Exterior", summary);
            Assert.Contains("Primer", summary);
            Assert.Contains("add_volume_button.png", summary);
            // A refresh while the load still waits (here on its error alert) is ignored: one summary, one button.
            PasswordChangedElsewhere();
            phone.Do("menu Refresh");
            Assert.DoesNotContain("[alert]", phone.Do("menu Refresh"));
            // Counting add_volume_button after answer ok catches a second load, which would have
            // added a second button.
            Assert.Single(Regex.Matches(phone.Do("answer ok"), "add_volume_button"));
        }

        [Fact]
        public void SearchTransactionsAndSelfClaimsByDate()
        {
            using var phone = new Phone();
            phone.LogIn();
            // The start date is 30 days back, in yyyy-MM-dd form, so that records dated within
            // that window fall inside the search.
            var from = "date dtpStartDate " + DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd");
            // tab 1 moves to the transactions tab, and imgSearch runs the search over the chosen
            // range.
            var transactions = phone.Do("tap product_lifting.png", "tab 1", from, "tap imgSearch");
            Assert.Contains("WEATHERCOAT 4L", transactions);
            Assert.Contains("120", transactions);
            // The self-claims tab is searched with the same dates and must show both approved and
            // rejected claims.
            var claims = phone.Do("tap নিজ হতে দাবিকৃত", "tap imgSearch");
            Assert.Contains("APPROVED", claims);
            Assert.Contains("REJ", claims);
        }

        [Fact]
        public void PreferredDealersListedAndOneRemoved()
        {
            using var phone = new Phone();
            phone.LogIn();
            // Add volume opens the preferred dealer list.
            var listed = phone.Do("tap product_lifting.png", "tap add_volume_button.png");
            Assert.Contains("Rahman Paint House", listed);
            Assert.Contains("Colour Corner", listed);
            // After the বাতিল tap a toast confirms the delete, and Rahman Paint House leaves the
            // screen.
            Assert.Contains("[toast] Dealer deleted Successfully.", phone.Do("tap বাতিল"));
            Assert.DoesNotContain("Rahman Paint House", phone.Screen);
            // Refreshes while the load still waits (here on its error alert) leave it alone: its spinner runs, no second load starts.
            PasswordChangedElsewhere();
            phone.Do("menu Refresh");
            // The first Refresh stops on the 401 alert; the two later Refreshes must raise no
            // alert and leave the list's spinner showing.
            var refreshed = phone.Do("menu Refresh", "menu Refresh");
            Assert.DoesNotContain("[alert]", refreshed);
            Assert.Contains("(loading)", refreshed);
        }

        [Fact]
        public void AddAPreferredDealerByCode()
        {
            using var phone = new Phone();
            phone.LogIn();
            // new_dealer.png opens the entry for a dealer code.
            phone.Do("tap product_lifting.png", "tap add_volume_button.png", "tap new_dealer.png");
            // The unknown code d9999 raises the club dealer alert.
            Assert.Contains("club dealer", phone.Do("type entEnterDealerBP d9999", "tap ok_button.png"));
            phone.Do("answer ok", "tap add_volume_button.png", "tap new_dealer.png");
            // For d2001 the first alert is answered ok and the next one says the dealer is already
            // preferred; closing that must leave no spinner behind.
            Assert.Contains("already a preferred dealer", phone.Do("type entEnterDealerBP d2001", "tap ok_button.png", "answer ok"));
            Assert.DoesNotContain("(loading)", phone.Do("answer ok"));
            // A new code, d2003, first shows the dealer's name and then the success alert.
            Assert.Contains("Dealer Name : Nadia Hardware", phone.Do("type entEnterDealerBP d2003", "tap ok_button.png"));
            Assert.Contains("সফলভাবে ডিলার যোগ করা হয়েছে!", phone.Do("answer ok"));
            // While the add, products and volume calls run (here behind the alert), search stays off.
            Assert.DoesNotContain("[alert]", phone.Do("tap ok_button.png"));
            // Choosing নির্বাচন on the alert leads on to the dealer's products, which include SILK
            // EMULSION 4L.
            Assert.Contains("SILK EMULSION 4L", phone.Do("answer নির্বাচন"));
        }

        [Fact]
        public void ClaimVolumeFromADealer()
        {
            using var phone = new Phone();
            phone.LogIn();
            // নির্বাচন picks a preferred dealer and opens its product tiles.
            var cart = phone.Do("tap product_lifting.png", "tap add_volume_button.png", "tap নির্বাচন");
            Assert.Contains("PRIMER 4L", cart);
            // The tiles' entries are #1, #4, #7 and #10, in product order; PRIMER 4L is last.
            Assert.Contains("5000000004", phone.Do("type #10 2", "tap imgSubmit"));
            phone.Do("answer নির্বাচন", "tab 1", "tap নিজ হতে দাবিকৃত", "tap imgSearch");
            // The claim just made is listed as OnHold in the self-claims search.
            Assert.Contains("OnHold", phone.Screen);
            // D2001 had 20 of PRIMER 4L; after the claim of 2, 19 is more than it has.
            phone.Do("tab 0", "tap add_volume_button.png", "tap নির্বাচন", "type #10 19");
            Assert.Contains("PRIMER 4L volume exceeds.", phone.Do("tap imgSubmit"));
        }

        [Fact]
        public void TokenDashboardShowsPointsAndCounts()
        {
            using var phone = new Phone();
            phone.LogIn();
            var dashboard = phone.Do("tap barcode_scanning.png");
            Assert.Contains("এই মাসের টোকেন পয়েন্ট", dashboard);
            // The dashboard must offer the scan button.
            Assert.Contains("[image btn_scan bar_code_icon.png]", dashboard);
            Assert.DoesNotContain("[alert]", dashboard);
            // The dashboard must show no error alert and no busy marker once it has loaded.
            Assert.DoesNotContain("(busy)", dashboard);
        }

        [Fact]
        public void ScanTokensWithTheCameraAndByHand()
        {
            using var phone = new Phone();
            phone.LogIn();
            // Points are read before any scan, so the test holds whatever the seed has already
            // counted for this month.
            var before = ThisMonthsTokenPoints(phone.Do("tap barcode_scanning.png"));
            // scan hands a code to the camera view; TK1001 is accepted and earns 25 points.
            Assert.Contains("টোকেনের 25 পয়েন্ট", phone.Do("tap bar_code_icon.png", "scan TK1001"));
            // Typing the same token by hand is refused as already used, and the refusal names
            // C1001.
            Assert.Contains("এই টোকেনটি আগে ব্যবহৃত হয়েছে- C1001", phone.Do("answer ENTER TOKEN AGAIN", "type entryToken TK1001", "tap btn_submit"));
            // The unknown code NOPE is rejected with the invalid code alert.
            Assert.Contains("এই কোডটি সঠিক নয়", phone.Do("answer ENTER TOKEN AGAIN", "scan NOPE"));
            var after = ThisMonthsTokenPoints(phone.Do("answer DONE", "tap ic_reload.png"));
            // ic_reload.png reloads the dashboard, and only the one accepted scan should add to
            // the month's points.
            Assert.Equal(before + 25, after);
            // After an error status's alert the camera scans again.
            phone.Do("tap bar_code_icon.png");
            // The stored login is broken only after the camera opens, so the refusal comes from
            // the scan call itself.
            PasswordChangedElsewhere();
            Assert.Contains("Unauthorized", phone.Do("scan TK1002"));
            Assert.Contains("[camera zxingOne] scanning", phone.Do("answer ok"));
        }

        static int ThisMonthsTokenPoints(string screen)
        {
            // Finds the last line equal to the label and parses the line below it. For example,
            // lines ending in the label followed by 120 give 120. If the label is missing, the
            // index becomes -1 + 1 = 0 and the first line is parsed instead.
            var lines = screen.Split('\n');
            return int.Parse(lines[Array.FindLastIndex(lines, l => l == "এই মাসের টোকেন পয়েন্ট") + 1]);
        }

        [Fact]
        public void SuccessfulAndUnsuccessfulScanHistory()
        {
            using var phone = new Phone();
            phone.LogIn();
            // One camera scan and one bad typed code add a success and a failure to the history.
            phone.Do("tap barcode_scanning.png", "tap bar_code_icon.png", "scan TK1002", "answer ENTER TOKEN AGAIN",
                "type entryToken BADCODE", "tap btn_submit", "answer DONE");
            // tab 1 opens the history, and btn_transcation_submit lists rows of token, points and
            // status.
            var successful = phone.Do("tab 1", "tap btn_transcation_submit");
            Assert.Contains("| TK1004 | 30 | SUCCESS", successful);
            Assert.Contains("| TK1002 | 40 | SUCCESS", successful);
            var unsuccessful = phone.Do("tap অসফল", "tap btn_transcation_submit");
            // XY123 is not scanned in this test, so its row comes from records that were already
            // there.
            Assert.Contains("| XY123 | Not a Valid Barcode - XY123", unsuccessful);
            Assert.Contains("| BADCODE |", unsuccessful);
        }
    }
}
