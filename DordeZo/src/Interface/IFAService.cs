/*
 * Platform contract behind FASConnect, whose implementations receive page, event and exception
 * tracking calls, each tagged with a client ID.
 */
using System;

namespace DordeZo.Interface
{
    public interface IFAService
    {
        void Track_App_Page(string PageNameToTrack, string clientID);
        void Track_App_Event(string GAEventCategory,string EventToTrack, string clientID);
        void Track_App_Exception(Exception ExceptionMessageToTrack, bool isFatalException, string clientID);
    }
}
