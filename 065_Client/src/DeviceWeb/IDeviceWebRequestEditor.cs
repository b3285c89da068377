namespace Client.DeviceWeb;

using System;
using Client.Common.UI.Controls.Web;

/// <summary>
/// Request editor carrying a device endpoint and authorization key, able to correct endpoint URIs.
/// </summary>
public interface IDeviceWebRequestEditor : IRequestEditor
{
    Uri EndpointUri { get; set; }

    Guid AuthorizationKey { get; set; }

    bool TryGetCorrectedEndpointUri(Uri uri, out Uri correctedUri);
}
