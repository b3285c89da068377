namespace Client.Configuration.ConnectedServices.RemoteAccess
{
    using System;

    /// <summary>
    /// The vendor's web pages for remote access. Their addresses are not in the tree: placeholders in the style of
    /// the other vendor addresses of the client.
    /// </summary>
    internal static class RemoteAccessV2Urls
    {
        private const string MySystemsAddress = "https://mysystems.vendor.example";

        public static string ManageMyTelvonexUsersAddress(string organizationId)
        {
            return $"{MySystemsAddress}/organizations/{Uri.EscapeDataString(organizationId ?? string.Empty)}/users";
        }
    }
}
