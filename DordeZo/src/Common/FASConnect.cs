/*
 * Static wrappers pass page, event and exception tracking to whichever IFAService implementation
 * the Xamarin.Forms DependencyService resolves, forwarding each argument unchanged.
 */
using System;

using Xamarin.Forms;
using DordeZo.Interface;

namespace DordeZo.Common
{
    public class FASConnect
    {

        /// <summary>
        /// The constructor does nothing, because every member is static.
        /// </summary>
        public FASConnect()
        {

        }
        public static void Track_App_Page(string PageNameToTrack,string clientID)
        {

            // The service is resolved anew on each call, and nothing is cached between calls.
            DependencyService.Get<IFAService>().Track_App_Page(PageNameToTrack, clientID);
        }

         public static void Track_App_Event(string GAEventCategory,string EventToTrack,string clientID)
         {
             DependencyService.Get<IFAService>().Track_App_Event(GAEventCategory, EventToTrack, clientID);
         }

         public static void Track_App_Exception(Exception ExceptionMessageToTrack, bool isFatalException, string clientID)
         {
             DependencyService.Get<IFAService>().Track_App_Exception(ExceptionMessageToTrack, isFatalException, clientID);

         }
    }
}
