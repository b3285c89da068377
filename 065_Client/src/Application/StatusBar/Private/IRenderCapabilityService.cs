/*
 * Returns the current render capability as a RenderCapability value.
 */
namespace Client.Application.StatusBar.Private
{
    public interface IRenderCapabilityService
    {
        RenderCapability GetRenderCapability();
    }
}
