/*
 * Holds one audio device entry for the media profile configuration view, built either from loose
 * values or from an AudioDeviceDto. The first constructor derives Id: a device with a selected
 * internal speaker device keeps its device id, a device with an audio source gets a combined hash
 * of device and source, and any other device keeps its device id. DeviceId always holds the raw
 * id, so several entries for one device can share DeviceId while differing in Id. Name and
 * ServerName stay settable after construction.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI.ConfigurationView
{
    internal class AudioDeviceViewModel
    {
        public AudioDeviceViewModel(int deviceId, string name, Guid serverId, bool hasMicrophone, SpeakerSupportDto speakerSupport, int? audioSource, string? model = null, string? macAddress = null, InternalSpeakerDevice selectedInternalSpeakerDevice = null)
        {
            SelectedInternalSpeakerDevice = selectedInternalSpeakerDevice;
            if (selectedInternalSpeakerDevice != null)
            {
                //Special id handling for internal speaker devices
                Id = deviceId;
            }
            else if (audioSource.HasValue)
            {
                Id = CombineDeviceAndSourceId(deviceId, audioSource.Value);
            }
            else
            {
                Id = deviceId;
            }

            DeviceId = deviceId;
            Name = name;
            HasMicrophone = hasMicrophone;
            SpeakerSupport = speakerSupport;
            ServerId = (ServerId)serverId;
            AudioSource = audioSource;
            Model = model;
            MacAddress = macAddress;
        }

        public AudioDeviceViewModel(AudioDeviceDto dto)
        {
            Id = dto.Id;
            DeviceId = dto.Id;
            Name = dto.Name;
            HasMicrophone = dto.HasMicrophone;
            SpeakerSupport = dto.SpeakerSupport;
            ServerId = (ServerId)((Dto)dto).ServerId;
            // Sets -1, not null, so AudioSource.HasValue is true for DTO-built entries even though
            // their Id is the plain DTO id rather than a combined one.
            AudioSource = -1;
            Model = dto.Model;
            MacAddress = dto.MacAddress;
        }

        public int Id { get; }

        public int DeviceId { get; }

        public string Name { get; set; }

        public ServerId ServerId { get; }

        public string ServerName { get; set; }

        public bool HasMicrophone { get; }

        public SpeakerSupportDto SpeakerSupport { get; }

        public int? AudioSource { get; }

        public string? Model { get; }

        public string? MacAddress { get; }

        public InternalSpeakerDevice SelectedInternalSpeakerDevice { get; }

        /// <summary>
        /// HashCode.Combine uses a per-process random seed, so the combined Id is only stable
        /// within one run and must not be stored or compared across sessions; distinct pairs can
        /// also collide.
        /// </summary>
        public static int CombineDeviceAndSourceId(int deviceId, int audioSource)
        {
            return HashCode.Combine(deviceId, audioSource);
        }
    }
}
