/*
 * Client-side model of one device found during discovery, built from a NewDeviceDto and then
 * edited by the install UI. The constructor copies the DTO, picks a display name, and converts the
 * API mode and the encodings through Converter. Snapshot and IsFirmwareVersionSupported are stored
 * through Notifier's Get/Set, while the other properties are plain. Equals decides whether two
 * discovery results are the same device, using the discovery id and, for cameras, the view token.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.MediaStreaming;
using WindowsClientApi.DeviceHandling.Devices;
using Telvonex.Net;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.UserHandling;
using Client.Configuration.Discovery.Private;
using Telvonex.Core.Text;
using WindowsClientApi.Streaming.MediaStreaming;
using System.Windows.Media;

namespace Client.Configuration.Discovery;

public class DiscoveredDevice : Notifier
{
    public DiscoveredDevice(NewDeviceDto device)
    {
        this.DeviceConnection = device.DeviceConnection;
        this.ApiMode = Converter.ToApiMode(device.ApiModeDto);
        this.DiscoveryId = device.DiscoveryId;
        // A fresh Guid is made for each instance, so two objects built from the same DTO still get
        // different identifiers. Equals does not use it.
        this.DeviceIdentifier = Guid.NewGuid();

        this.ErrorStatusDto = device.ErrorStatusDto;
        this.HasMultipleViewAreas  = device.HasMultipleViewAreas;
        this.IsPasswordProtected = device.IsPasswordProtected;
        this.SupportsMotion = device.IsSupportingMotion;
        this.MaxPasswordLength = device.MaxPasswordLength;
        this.PasswordPolicies = device.PasswordPolicies;
        this.Model = device.Model;
        this.Manufacturer = device.Manufacturer;

        this.VideoViewName = device.VideoViewName;

        // Name prefers the proposed name, then the video view name, then the model. A blank
        // proposal with VideoViewName "Area 1" gives "Area 1", and if both are missing, the model
        // is used.
        if (string.IsNullOrEmpty(device.ProposedName))
        {
            this.Name = device.VideoViewName ?? device.Model;
        }
        else
        {
            this.Name = device.ProposedName;
        }

        this.MacAddress = device.MacAddress;
        this.ServerId = (ServerId)device.ServerId;
        this.VideoViewToken = device.VideoViewToken;

        this.ProductType = device.ProductType;
        this.IsCamera = device.IsCamera;
        // There is no snapshot at construction; callers assign one later.
        this.Snapshot = null;

        this.FirmwareVersion = device.FirmwareVersion;
        this.IsFirmwareVersionSupported = device.IsFirmwareSupported;
        this.EmbeddedDevelopmentVersion = device.EmbeddedDevelopmentVersion;
        this.SupportedVideoEncodings = Converter.ToVideoEncoding(device.SupportedVideoEncodings);
        this.AllowOtherSecurityMode = device.AllowOtherSecurityMode;
        this.HttpsOptions = device.HttpsOptions;
    }

    public ServerId ServerId { get; }

    public DeviceConnection DeviceConnection { get; set; }

    public bool IsCamera { get; set; }

    public ProductType ProductType { get; set; }

    public string VideoViewName { get; set; }

    public Guid DeviceIdentifier { get; }

    public DisplayIPAddress DisplayIPAddress
    {
        get
        {
            // O3c connections show MainAddress and others show IpAddress. Both use MainPort and
            // mark the address as HTTPS when the protocol is Https.
            return this.DeviceConnection.IsO3c()
                ? new DisplayIPAddress(this.DeviceConnection.MainAddress, this.DeviceConnection.MainPort, this.DeviceConnection.Protocol == DeviceProtocol.Https)
                : new DisplayIPAddress(this.DeviceConnection.IpAddress, this.DeviceConnection.MainPort, this.DeviceConnection.Protocol == DeviceProtocol.Https);
        }
    }

    public ApiMode ApiMode { get; set; }

    public string DiscoveryId { get; }

    public string MacAddress { get; set; }

    public string Model { get; set; }

    public string Manufacturer { get; set; }

    public bool? IsPasswordProtected { get; set; }

    public int MaxPasswordLength { get; set; }

    public PasswordPolicies PasswordPolicies { get; set; }

    public ErrorStatusDto ErrorStatusDto { get; set; }

    public string Name { get; set; }

    public HttpsOptions HttpsOptions { get; set; }

    public string VideoViewToken { get; set; }

    public bool HasMultipleViewAreas { get; set; }

    public bool SupportsMotion { get; set; }

    public bool SupportsObjectDetection { get; set; }

    public bool SupportsImageHealth { get; set; }

    public IDictionary<RecordingType, string> RecordingTypes { get; set; }

    public RecordingType RecordingType { get; set; }

    public TimeSpan? RetentionTime { get; set; }

    public ImageSource Snapshot
    {
        get => this.Get<ImageSource>();
        set => this.Set(value);
    }

    public string TelemetryName
    {
        get
        {
            // Blank or whitespace models are reported as "Unknown device", so the telemetry name
            // is never empty.
            return string.IsNullOrWhiteSpace(this.Model) ? "Unknown device" : this.Model;
        }
    }

    public string FirmwareVersion { get; set; }

    public bool IsFirmwareVersionSupported
    {
        get => this.Get<bool>();
        set => this.Set(value);
    }

    public string EmbeddedDevelopmentVersion { get; set; }

    /// <summary>
    /// True only for OpenApi devices with several view areas whose token isn't "0".
    /// </summary>
    public bool IsViewArea => this.ApiMode == ApiMode.OpenApi &&
                              this.HasMultipleViewAreas &&
                              this.VideoViewToken != "0";

    public VideoEncoding[] SupportedVideoEncodings { get; set; }

    public bool AllowOtherSecurityMode { get; set; }

    public override string ToString()
    {
        // A null token adds nothing. DiscoveryId "d1" with token "2" gives "DiscoveredCamera
        // d1:2", and with a null token gives "DiscoveredCamera d1".
        var viewArea = this.VideoViewToken == null ? "" : ":" + this.VideoViewToken;
        return Txt.I($"DiscoveredCamera {this.DiscoveryId}{viewArea}");
    }

    public bool Equals(DiscoveredDevice discoveredDevice)
    {
        var deviceEquals = false;
        // Discovery ids are matched only when both are non-blank. Otherwise a warning is logged
        // and the match starts as false.
        if (!string.IsNullOrWhiteSpace(this.DiscoveryId) && !string.IsNullOrWhiteSpace(discoveredDevice?.DiscoveryId))
        {
            deviceEquals = this.DiscoveryId == discoveredDevice.DiscoveryId;
        }
        else
        {
            Log.Warn("Missing discovery id when comparing discovered devices.");
        }

        // When either side has invalid credentials or the other device isn't a camera, the
        // discovery id decides alone.
        if (this.ErrorStatusDto.HasInvalidCredentials ||
            discoveredDevice.ErrorStatusDto.HasInvalidCredentials ||
            !discoveredDevice.IsCamera)
        {
            return deviceEquals;
        }

        // For cameras the view token must also match, except that a null token on this side
        // matches any token. Equal ids with this token null give true even if the other token is
        // "3".
        return deviceEquals && (this.VideoViewToken == null || this.VideoViewToken == discoveredDevice.VideoViewToken);
    }
}
