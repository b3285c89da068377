/*
 * Notifier that pairs a response text with the name of the request it answers.
 */
using Telvonex.UI.Mvvm;

namespace Client.Views.OnScreenControl
{
    public class OnScreenControlResponse(string response, string requestName) : Notifier
    {
        public string Response { get; set; } = response;

        public string RequestName { get; set; } = requestName;
    }
}
