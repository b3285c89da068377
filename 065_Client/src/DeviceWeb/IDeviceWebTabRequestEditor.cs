/*
 * Request editor contract extended with a settable endpoint URI and a Guid authorization key.
 */
using System;
using Client.Common.UI.Controls.Web;

namespace Client.DeviceWeb
{
    public interface IDeviceWebTabRequestEditor : IRequestEditor
    {
        Uri EndpointUri { get; set; }
        Guid AuthorizationKey { get; set; }

    }
}
