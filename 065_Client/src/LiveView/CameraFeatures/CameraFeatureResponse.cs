/*
 * Pairs a response text with the name of its request; plain auto-properties, so setters raise no
 * notification here.
 */
using Telvonex.UI.Mvvm;

namespace Client.LiveView.CameraFeatures
{
  public class CameraFeatureResponse : Notifier
  {
    public CameraFeatureResponse(string response, string requestName)
    {
      Response = response;
      RequestName = requestName;
    }

    public string Response { get; set; }
    public string RequestName { get; set; }
  }
}
