/*
 * Holds app-wide settings, screen titles, status codes and message texts in static members of
 * CommonData, which start as null strings, zero doubles and false until something assigns them.
 * Constructing a CommonDataInitialize fills most of them in one pass, so it has to run before any
 * code reads these values, or that code sees null. Each status code string in one group pairs by
 * name with a message string in another, so a caller can match a code to the text it shows. The
 * state is process-wide and mutable: every member is public and writable, and a later write
 * replaces the value for all readers.
 */
using System.Net.Http;
using ZXing.Net.Mobile.Forms;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace DordeZo.Common
{
    /// <summary>
    /// Static, so each member is one shared value for the whole process.
    /// </summary>
    public static class CommonData
    {
        public static string appname { get; set; }

        /// <summary>
        /// Assigned by CommonDataInitialize; its public setter lets any code replace it afterwards.
        /// </summary>
        public static string salt { get; set; }
        /// <summary>
        /// The initializer leaves screen_width and screen_height alone, so both stay 0 until some
        /// code assigns them.
        /// </summary>
        public static double screen_width = 0;
        public static double screen_height = 0;

        /// <summary>
        /// A plain field rather than a property, though read and written the same way.
        /// </summary>
        public static string app_version;
        /// <summary>
        /// Filled from an environment variable or a fallback in CommonDataInitialize; the fallback
        /// ends with a slash.
        /// </summary>
        public static string apigeeBaseUri { get; set; }

        /// <summary>
        /// These screen* strings are title texts, all assigned together in the initializer.
        /// </summary>
        public static string screenCheckBP { get; set; }
        public static string screenValidatePassword { get; set; }
        public static string screenValidateOTP { get; set; }
        public static string screenSetPassword { get; set; }
        public static string screenChangePassword { get; set; }
        public static string screenProfile { get; set; }
        public static string screenPoints { get; set; }
        public static string screenVolumeSummary { get; set; }
        public static string screenSummary { get; set; }
        public static string screenDealerSelection { get; set; }
        public static string screenDealerSearch { get; set; }
        public static string screenSearchTransactions { get; set; }
        public static string screenCart { get; set; }

        public static string eventSubmit { get; set; }

        public static string androidUpdateURL { get; set; }
        public static string iOSUpdateURL { get; set; }

        /// <summary>
        /// Codes are strings, not integers, so a comparison must be against text such as "404", not
        /// the number 404.
        /// </summary>
        public static string codeurlNotFound { get; set; }
        public static string codeinternalServerError { get; set; }
        public static string codebadRequest { get; set; }
        public static string coderequestTimeout { get; set; }
        public static string codeserviceUnavailable { get; set; }
        public static string codeunauthorized { get; set; }
        public static string codeunknown { get; set; }

        /// <summary>
        /// Each message pairs with the code* property of the same suffix, e.g. codeurlNotFound
        /// "404" with urlNotFound.
        /// </summary>
        public static string urlNotFound { get; set; }
        public static string internalServerError { get; set; }
        public static string badRequest { get; set; }
        public static string requestTimeout { get; set; }
        public static string serviceUnavailable { get; set; }
        public static string unauthorized { get; set; }
        public static string unknown { get; set; }

        /// <summary>
        /// In the initializer, failed and error get the same text.
        /// </summary>
        public static string success { get; set; }
        public static string failed { get; set; }
        public static string error { get; set; }
        public static string exceptionOccured { get; set; }
        public static string internetConnectivity { get; set; }
        public static string unknownError { get; set; }

        /// <summary>
        /// A public field the initializer never sets, so it starts false.
        /// </summary>
        public static bool DPUback=false;
    }

    /// <summary>
    /// Does all its work in the constructor; each new instance writes every value again, undoing
    /// any change made since the last one.
    /// </summary>
    public class CommonDataInitialize
    {
        public CommonDataInitialize()
        {
            CommonData.app_version = "1.0";
            CommonData.salt = "YOUR_SALT_HERE";
            CommonData.appname = "প্রগতি ক্লাব পেইন্টার অ্যাপ";
            // The ?? operator uses the fallback only when GetEnvironmentVariable returns null,
            // i.e. when the variable is not set.
            CommonData.apigeeBaseUri = System.Environment.GetEnvironmentVariable("DORDEZO_API_BASE_URI") ?? "https://api.painterclub.example/v1/msb_contractor/";

            CommonData.screenCheckBP = "প্রগতি ক্লাব পেইন্টার অ্যাপ";
            CommonData.screenValidatePassword = "গোপন নাম্বার যাচাই করুন";
            CommonData.screenValidateOTP = "আইডি যাচাই করুন";
            CommonData.screenSetPassword = "গোপন নাম্বার সেট করুন";
            CommonData.screenChangePassword = "গোপন নাম্বার পরিবর্তন করুন";
            CommonData.screenProfile = "আমার বিস্তারিত তথ্য";
            CommonData.screenPoints = "প্রগতি ক্লাব পয়েন্ট এর বিস্তারিত";
            CommonData.screenVolumeSummary = "ক্রয়কৃত পণ্যের বিবরন / ইতিহাস";
            CommonData.screenSummary = "ক্রয়কৃত পণ্যের সারাংশ";
            CommonData.screenDealerSelection = "ডিলার নির্বাচন";
            CommonData.screenDealerSearch = "ডিলার অনুসন্ধান";
            CommonData.screenSearchTransactions = "লেনদেন অনুসন্ধান";
            CommonData.screenCart = "প্রগতি পয়েন্ট দাবি করি";

            CommonData.eventSubmit = "Submit";

            CommonData.androidUpdateURL = "https://play.google.com/store/apps/details?id=com.example.painterclubapp";
            CommonData.iOSUpdateURL = "";

            // Standard HTTP status numbers, stored as text.
            CommonData.codeurlNotFound = "404";
            CommonData.codeinternalServerError = "500";
            CommonData.codebadRequest = "400";
            CommonData.coderequestTimeout = "408";
            CommonData.codeserviceUnavailable = "503";
            CommonData.codeunauthorized = "401";
            // Paired with unknown and used for a case with no specific code.
            CommonData.codeunknown = "999";

            CommonData.urlNotFound = "URL Could Not be found";
            CommonData.internalServerError = "Internal Server Error";
            CommonData.badRequest = "Bad Request";
            CommonData.requestTimeout = "Request Timeout";
            CommonData.serviceUnavailable = "Service Unavailable";
            CommonData.unauthorized = "Unauthorized";
            CommonData.unknown = "Unknown Issue";

            CommonData.success = "সফল";
            CommonData.failed = "Failed";
            CommonData.error = "Failed";
            CommonData.exceptionOccured = "Server down for maintenance, Kindly try again after some time.";
            CommonData.internetConnectivity = "Please check your internet connectivity.";
            CommonData.unknownError = "Unknown Error Occured.";
        }
    }
}
