/*
 * Builds two fixed WebPageModel instances entirely from literal values. Both use ServerId.Empty, a
 * loopback address on port 8081, the same access token literal and a beta flag of true. They
 * differ in numeric id, path, caption, title, description, category and presentation place.
 */
using Telvonex.ClientCommunication.Servers;
using System;

namespace Client.Common.Cache.WebPagePlugins.Data
{
    internal static class WebPageModelHardCodedDataProvider
    {
        internal static WebPageModel CreateWebPageModelForHardwareConfigurationPage()
        {
            var webPageId = new WebPageId(1, ServerId.Empty);
            var webAppUri = new Uri("http://127.0.0.1:8081/webapp/doorconfig/");
            var webAppAccessToken = "t12345678910";
            var caption = "access_control_hardware_config_item";
            var title = "Door Configuration";
            var description = "Configure doors and zones.";
            var category = "Access Control";
            var isBeta = true;

            // Arguments are positional, so their order must match the WebPageModel constructor;
            // swapping two string fields would still compile.
            var webPageModel = new WebPageModel(
                webPageId,
                webAppUri,
                webAppAccessToken,
                caption,
                title,
                description,
                category,
                isBeta,
                PresentationPlace.ConfigurationPage);

            return webPageModel;
        }

        internal static WebPageModel CreateWebPageModelForAccessManagementTab()
        {
            // Id 2 keeps this page distinct from the configuration page's id 1 under the same
            // empty server.
            var webPageId = new WebPageId(2, ServerId.Empty);
            var webAppUri = new Uri("http://127.0.0.1:8081/webapp/accessmanagement/");
            var webAppAccessToken = "t12345678910";
            var caption = "access_control_access_management_item";
            var title = "Access Management";
            // Description and category are passed as empty strings, not null.
            var description = "";
            var category = ""; 
            var isBeta = true;

            var webPageModel = new WebPageModel(
                webPageId,
                webAppUri,
                webAppAccessToken,
                caption,
                title,
                description,
                category,
                isBeta,
                PresentationPlace.Tab);

            return webPageModel;
        }
    }
}
