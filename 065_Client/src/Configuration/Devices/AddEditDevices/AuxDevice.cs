/*
 * Holds the editable fields of one auxiliary device as a plain mutable object: the server it
 * belongs to, its connection settings, identity and status values, and version numbers. The full
 * constructor is the single place every field is assigned, and the parameterless constructor and
 * Clone both go through it.
 */
namespace Client.Configuration.Devices.AddEditDevices;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Net;
using WindowsClientApi.DeviceHandling.Devices;

/// <summary>
/// Represents the data required to add or edit an auxiliary device.
/// </summary>
public class AuxDevice
{
    /// <summary>
    /// Chains to the full constructor with an empty server id, so even a blank device gets a fresh
    /// DeviceConnection.
    /// </summary>
    public AuxDevice()
        : this((Guid)Telvonex.ClientCommunication.Servers.ServerId.Empty)
    {
    }

    public AuxDevice(
        Guid serverId,
        DeviceConnection? deviceConnection = null,
        string? model = null,
        string? manufacturer = null,
        ApiMode apiMode = default,
        string? macAddress = null,
        string? name = null,
        NetworkStatus networkStatus = default,
        MaintenanceStatus maintenanceStatus = default,
        int? id = null,
        int? deviceVersion = null,
        int? auxDeviceVersion = null,
        Guid clientTag = default,
        ProductType productType = default)
    {
        ServerId = serverId;
        // A null connection is replaced with a new instance, so the constructor never leaves
        // DeviceConnection null.
        DeviceConnection = deviceConnection ?? new();
        Model = model;
        Manufacturer = manufacturer;
        ApiMode = apiMode;
        MacAddress = macAddress;
        Name = name;
        NetworkStatus = networkStatus;
        MaintenanceStatus = maintenanceStatus;
        Id = id;
        DeviceVersion = deviceVersion;
        AuxDeviceVersion = auxDeviceVersion;
        ClientTag = clientTag;
        ProductType = productType;
    }

    public Guid ServerId { get; set; }

    public DeviceConnection DeviceConnection { get; set; }

    public string? Model { get; set; }

    /// <summary>
    /// Manufacturer and ProductType have no setter; they can only be given through the constructor.
    /// </summary>
    public string? Manufacturer { get; }

    public ProductType ProductType { get; }

    public ApiMode ApiMode { get; set; }

    public string? MacAddress { get; set; }

    public string? Name { get; set; }

    public NetworkStatus NetworkStatus { get; set; }

    public MaintenanceStatus MaintenanceStatus { get; set; }

    public bool HasDefaultPassword { get; set; }

    public int? Id { get; set; }

    public int? DeviceVersion { get; set; }

    public int? AuxDeviceVersion { get; set; }

    public Guid ClientTag { get; set; }

    /// <summary>
    /// The copy gets the object returned by DeviceConnection.Clone() rather than the original
    /// connection reference; all other fields are passed to the constructor as they are.
    /// </summary>
    public AuxDevice Clone() => new(
        ServerId,
        (DeviceConnection)DeviceConnection.Clone(),
        Model,
        Manufacturer,
        ApiMode,
        MacAddress,
        Name,
        NetworkStatus,
        MaintenanceStatus,
        Id,
        DeviceVersion,
        AuxDeviceVersion,
        ClientTag,
        ProductType);
}
