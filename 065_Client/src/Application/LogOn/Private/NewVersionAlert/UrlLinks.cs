/*
 * Holds the two fixed web addresses used by the version check: the latest-version text file and
 * the product homepage.
 */
namespace Client.Application.LogOn.Private.NewVersionAlert
{
    internal static class UrlLinks
    {
        public static string LatestVersionAtTelvonexWebUrl => "https://www.vendor.example/downloads/device-manager/latest/ver.txt";

        public static string ProductHomepage => "https://www.vendor.example/products/device-manager";
    }
}
