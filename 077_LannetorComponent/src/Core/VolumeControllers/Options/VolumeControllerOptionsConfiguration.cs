/*
 * Two flags for choosing volume controller options, plus three shared preset instances.
 */
namespace Lannetor.Component.Core.VolumeControllers.Options;

public class VolumeControllerOptionsConfiguration
{
    public bool OnlyMutableVolumeControllers { get; set; }

    public bool IncludeAnyVolumeControllersOption { get; set; }

    public static readonly VolumeControllerOptionsConfiguration Default = new()
    {
        OnlyMutableVolumeControllers = false,
        IncludeAnyVolumeControllersOption = false
    };

    /// <summary>
    /// Only one flag is set here, so IncludeAnyVolumeControllersOption keeps its default of false,
    /// just as OnlyMutableVolumeControllers stays false in IncludeAnyVolumeControllers.
    /// </summary>
    public static readonly VolumeControllerOptionsConfiguration OnlyMutable = new()
    {
        OnlyMutableVolumeControllers = true,
    };

    public static readonly VolumeControllerOptionsConfiguration IncludeAnyVolumeControllers = new()
    {
        IncludeAnyVolumeControllersOption = true
    };
}
