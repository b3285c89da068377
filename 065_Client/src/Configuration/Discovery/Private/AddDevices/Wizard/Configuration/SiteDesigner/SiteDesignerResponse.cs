/*
 * Holds a raw response string together with a flag for the old response type, set once through the
 * constructor and read-only afterwards.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    public class SiteDesignerResponse
    {
        public SiteDesignerResponse(string response, bool isOldResponseType = false)
        {
            Response = response;
            IsOldResponseType = isOldResponseType;
        }

        public string Response { get; }
        public bool IsOldResponseType { get; }
    }
}
