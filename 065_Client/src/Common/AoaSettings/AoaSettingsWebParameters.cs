/*
 * Checks and captures, once at construction, what is needed to reach a relative scenario page on a
 * camera device's web address: the scenario path, the base address, the server and device ids, a
 * title and the camera name. Bad input throws ArgumentException before any property is set, so
 * each instance holds a relative scenario Uri and a non-blank base address.
 */
using Telvonex.ClientCommunication.Servers;
using System;
using Client.Common.Cameras.Data;
using System.Diagnostics.CodeAnalysis;
using Client.Management.Common.Devices;
using System.Xml.Serialization;

namespace Client.Common.AoaSettings;

public sealed class AoaSettingsWebParameters
{
    public AoaSettingsWebParameters([NotNull] CameraModel cameraModel,
                                    Uri relativeScenarioUri,
                                    string title)
    {
        if (relativeScenarioUri.IsAbsoluteUri)
        {
            throw new ArgumentException("ScenarioUri must be relative", nameof(relativeScenarioUri));
        }

        var webAddress = cameraModel.Device.GetWebAddress();
        if (string.IsNullOrWhiteSpace(webAddress))
        {
            throw new ArgumentException($"Camera #{cameraModel.Id} ({cameraModel.Name}) does not contain web address to camera.", nameof(cameraModel));
        }

        this.Title = title;
        this.RelativeScenarioUri = relativeScenarioUri;
        this.ServerId = cameraModel.ServerId;
        this.WebDeviceId = cameraModel.Device.Id;
        // new Uri(string) throws UriFormatException unless the address parses as an absolute URI.
        this.BaseWebUri = new Uri(webAddress);
        this.CameraName = cameraModel.Name;
    }
    public Uri RelativeScenarioUri { get; }

    public ServerId ServerId { get; }

    public int? WebDeviceId { get; }

    public Uri BaseWebUri { get; }

    public string Title { get; }

    public string CameraName { get; }
}
