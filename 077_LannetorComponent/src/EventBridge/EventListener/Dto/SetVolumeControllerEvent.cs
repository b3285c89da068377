namespace Lannetor.Component.EventBridge.EventListener.Dto;

public class SetVolumeControllerEvent
{
    /// <summary>
    /// Identifies the controller the Volume below applies to.
    /// </summary>
    public required string VolumeControllerId { get; set; }  // ID of speaker that can be VolumeController e.g. SA310 or Virtual Speaker of the SA210 and SA310
    public required double Volume { get; set; } // percentage value e.g. 80.55%
}
