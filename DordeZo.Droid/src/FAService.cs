/*
 * Sends screen views, app events and exceptions from shared Forms code to Firebase Analytics and
 * Firebase Crash. The analytics instance and the activity are held in static fields that
 * GetGASInstance fills. It must therefore run before any Track_ method, and MainActivity.OnCreate
 * calls it at startup. Events and pages are logged the same way and differ only in the category
 * they carry.
 */
using System;
using Android.OS;
using Firebase;
using Firebase.Analytics;
using Firebase.Crash;
using DordeZo.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(FAService))]
namespace DordeZo.Droid
{
    public class FAService : Interface.IFAService
    {
        /// <summary>
        /// Static, so the instance registered for dependency lookup shares what MainActivity
        /// stored.
        /// </summary>
        private static FirebaseAnalytics firebaseAnalytics;
        private static MainActivity globalContext;
        
        public FAService()
        {
        }

        /// <summary>
        /// Creates the analytics instance from the activity's application context on the first call
        /// only, while every call replaces the stored activity.
        /// </summary>
        public static FirebaseAnalytics GetGASInstance( MainActivity AppContext = null )
        {
            if (firebaseAnalytics == null)
                firebaseAnalytics = FirebaseAnalytics.GetInstance(AppContext.ApplicationContext);
            globalContext = AppContext;
            return firebaseAnalytics;
        }

        public void Track_App_Event(string GAEventCategory, string EventToTrack, string clientId )
        {
            Bundle bundle = new Bundle();
            // Passes the activity's Java class name as the screen name and the category as the
            // screen class override.
            firebaseAnalytics.SetCurrentScreen(globalContext, globalContext.Class.Name, GAEventCategory);  
            bundle.PutString( "item_category", "Activity");
            bundle.PutString(FirebaseAnalytics.Param.ItemName, EventToTrack);
            // Events and pages both log the ViewItem event, told apart only by the item_category
            // value.
            firebaseAnalytics.LogEvent(FirebaseAnalytics.Event.ViewItem, bundle);
          }
        public void Track_App_Page(string PageNameToTrack, string clientId)
        {
            Bundle bundle = new Bundle();
            firebaseAnalytics.SetCurrentScreen(globalContext, globalContext.Class.Name, PageNameToTrack); 
            bundle.PutString("item_category", "Screen");
            bundle.PutString(FirebaseAnalytics.Param.ItemName, PageNameToTrack);
            firebaseAnalytics.LogEvent(FirebaseAnalytics.Event.ViewItem, bundle);
         }
        public void Track_App_Exception(Exception ExceptionMessageToTrack, bool isFatalException, string clientId )
        {
              // Reports the exception object to Firebase Crash.
              FirebaseCrash.Report(ExceptionMessageToTrack);
          }
    }
}
