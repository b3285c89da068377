/*
 * Holds one option for generated return HTML: whether it includes a sign-out link.
 */
namespace Client.Management.DeviceWarranty.Oauth
{
  public class ReturnHtmlSettings
  {
    public bool IncludeSignOutLink { get; set; }
  }
}
