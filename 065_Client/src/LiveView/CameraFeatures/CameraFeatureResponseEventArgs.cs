/*
 * Carries one CameraFeatureResponse, unchanged, as the payload of an event argument.
 */
using System;

namespace Client.LiveView.CameraFeatures
{
  public class CameraFeatureResponseEventArgs : EventArgs
  {
    public CameraFeatureResponseEventArgs(CameraFeatureResponse response)
    {
      Response = response;
    }

    public CameraFeatureResponse Response { get; set; }
  }
}
