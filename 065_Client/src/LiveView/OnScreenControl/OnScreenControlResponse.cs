/*
 * Event args and a notifying holder for a server text response paired with the feature's display
 * name; the service raises them and the overlay view model stores them.
 */
using System;
using Telvonex.UI.Mvvm;

namespace Client.LiveView.OnScreenControl
{
    public class OnScreenControlResponseEventArgs : EventArgs
    {
        public OnScreenControlResponseEventArgs(OnScreenControlResponse response)
        {
            Response = response;
        }

        public OnScreenControlResponse Response { get; set; }
    }

    public class OnScreenControlResponse : Notifier
    {
        public OnScreenControlResponse(string response, string requestName)
        {
            Response = response;
            RequestName = requestName;
        }

        public string Response { get; set; }
        public string RequestName { get; set; }
    }
}
