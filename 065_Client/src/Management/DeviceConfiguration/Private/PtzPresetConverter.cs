/*
 * Converts PTZ presets between the API's PtzPreset and the configuration-file
 * PtzPresetConfigurationDto, copying Name, Pan, Tilt and Zoom unchanged in both directions. The
 * list methods map element by element, keep the order and return new lists, so the caller's list
 * is left as it is.
 */
#nullable enable

using Client.Management.DeviceConfiguration.Private.FileFormat.PtzPresets;
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.PtzPresets;

namespace Client.Management.DeviceConfiguration.Private
{
    internal static class PtzPresetConverter
    {
        public static IList<PtzPresetConfigurationDto> ToDtos(IList<PtzPreset> ptzPresets)
        {
            // A null list throws from Select, and an empty list gives an empty list.
            return ptzPresets.Select(profile => ToDto(profile)).ToList();
        }

        public static PtzPreset ToPtzPreset(PtzPresetConfigurationDto ptzPresetConfigurationDto)
        {
            // No field is validated or converted, so a preset round-trips to the same set of
            // values.
            return new PtzPreset(
                    ptzPresetConfigurationDto.Name,
                    ptzPresetConfigurationDto.Pan,
                    ptzPresetConfigurationDto.Tilt,
                    ptzPresetConfigurationDto.Zoom
                );
        }

        public static IList<PtzPreset> ToPtzPresets(IList<PtzPresetConfigurationDto> ptzPresetConfigurationDtos)
        {
            return ptzPresetConfigurationDtos.Select(ToPtzPreset).ToList();
        }

        // Private

        private static PtzPresetConfigurationDto ToDto(PtzPreset ptzPreset)
        {
            return new PtzPresetConfigurationDto
                (
                    ptzPreset.Name,
                    ptzPreset.Pan,
                    ptzPreset.Tilt,
                    ptzPreset.Zoom
                );
        }
    }
}
