/*
 * Opens a web page in a client tab titled with the WhatsNew resource. The address combines a fixed
 * root, a fixed product query value and an optional section topic. When no internet connection is
 * reported, it logs a warning and opens nothing.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Net;
using Client.Tabs;

namespace Client.Application.NewsDesk.Private
{
    [SingleInstance]
    internal class NewsDeskService : INewsDeskService
    {
        private const string RootAddress = "https://help.vendor.example";
        private const string ProductFolder = "what-is-new-in-the-product";

        private readonly IInternetAvailabilityService internetAvailabilityService;
        private readonly IOpenTabService openTabService;

        public NewsDeskService(
            IInternetAvailabilityService internetAvailabilityService, 
            IOpenTabService openTabService)
        {
            this.internetAvailabilityService = internetAvailabilityService;
            this.openTabService = openTabService;
        }

        public void OpenNewsDeskTab(string topic = null)
        {
            if (!internetAvailabilityService.IsConnectedToInternet) 
            { 
                Log.Warn($"Failed to open news desk tab, no internet connection"); 
                return; 
            }

            openTabService.OpenWebPage(BuildAddress(topic), Properties.Resources.WhatsNew);
        }

        private static string BuildAddress(string topic)
        {
            var address = $"product={ProductFolder}";
            
            // A null or empty topic leaves out the section parameter: topic "x" yields
            // root?product=<folder>&section=x, while null yields only the product parameter.
            if (!string.IsNullOrEmpty(topic))
            {
                address += $"&section={topic}";
            }

            return $"{RootAddress}?{address}";
        }
    }
}
