using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Management.Common.Devices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using WindowsClientApi;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI.ConfigurationView
{
    /// <summary>
    /// This class is used to help with logic related to audio in the camera stream settings view.
    /// </summary>
    internal static class StreamingProfilesAudioHelper
    {
        /// <summary>
        /// Get/create list of microphones for the microphone usage combo box.
        /// </summary>
        /// <param name="configurations">The configurations of the currently selected cameras</param>
        /// <param name="externalAudioDevices">External audio devices on the same server as the configurations</param>
        /// <param name="devices">The observable device collection containing cameras</param>
        /// <param name="isMultiServer">Used to determine if the UI should show server names</param>
        /// <param name="includeNullSource">If set to true, the result will contain a "null source", which corresponds to audio disabled (null).</param>
        /// <param name="includeBuiltInAudio">Whether to include built-in audio dropdown item</param>
        /// <returns>A list of view models representing available microphones</returns>
        public static IEnumerable<AudioSourceViewModel> GetMicrophones(
            IReadOnlyList<MediaProfileConfigurationsDto> configurations,
            IReadOnlyList<AudioDeviceDto> externalAudioDevices,
            ObservableDeviceCollection? devices,
            bool isMultiServer,
            bool includeNullSource,
            bool includeBuiltInAudio = true)
        {
            // Built-in is offered when at least one selected camera has its own microphone.
            var hasBuiltInAudio = includeBuiltInAudio && configurations.Any(configuration => configuration.AudioCapabilities?.HasCameraMicrophone == true);
            // One entry per pair of device and audio source. Null means no internal speaker.
            var microphones = externalAudioDevices
                .Where(audioDevice => audioDevice.HasMicrophone)
                .SelectMany(audioDevice => audioDevice.AudioSources, (audioDevice, audioSource) => new AudioDeviceViewModel(
                    audioDevice.Id, GetCameraNames(audioDevice, devices), audioDevice.ServerId, audioDevice.HasMicrophone,
                    audioDevice.SpeakerSupport, audioSource, audioDevice.Model, audioDevice.MacAddress, null));

            return CreateCameraAudioViewModels(microphones.ToList(), hasBuiltInAudio, Resources.CameraAudiService_CameraMicrophone, isMultiServer, includeNullSource).ToList();
        }

        /// <summary>
        /// Get/create list of speakers for the speaker usage combo box.
        /// </summary>
        /// <param name="configurations">The configurations of the currently selected cameras</param>
        /// <param name="externalAudioDevices">External audio devices on the same server as the configurations</param>
        /// <param name="devices">The observable device collection containing cameras</param>
        /// <param name="isMultiServer">Used to determine if the UI should show server names</param>
        /// <param name="includeNullSource">If set to true, the result will contain a "null source", which corresponds to audio disabled (null).</param>
        /// <param name="selectedCameras">The selected cameras</param>
        /// <param name="includeBuiltInAudio">Whether to include built-in audio dropdown item</param>
        /// <returns>A list of view models representing available speakers</returns>
        public static IEnumerable<AudioSourceViewModel> GetSpeakers(
            IReadOnlyList<MediaProfileConfigurationsDto> configurations,
            IReadOnlyList<AudioDeviceDto> externalAudioDevices,
            ObservableDeviceCollection? devices,
            bool isMultiServer,
            bool includeNullSource,
            IReadOnlyList<CameraStreamingViewModel>? selectedCameras,
            bool includeBuiltInAudio = true)
        {
            // Built-in is offered when any selected camera reports speaker support other than
            // unknown.
            var hasBuiltInAudio = includeBuiltInAudio &&
                                  configurations.Any(c => IsSpeakerSupported(c.AudioCapabilities?.SpeakerSupport));
            if (selectedCameras?.Any(d =>
                    HasInternalSpeakerSelection(d.MediaProfileConfigurationsDto?.SelectedInternalSpeakerDevice)) ==
                true)
            {
                // This disables the Speaker device dropdown if at least one camera has selected internal speaker device, because this is a reconfiguration,
                // and we do not want to lose the currently selected internal speaker.
                hasBuiltInAudio = false;
            }

            // External speakers are named after the cameras of the same device when that device is
            // in the collection.
            var audioDevicesWithSpeakerSupport = externalAudioDevices
                .Where(device => IsSpeakerSupported(device.SpeakerSupport))
                .Select(audioDevice => new AudioDeviceViewModel(audioDevice)
                { Name = GetCameraNames(audioDevice, devices) }).ToList();

            var speakerList = new List<AudioDeviceViewModel>();
            // Counter for internal speaker ids that are not numeric.
            var device10Counter = 0;
            foreach (var audioDevice in externalAudioDevices)
            {
                var internalSpeakerDevices = audioDevice.InternalSpeakerDevices;
                // Devices without audio sources or internal speakers add no internal-output
                // entries.
                if (audioDevice.AudioSources == null || internalSpeakerDevices == null)
                {
                    continue;
                }

                foreach (var speakerDevice in internalSpeakerDevices)
                {
                    if (speakerDevice.SpeakerInternalOutputIds == null)
                    {
                        continue;
                    }

                    // One entry per output, so a device with two outputs gives two entries with
                    // the same id.
                    foreach (var speakerInternalOutputId in speakerDevice.SpeakerInternalOutputIds)
                    {
                        // Internal device ids that don't parse as integers get an id from a
                        // counter shared across every device in this loop, so two such entries get
                        // 0 and 1 in encounter order.
                        var id = int.TryParse(speakerDevice.SpeakerInternalDeviceId, out var deviceId)
                            ? deviceId
                            : device10Counter++;

                        speakerList.Add(new AudioDeviceViewModel(
                            audioDevice.Id,
                            $"{audioDevice.Name} - " +
                            $" {Resources.StreamingProfiles_InternalOutput} {speakerInternalOutputId}", audioDevice.ServerId,
                            audioDevice.HasMicrophone, audioDevice.SpeakerSupport, id,
                            audioDevice.Model, audioDevice.MacAddress,
                            new InternalSpeakerDevice(speakerDevice.SpeakerInternalDeviceId, speakerInternalOutputId)));
                    }
                }
            }

            foreach (var audioDevice in audioDevicesWithSpeakerSupport)
            {
                // A device that already produced internal-output entries is not listed again as a
                // plain speaker. Its speaker is chosen only through one of its outputs.
                if (!speakerList.Any(viewModel => viewModel.Id == audioDevice.Id))
                {
                    speakerList.Add(new AudioDeviceViewModel(audioDevice.Id, audioDevice.Name, (Guid)audioDevice.ServerId, audioDevice.HasMicrophone, audioDevice.SpeakerSupport, audioDevice.AudioSource, audioDevice.Model, audioDevice.MacAddress, null));
                }
            }

            return CreateCameraAudioViewModels(speakerList, hasBuiltInAudio, Resources.CameraAudiService_CameraSpeaker, isMultiServer, includeNullSource).ToList();
        }

        /// <summary>
        /// Get/create list of microphones and try to map display names when more than one audio source exists from the same microphone.
        /// </summary>
        /// <param name="configurations">The configurations of the currently selected cameras</param>
        /// <param name="externalAudioDevices">External audio devices on the same server as the configurations</param>
        /// <param name="devices">The observable device collection containing cameras</param>
        /// <param name="isMultiServer">Used to determine if the UI should show server names</param>
        /// <param name="includeNullSource">If set to true, the result will contain a "null source", which corresponds to audio disabled (null).</param>
        /// <param name="includeBuiltInAudio">Whether to include built-in audio dropdown item</param>
        /// <returns>A list of view models representing available microphones</returns>
        public static IEnumerable<AudioSourceViewModel> GetProcessedMicrophones(
            IReadOnlyList<MediaProfileConfigurationsDto> configurations,
            IReadOnlyList<AudioDeviceDto> externalAudioDevices,
            ObservableDeviceCollection? devices,
            bool isMultiServer,
            bool includeNullSource,
            bool includeBuiltInAudio = false)
        {
            // Materialised first because the display labels set next are written onto these same
            // instances, which are then returned.
            var microphones = GetMicrophones(configurations, externalAudioDevices, devices, isMultiServer, includeNullSource, includeBuiltInAudio).ToList();
            MapDisplayMicrophoneAudioSource(microphones);

            return microphones;
        }

        /// <summary>
        /// Get/create list of speakers and try to map display names when more than one internal speaker device exists.
        /// </summary>
        /// <param name="configurations">The configurations of the currently selected cameras</param>
        /// <param name="externalAudioDevices">External audio devices on the same server as the configurations</param>
        /// <param name="devices">The observable device collection containing cameras</param>
        /// <param name="isMultiServer">Used to determine if the UI should show server names</param>
        /// <param name="includeNullSource">If set to true, the result will contain a "null source", which corresponds to audio disabled (null).</param>
        /// <param name="selectedCameras">The selected cameras</param>
        /// <param name="includeBuiltInAudio">Whether to include built-in audio dropdown item</param>
        /// <returns>A list of view models representing available speakers</returns>
        public static IEnumerable<AudioSourceViewModel> GetProcessedSpeakers(
            IReadOnlyList<MediaProfileConfigurationsDto> configurations,
            IReadOnlyList<AudioDeviceDto> externalAudioDevices,
            ObservableDeviceCollection? devices,
            bool isMultiServer,
            bool includeNullSource,
            IReadOnlyList<CameraStreamingViewModel>? selectedCameras,
            bool includeBuiltInAudio = false)
        {
            var speakers = GetSpeakers(configurations, externalAudioDevices, devices, isMultiServer, includeNullSource, selectedCameras, includeBuiltInAudio).ToList();
            MapDisplaySpeakerAudioSource(speakers);

            return speakers;
        }

        /// <summary>
        /// Gets the microphone usages of the microphone usage combo box.
        /// </summary>
        /// <param name="includeKeepCurrentSettings">If (some) cameras have different microphone usages</param>
        /// <param name="selectedMicrophoneIsExternal">If the selected microphone is an external microphone</param>
        /// <param name="recordingSupportsExternalAudio">If at least one camera supports external audio recording</param>
        /// <returns>A list of all available microphone usages</returns>
        public static IEnumerable<MicrophoneUsageItem> GetMicrophoneUsages(bool selectedMicrophoneIsExternal, bool recordingSupportsExternalAudio, bool includeKeepCurrentSettings)
        {
            // Live view is always available. The recording choices are not when an external
            // microphone is selected and recording can't take external audio.
            yield return new MicrophoneUsageItem(MicrophoneUsageType.LiveViewAndRecordings, !selectedMicrophoneIsExternal || recordingSupportsExternalAudio);
            yield return new MicrophoneUsageItem(MicrophoneUsageType.LiveView, true);
            yield return new MicrophoneUsageItem(MicrophoneUsageType.Recordings, !selectedMicrophoneIsExternal || recordingSupportsExternalAudio);
            if (includeKeepCurrentSettings)
            {
                yield return new MicrophoneUsageItem(MicrophoneUsageType.KeepCurrentSettings, true);
            }
        }

        /// <summary>
        /// Get Common Current Microphone
        /// </summary>
        /// <param name="microphones">List of Available Microphones</param>
        /// <param name="configurations">List of DTO Configurations</param>
        /// <param name="selectedCameras">List of Selected Cameras</param>
        /// <param name="selectedMicrophone">Selected Microphone</param>
        /// <returns>Audio Source View Model</returns>
        public static AudioSourceViewModel GetCommonCurrentMicrophone(
            IReadOnlyList<AudioSourceViewModel> microphones,
            IReadOnlyList<MediaProfileConfigurationsDto> configurations,
            IReadOnlyList<CameraStreamingViewModel> selectedCameras,
            AudioSourceViewModel? selectedMicrophone)
        {
            // Starts at the null source. It stays there when cameras differ in device or only some
            // use the microphone.
            var viewModelId = AudioSourceViewModel.NullSource.Id;
            var deviceIds = selectedCameras.Select(c => c.Camera.Device.Id).ToList();
            // True when every camera uses the microphone for live view, recording or both.
            var allHasMicrophoneUsageChecked = configurations.All(currentConfiguration => currentConfiguration.LiveViewAudio || currentConfiguration.RecordAudio);

            var distinctMicrophoneAudioSources = configurations.Select(currentConfiguration => currentConfiguration.MicrophoneAudioSource).Distinct().ToList();
            var distinctMicrophoneDeviceIds = configurations.Select(currentConfiguration => currentConfiguration.MicrophoneDeviceId).Distinct().ToList();

            // A shared device only counts when every camera uses the microphone. A shared null
            // device id becomes -1, the built-in entry.
            if (allHasMicrophoneUsageChecked && distinctMicrophoneDeviceIds.Count == 1)
            {
                viewModelId = distinctMicrophoneDeviceIds.First().GetValueOrDefault(-1);
            }
            else if (!configurations.Any(c => c.LiveViewAudio || c.RecordAudio))
            {
                // if microphone is not used for any camera
                viewModelId = -2;
            }

            // The audio source is kept only when all cameras agree. Otherwise it is null, and
            // FindMicrophone matches on the device alone.
            int? audioSource = distinctMicrophoneAudioSources.Count == 1 ? distinctMicrophoneAudioSources.First() : null;
            // A single camera whose own device is the selected microphone is shown as built-in.
            // This overrides the shared-device result above.
            if (deviceIds.Count == 1 && selectedMicrophone != null && deviceIds.First() == selectedMicrophone.DeviceId)
            {
                viewModelId = -1;
            }

            return FindMicrophone(microphones, viewModelId, audioSource);
        }

        public static AudioSourceViewModel GetCommonCurrentSpeaker(
            IReadOnlyList<AudioSourceViewModel> speakers,
            IReadOnlyList<CameraStreamingViewModel>? selectedCameras)
        {
            // With no selection, the null source is shown.
            if (selectedCameras == null || selectedCameras.Count == 0)
            {
                return AudioSourceViewModel.NullSource;
            }

            // Built-in is recognised by the speaker device id being the camera's own device id,
            // which is what GetSpeakerDeviceId stores for -1. Cameras with an internal output
            // selected don't count. The result is null when the list has no -1 entry.
            if (selectedCameras.All(camera => camera.MediaProfileConfigurationsDto?.SpeakerDeviceId != null && camera.MediaProfileConfigurationsDto.SpeakerDeviceId == camera.Camera.Device.Id && !HasInternalSpeakerSelection(camera.MediaProfileConfigurationsDto.SelectedInternalSpeakerDevice)))
            {
                // If all selected cameras don't have internal speakers to be used and speaker is the same as the camera.
                return speakers.FirstOrDefault(speaker => speaker.Id == -1);
            }

            var distinctSpeakerDeviceIds = selectedCameras
                .Select(c => c.MediaProfileConfigurationsDto?.SpeakerDeviceId)
                .Distinct()
                .ToList();

            // check so only one internal speaker is used
            if (distinctSpeakerDeviceIds.Count == 1)
            {
                // if any internal speaker input is changed use no speaker
                if (selectedCameras
                        .Select(c => new { c.MediaProfileConfigurationsDto?.SelectedInternalSpeakerDevice?.SpeakerInternalDeviceId, c.MediaProfileConfigurationsDto?.SelectedInternalSpeakerDevice?.SelectedSpeakerInternalOutputId})
                        .Distinct().ToList().Count > 1)
                {
                    return AudioSourceViewModel.NullSource;
                }
            }

            // Cameras on different speaker devices show the null source. A set id mixed with an
            // unset one counts as different, so {5, null} gives a count of 2.
            if (distinctSpeakerDeviceIds.Count > 1)
            {
                return AudioSourceViewModel.NullSource;
            }

            // From here every camera shares one speaker device id, possibly null, and one internal
            // selection, so the first camera stands for all.
            var firstSelectedCamera = selectedCameras.First();
            var cameraSpeakerDeviceId = firstSelectedCamera.MediaProfileConfigurationsDto?.SpeakerDeviceId;
            var selectedInternalSpeakerDevice = firstSelectedCamera.MediaProfileConfigurationsDto?.SelectedInternalSpeakerDevice;

            if (selectedInternalSpeakerDevice != null)
            {
                // select internal speaker
                var internalMatch = speakers.FirstOrDefault(s =>
                    s.InternalSpeakerDevice?.SpeakerInternalDeviceId == selectedInternalSpeakerDevice.SpeakerInternalDeviceId &&
                    s.InternalSpeakerDevice?.SelectedSpeakerInternalOutputId == selectedInternalSpeakerDevice.SelectedSpeakerInternalOutputId &&
                    s.DeviceId == cameraSpeakerDeviceId);

                if (internalMatch != null)
                {
                    return internalMatch;
                }
            }

            // Also reached when the stored internal output is no longer listed. It then falls back
            // to the first entry with the same device id.
            var externalMatch = speakers.FirstOrDefault(s => s.DeviceId == cameraSpeakerDeviceId);

            if (selectedCameras.Count > 1 && externalMatch == null && distinctSpeakerDeviceIds.Count > 1)
            {
                // in the multiple camera scenario if more then one internal devices, null source should be selected
                return AudioSourceViewModel.NullSource;
            }

            // Without an entry for the device, the None entry (-2) is shown.
            return externalMatch ?? speakers.FirstOrDefault(s => s.Id == -2);
        }

        /// <summary>
        /// Get Common Current Microphone Usage
        /// </summary>
        /// <param name="configurations">List of DTO Configurations</param>
        /// <returns>Microphone Usage Type</returns>
        public static MicrophoneUsageType GetCommonCurrentMicrophoneUsage(IReadOnlyList<MediaProfileConfigurationsDto> configurations)
        {
            // An empty list yields live view and recordings, since All is true on no items.
            if (configurations.All(c => c.LiveViewAudio && c.RecordAudio))
            {
                return MicrophoneUsageType.LiveViewAndRecordings;
            }

            if (configurations.All(c => c.LiveViewAudio) && !configurations.Any(c => c.RecordAudio))
            {
                return MicrophoneUsageType.LiveView;
            }

            if (configurations.All(c => c.RecordAudio) && !configurations.Any(c => c.LiveViewAudio))
            {
                return MicrophoneUsageType.Recordings;
            }

            // Mixed cameras, for example one live view only and one recordings only, give keep
            // current settings. None is never returned here.
            return MicrophoneUsageType.KeepCurrentSettings;
        }

        /// <summary>
        /// Get New Live View Audio
        /// </summary>
        /// <param name="configuration">Configuration DTO</param>
        /// <param name="selectedMicrophoneUsage">Selected Microphone Type</param>
        /// <param name="microphoneSource">Microphone Source View Model</param>
        /// <returns>Whether Live View Audio is set to True or False</returns>
        public static bool GetNewLiveViewAudio(MediaProfileConfigurationsDto? configuration, MicrophoneUsageType selectedMicrophoneUsage, AudioSourceViewModel microphoneSource)
        {
            if (selectedMicrophoneUsage == MicrophoneUsageType.LiveViewAndRecordings ||
                selectedMicrophoneUsage == MicrophoneUsageType.LiveView)
            {
                // The camera has no microphone of its own, so choosing built-in turns nothing on.
                // It only keeps audio that was already on in some form.
                if (configuration.AudioCapabilities.HasCameraMicrophone == false && microphoneSource.Id == -1)
                {
                    return configuration.LiveViewAudio || configuration.RecordAudio;
                }
                // Audio already used for live view or recording stays on. Otherwise it turns on
                // only when a real source is chosen, not None or the null source.
                return configuration.LiveViewAudio || configuration.RecordAudio || (microphoneSource.Id != -2 &&
                    microphoneSource != AudioSourceViewModel.NullSource);
            }

            // Keep current settings on a camera whose microphone is fully off, with a real source
            // chosen, turns the usage on.
            if (ShouldSetDefaultMicrophoneUsage(configuration, selectedMicrophoneUsage, microphoneSource))
            {
                return true;
            }

            // Keep current settings preserves the old flag. Any other usage that excludes live
            // view turns it off.
            return selectedMicrophoneUsage == MicrophoneUsageType.KeepCurrentSettings &&
                   configuration.LiveViewAudio;
        }

        /// <summary>
        /// Get New Record Audio
        /// </summary>
        /// <param name="configuration">Configuration DTO</param>
        /// <param name="selectedMicrophoneUsage">Selected Microphone Type</param>
        /// <param name="microphoneSource">Microphone Source View Model</param>
        /// <returns>Whether Record Audio is set to True or False</returns>
        public static bool GetNewRecordAudio(MediaProfileConfigurationsDto? configuration,
            MicrophoneUsageType selectedMicrophoneUsage, AudioSourceViewModel microphoneSource)
        {
            // Checked before the usage. An external source on a camera whose recording can't take
            // external audio never records, whatever usage is chosen.
            if (!configuration.RecordingExternalAudioIsSupported && IsExternalAudioSourceSelected(microphoneSource))
            {
                return false;
            }

            if (selectedMicrophoneUsage == MicrophoneUsageType.LiveViewAndRecordings ||
                selectedMicrophoneUsage == MicrophoneUsageType.Recordings)
            {
                if (configuration.AudioCapabilities.HasCameraMicrophone == false && microphoneSource.Id == -1)
                {
                    return configuration.LiveViewAudio || configuration.RecordAudio;
                }
                return configuration.LiveViewAudio || configuration.RecordAudio || (microphoneSource.Id != -2 && microphoneSource != AudioSourceViewModel.NullSource);
            }

            if (ShouldSetDefaultMicrophoneUsage(configuration, selectedMicrophoneUsage, microphoneSource))
            {
                return true;
            }

            // Keep current settings preserves the old flag. Any other usage that excludes
            // recordings turns it off.
            return selectedMicrophoneUsage == MicrophoneUsageType.KeepCurrentSettings &&
                   configuration.RecordAudio;
        }

        /// <summary>
        /// Get Microphone Id
        /// </summary>
        /// <param name="selectedMicrophoneSource">Selected Microphone Source View Model</param>
        /// <param name="oldConfiguration">Configuration DTO</param>
        /// <param name="device">Device object</param>
        /// <returns>Microphone Id</returns>
        public static int? GetMicrophoneDeviceId(AudioSourceViewModel selectedMicrophoneSource,
            MediaProfileConfigurationsDto? oldConfiguration, DeviceModel device)
        {
            // A null source matches no case and goes on to the server check.
            switch (selectedMicrophoneSource?.Id)
            {
                case -3: // Keep Current Settings
                    return oldConfiguration?.MicrophoneDeviceId;
                // Built-in only keeps the stored id when the camera has its own microphone.
                // Otherwise it falls through and returns the entry's DeviceId.
                case -1
                    when oldConfiguration != null && oldConfiguration.AudioCapabilities?.HasCameraMicrophone ==
                         true: // Built-In Audio
                    return oldConfiguration.MicrophoneDeviceId;
                case -2: // No microphone
                    return null;
            }

            // A source on another server than the camera cannot be assigned, so the stored id is
            // kept.
            if (!IsUsingSameServer(selectedMicrophoneSource, device))
            {
                return oldConfiguration?.MicrophoneDeviceId;
            }

            return selectedMicrophoneSource?.DeviceId;
        }

        /// <summary>
        /// Returns whether the microphone source is selected.
        /// </summary>
        /// <param name="selectedMicrophoneSource">Selected selectedMicrophoneSource</param>
        /// <returns>True if the selected microphone source != No audio</returns>
        public static bool IsAudioSelected(AudioSourceViewModel selectedMicrophoneSource)
        {
            if (selectedMicrophoneSource == null)
            {
                return false;
            }

            // Only None counts as no audio. The null source and keep current settings count as
            // selected.
            return selectedMicrophoneSource.Id != -2;
        }

        /// <summary>
        /// Returns whether the selected audio source is an external audio source.
        /// </summary>
        /// <param name="selectedAudioSource">Selected AudioSource</param>
        /// <returns>True if the selected audio source is an external audio source</returns>
        public static bool IsExternalAudioSourceSelected(AudioSourceViewModel selectedAudioSource)
        {
            if (selectedAudioSource == null)
            {
                return false;
            }

            // Anything other than built-in, None or keep current settings is taken as external.
            return !IsSpecialAudioSourceId(selectedAudioSource.Id);
        }

        /// <summary>
        /// Get Speaker Id
        /// </summary>
        /// <param name="selectedSpeakerSource">Selected Speaker Source View Model</param>
        /// <param name="oldConfiguration">Configuration DTO</param>
        /// <param name="device">Device object</param>
        /// <returns>Speaker Id</returns>
        public static int? GetSpeakerDeviceId(AudioSourceViewModel selectedSpeakerSource,
            MediaProfileConfigurationsDto? oldConfiguration, DeviceModel device)
        {
            // Unlike the microphone methods, selectedSpeakerSource is dereferenced here, so it
            // must not be null.
            switch (selectedSpeakerSource.Id)
            {
                case -3: // Keep Current Settings
                    return oldConfiguration?.SpeakerDeviceId;
                // Built-in on a camera without speaker support keeps the stored id. Otherwise the
                // built-in speaker is stored as the camera's own device id.
                case -1
                    when !IsSpeakerSupported(oldConfiguration?.AudioCapabilities.SpeakerSupport):
                    return oldConfiguration?.SpeakerDeviceId;
                case -1: // Built-In Audio
                    return device.Id;
                case -2: // No speaker
                    return null;
            }

            if (!IsUsingSameServer(selectedSpeakerSource, device))
            {
                return oldConfiguration?.SpeakerDeviceId;
            }

            return selectedSpeakerSource.DeviceId;
        }

        /// <summary>
        /// Get Internal Speaker Device
        /// </summary>
        /// <param name="selectedSpeakerSource">Selected Speaker Source View Model</param>
        /// <param name="oldConfiguration">Configuration DTO</param>
        /// <param name="device">Device object</param>
        /// <returns>Internal Speaker Device Dto</returns>
        public static SelectedInternalSpeakerDevice GetInternalSpeakerDevice(AudioSourceViewModel selectedSpeakerSource,
            MediaProfileConfigurationsDto? oldConfiguration, DeviceModel device)
        {
            SelectedInternalSpeakerDevice internalSpeaker;
            switch (selectedSpeakerSource?.Id)
            {
                case -3: // Keep Current Settings
                    internalSpeaker = oldConfiguration?.SelectedInternalSpeakerDevice;
                    break;
                // Built-in keeps whatever internal output was stored, like keep current settings.
                case -1: // Built-In Audio
                    {
                        internalSpeaker = oldConfiguration?.SelectedInternalSpeakerDevice;
                        break;
                    }
                case -2: // No speaker
                    return null;
                default:
                    {
                        // A plain external speaker has no internal device, so this yields a
                        // selection with both parts null. HasInternalSpeakerSelection treats that
                        // as no selection.
                        if (IsUsingSameServer(selectedSpeakerSource, device))
                        {
                            internalSpeaker = new SelectedInternalSpeakerDevice(selectedSpeakerSource?.InternalSpeakerDevice?.SpeakerInternalDeviceId, selectedSpeakerSource?.InternalSpeakerDevice?.SelectedSpeakerInternalOutputId);
                            break;
                        }
                        internalSpeaker = oldConfiguration?.SelectedInternalSpeakerDevice;
                        break;
                    }
            }
            return internalSpeaker;
        }

        /// <summary>
        /// Is Using Same Server
        /// </summary>
        /// <param name="selectedAudioSource">Selected Audio Source View Model</param>
        /// <param name="device">Device object</param>
        /// <returns>Whether selected audio server is using same server as device</returns>
        public static bool IsUsingSameServer(AudioSourceViewModel selectedAudioSource, DeviceModel device)
        {
            // Special ids always count as the same server. A null source compares its null server
            // id against the device's.
            if (selectedAudioSource?.Id != -1 && selectedAudioSource?.Id != -2 && selectedAudioSource?.Id != -3)
            {
                return selectedAudioSource?.ServerId == device?.ServerId;
            }

            return true;
        }

        /// <summary>
        /// Live View and Recording to Microphone Usage
        /// </summary>
        /// <param name="liveViewAudio">Live View Audio</param>
        /// <param name="recordAudio">Record Audio</param>
        /// <returns>Microphone Usage Type</returns>
        public static MicrophoneUsageType LiveViewAndRecordingsToMicrophoneUsage(bool liveViewAudio, bool recordAudio)
        {
            // Both flags off maps to None, which the usage combo box never offers.
            if (liveViewAudio == false && recordAudio == false)
            {
                return MicrophoneUsageType.None;
            }

            if (liveViewAudio == true && recordAudio == false)
            {
                return MicrophoneUsageType.LiveView;
            }

            if (liveViewAudio == false && recordAudio == true)
            {
                return MicrophoneUsageType.Recordings;
            }

            return MicrophoneUsageType.LiveViewAndRecordings;
        }

        /// <summary>
        /// Get Microphone Audio Source
        /// </summary>
        /// <param name="selectedMicrophoneSource">Selected Microphone Source View Model</param>
        /// <param name="oldConfiguration">Configuration DTO</param>
        /// <param name="device">Device object</param>
        /// <returns></returns>
        public static int? GetMicrophoneAudioSource(AudioSourceViewModel selectedMicrophoneSource,
            MediaProfileConfigurationsDto? oldConfiguration, DeviceModel device)
        {
            switch (selectedMicrophoneSource?.Id)
            {
                case -3: // Keep Current Settings
                    return oldConfiguration?.MicrophoneAudioSource;
                    // Mirrors GetMicrophoneDeviceId: built-in keeps the stored source only when
                    // the camera has its own microphone.
                    case -1 when oldConfiguration != null && oldConfiguration.AudioCapabilities?.HasCameraMicrophone == true:
                    return oldConfiguration.MicrophoneAudioSource;
                case -2: // No microphone
                    return null;
            }
                if (!IsUsingSameServer(selectedMicrophoneSource, device))
                {
                    return oldConfiguration?.MicrophoneAudioSource;
                }

                return selectedMicrophoneSource?.AudioSource;
        }

        private static AudioSourceViewModel FindMicrophone(IReadOnlyList<AudioSourceViewModel> microphones, int viewModelId, int? audioSource)
        {
            // Positive ids are device ids: prefer the entry with the same audio source, then any
            // entry of that device. For device 12 with audio source 2, the entry (12, 2) wins,
            // else the first entry of device 12. Non-positive ids match the special entries by Id.
            // The result can be null.
            var device = viewModelId > 0 && audioSource != null
                ? microphones.FirstOrDefault(d => d.DeviceId == viewModelId && d.AudioSource == audioSource)
                : null;

            return device ?? microphones.FirstOrDefault(d => viewModelId > 0 ? d.DeviceId == viewModelId : d.Id == viewModelId);
        }

        private static string GetCameraNames(AudioDeviceDto audioDevice, ObservableDeviceCollection? devices)
        {
            if (devices == null)
            {
                return audioDevice.Name;
            }

            // Works on a snapshot of the collection. The camera names label is used when a device
            // with the same id is present, else the audio device's own name.
            var device = devices.ToList().FirstOrDefault(d => d.Device.Id == audioDevice.Id);

            return device != null ? device.CameraNames : audioDevice.Name;
        }

        private static IEnumerable<AudioSourceViewModel> CreateCameraAudioViewModels(
            List<AudioDeviceViewModel>? externalAudioDevices,
            bool hasBuiltInAudioSupport,
            string builtInDeviceName,
            bool isMultiServer,
            bool includeNullSource)
        {
            var list = new List<AudioSourceViewModel>();

            // Fixed order: built-in, None, external devices by name, then the null source last.
            // Special entries never show a server name.
            if (hasBuiltInAudioSupport)
            {
                // The zero-width space prefix leaves the shown text unchanged.
                list.Add(new AudioSourceViewModel(-1, -1, $"\u200B{builtInDeviceName}", false));
            }

            list.Add(new AudioSourceViewModel(-2, -2, $"\u200B{Resources.None}", false));

            // If any element is null, no external device is listed at all.
            if (externalAudioDevices != null && externalAudioDevices.All(x => x != null))
            {
                var sorted = externalAudioDevices
                    .OrderBy(d => d.Name);

                var sources = sorted.Select(d => new AudioSourceViewModel(d.Id, d.DeviceId, d.Name, isMultiServer, d.ServerId, d.ServerName, d.AudioSource, d.Model, d.MacAddress, d.SelectedInternalSpeakerDevice));
                list.AddRange(sources);
            }

            if (includeNullSource)
            {
                list.Add(AudioSourceViewModel.NullSource);
            }

            return list;
        }

        private static void MapDisplayMicrophoneAudioSource(IEnumerable<AudioSourceViewModel> audioSources)
        {
            var microphonesWithAudioSource = audioSources.Where(a => a.AudioSource.HasValue);
            // Entries of one physical microphone are grouped by MAC address. Without a MAC, they
            // are grouped by device and server.
            var grouped = microphonesWithAudioSource.GroupBy(pair => string.IsNullOrEmpty(pair.MacAddress) ? $"{pair.DeviceId}:{pair.ServerId}" : pair.MacAddress);
            foreach (var u in grouped)
            {
                var index = 1;
                // Labels are positions, not raw source numbers: sources 0 and 4 of one microphone
                // show as "1" and "2".
                var sorted = u.OrderBy(pair => pair.AudioSource);
                foreach (var s in sorted)
                {
                    var currentIndex = index++;
                    s.DisplayAudioSource = currentIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        private static void MapDisplaySpeakerAudioSource(IEnumerable<AudioSourceViewModel> audioSources)
        {
            var microphonesWithAudioSource = audioSources.Where(s => s.InternalSpeakerDevice != null);
            foreach (var source in microphonesWithAudioSource)
            {
                // Speaker labels are the raw internal device id string, unlike microphones, which
                // are numbered.
                source.DisplayAudioSource = source.InternalSpeakerDevice.SpeakerInternalDeviceId;
            }
        }

        private static bool IsSpeakerSupported(SpeakerSupportDto? speakerSupport)
        {
            // Null and unknown both mean no speaker.
            return speakerSupport.HasValue && speakerSupport != SpeakerSupportDto.Unknown;
        }

        private static bool IsSpecialAudioSourceId(int id)
        {
            return id == -1 ||
                   id == -2 ||
                   id == -3;
        }

        private static bool HasInternalSpeakerSelection(SelectedInternalSpeakerDevice? selectedInternalSpeakerDevice)
        {
            // A selection counts only when both the device id and the output id are set.
            return selectedInternalSpeakerDevice?.SpeakerInternalDeviceId != null &&
                   selectedInternalSpeakerDevice.SelectedSpeakerInternalOutputId != null;
        }

        private static bool ShouldSetDefaultMicrophoneUsage(MediaProfileConfigurationsDto configuration, MicrophoneUsageType selectedMicrophoneUsage, AudioSourceViewModel microphoneSource)
        {
            // True only for keep current settings with a real source and a microphone that is
            // currently off for both live view and recording.
            return selectedMicrophoneUsage == MicrophoneUsageType.KeepCurrentSettings &&
                   microphoneSource.Id != -2 &&
                   microphoneSource != AudioSourceViewModel.NullSource &&
                   !configuration.RecordAudio && !configuration.LiveViewAudio;
        }
    }
}
