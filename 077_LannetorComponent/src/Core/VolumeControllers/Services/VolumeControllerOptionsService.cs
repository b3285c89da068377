/*
 * Turns the cached volume controllers into selectable options shaped by a configuration. It reads
 * the list from IVolumeControllersService and can keep only mutable controllers. It then returns a
 * single placeholder option when no controllers remain, or else an optional catch-all option
 * followed by one option per controller.
 */
using System.Collections.Generic;
using System.Linq;
using Lannetor.Component.Core.Shared;
using Lannetor.Component.Core.VolumeControllers.Dto;
using Lannetor.Component.Core.VolumeControllers.Options;

namespace Lannetor.Component.Core.VolumeControllers.Services;

public class VolumeControllerOptionsService : IVolumeControllerOptionsService
{
    private readonly IVolumeControllersService _volumeControllersService;
    
    /// <summary>
    /// These public string ids mark the two synthetic options built below, which do not stand for a
    /// real controller.
    /// </summary>
    public const string NoVolumeControllerOptionId = "-1";
    public const string AnyVolumeControllersOptionId = "-2";

    public VolumeControllerOptionsService(IVolumeControllersService volumeControllersService)
    {
        _volumeControllersService = volumeControllersService;
    }
    
    public List<VolumeControllerOptionDto> GetVolumeControllerOptions(VolumeControllerOptionsConfiguration optionsConfiguration)
    {
        var volumeControllers = _volumeControllersService.GetVolumeControllers();
        
        // AllowMute is nullable, and GetValueOrDefault counts null as not mutable, so such
        // controllers are dropped.
        if (optionsConfiguration.OnlyMutableVolumeControllers)
        {
            volumeControllers = volumeControllers
                .Where(volumeController => volumeController.AllowMute.GetValueOrDefault()).ToList();
        }
        
        // When the list is empty only the placeholder is returned, even if the catch-all option
        // was requested.
        if (volumeControllers.IsEmpty())
        {
            return
            [
                new VolumeControllerOptionDto
                {
                    Id = NoVolumeControllerOptionId,
                    Names = new LanguageContainer("NoVolumeControllersInTELVONEXAudioManagerPro")
                }
            ];
        }

        var options = new List<VolumeControllerOptionDto>();
        
        if (optionsConfiguration.IncludeAnyVolumeControllersOption)
        {
            options.Add(new VolumeControllerOptionDto
            {
                Id = AnyVolumeControllersOptionId,
                Names = new LanguageContainer("AnyVolumeController")
            });
        }

        // Controllers keep the cache order and follow the catch-all option. Id and NiceName are
        // taken as non-null through the null-forgiving operator.
        options.AddRange(volumeControllers.Select(volumeController => new VolumeControllerOptionDto
        {
            Id = volumeController.Id!,
            Names = new LanguageContainer(volumeController.NiceName!)
        }).ToList());

        return options;
    }
}
