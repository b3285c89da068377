/*
 * Represents a selectable audio source for a camera media profile, identified by an id, an
 * optional server, and either an audio source number or an internal speaker device. Equality and
 * hashing combine these identity fields so instances can be compared in lists. Name, Model and
 * MacAddress feed text filtering, and ToString adds the server name in multi-server mode.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.ServerManagement;
using static CA.Core.Properties.ResourcesExtension;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI;

public class AudioSourceViewModel : IEquatable<AudioSourceViewModel>, IFilterable
{
    /// <summary>
    /// These reserved negative ids mark special choices rather than a concrete device.
    /// </summary>
    public const int BuiltInAudioId = -1;

    public const int NoAudioId = -2;

    public const int KeepAudioSettingsId = -3;

    /// <summary>
    /// A lazily built shared instance that uses KeepAudioSettingsId for both id and device id,
    /// exposed as NullSource. It equals any instance with that id, no server, no internal speaker
    /// and no audio source.
    /// </summary>
    private static readonly Lazy<AudioSourceViewModel> NullAudioSource = new(
        () => new AudioSourceViewModel(KeepAudioSettingsId, KeepAudioSettingsId, string.Empty)
    );

    private readonly bool isMultiServer;

    private readonly string? serverName;

    /// <summary>
    /// Model and MacAddress fall back to empty strings when null, so filtering never receives null
    /// for them.
    /// </summary>
    public AudioSourceViewModel(int id, int deviceId, string name, bool isMultiServer = false, ServerId? serverId = null, string? serverName = null, int? audioSource = null, string? model = null, string? macAddress = null, InternalSpeakerDevice? internalSpeakerDevice = null)
    {
        Id = id;
        DeviceId = deviceId;
        Name = name;
        ServerId = serverId;
        this.serverName = serverName;
        this.isMultiServer = isMultiServer;
        AudioSource = audioSource;
        Model = model ?? string.Empty;
        MacAddress = macAddress ?? string.Empty;
        InternalSpeakerDevice = internalSpeakerDevice;
    }

    public static AudioSourceViewModel NullSource => NullAudioSource.Value;

    public int Id { get; }

    public int DeviceId { get; }

    public string Name { get; }

    public ServerId? ServerId { get; }

    public int? AudioSource { get; }

    /// <summary>
    /// Settable and not part of equality or hashing.
    /// </summary>
    public string? DisplayAudioSource { get; set; }

    public string Model { get; }

    public string MacAddress { get; }
    
    public InternalSpeakerDevice? InternalSpeakerDevice { get; }

    /// <summary>
    /// Handles nulls before delegating: null equals null, a null left with a non-null right is
    /// false, and a non-null left defers to Equals, which returns false for a null right.
    /// </summary>
    public static bool operator ==(AudioSourceViewModel left, AudioSourceViewModel right)
    {
        if (left is null && right is null)
        {
            return true;
        }

        if (left is null)
        {
            return false;
        }

        return left.Equals(right);
    }

    public static bool operator !=(AudioSourceViewModel left, AudioSourceViewModel right)
    {
        return !(left == right);
    }

    public bool Equals(AudioSourceViewModel? other)
    {
        
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }
        // When both server ids are null only Id is compared; otherwise both Id and ServerId must
        // match.
        bool isIdEqual = (ServerId is null && other.ServerId is null)
                       ? Id == other.Id
                       : Id == other.Id && ServerId.Equals(other.ServerId);
        
        if (!isIdEqual)
            return false;
        // If either side has an internal speaker device, both the device id and the selected
        // output id must match, with a missing device comparing as null, and AudioSource is
        // ignored. Otherwise AudioSource decides.
        if (InternalSpeakerDevice != null || other.InternalSpeakerDevice != null)
        {
            return InternalSpeakerDevice?.SpeakerInternalDeviceId == other.InternalSpeakerDevice?.SpeakerInternalDeviceId
                   && InternalSpeakerDevice?.SelectedSpeakerInternalOutputId == other.InternalSpeakerDevice?.SelectedSpeakerInternalOutputId;
        }

        return AudioSource == other.AudioSource;
    }

    public override bool Equals(object? obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Requires an exact runtime type match, so an instance of a derived type never equals this
        // one through object.Equals.
        if (obj.GetType() != GetType())
        {
            return false;
        }

        return Equals((AudioSourceViewModel)obj);
    }

    public override string ToString()
    {
        // For example, name Mic on server North in multi-server mode gives "Mic (North)";
        // otherwise only Name is shown.
        return isMultiServer && serverName != null ? FormatUI("{0} ({1})", Name, serverName) : Name;
    }

    public override int GetHashCode()
    {
        if (InternalSpeakerDevice == null)
        {
            // The hash follows the same branch as Equals: AudioSource without an internal speaker
            // device, and the device's two ids with one.
            return HashCode.Combine(Id, ServerId, Name, AudioSource); 
        }

        return HashCode.Combine(
            Id,
            ServerId,
            Name,
            InternalSpeakerDevice.SpeakerInternalDeviceId,
            InternalSpeakerDevice.SelectedSpeakerInternalOutputId);
    }

    /// <summary>
    /// These are the values searched when filtering lists of sources.
    /// </summary>
    public object[] GetFilterableObjects()
    {
        return new object[]
        {
            Name,
            Model,
            MacAddress,
        };
    }
}
