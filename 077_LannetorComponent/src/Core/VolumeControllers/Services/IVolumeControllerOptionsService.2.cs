/*
 * Builds the list of volume controller option entries from one options configuration object,
 * through a single method.
 */
using Lannetor.Component.Core.VolumeControllers.Dto;
using Lannetor.Component.Core.VolumeControllers.Options;

namespace Lannetor.Component.Core.VolumeControllers.Services;

public interface IVolumeControllerOptionsService
{
    /// <summary>
    /// Get volume controller options
    /// </summary>
    List<VolumeControllerOptionDto> GetVolumeControllerOptions(VolumeControllerOptionsConfiguration optionsConfiguration);
}
