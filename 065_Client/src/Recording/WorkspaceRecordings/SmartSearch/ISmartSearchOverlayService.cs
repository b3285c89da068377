using Telvonex.Core.DependencyInjection;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    /// <summary>
    /// Overlay service for bspline polygon.
    /// </summary>
    [SingleInstance]
    public interface ISmartSearchOverlayService
    {
        /// <summary>
        /// Returns a new overlay every time.
        /// </summary>
        ISmartSearchOverlayControlViewModel GetNewOverlay();

        /// <summary>
        /// Removes all old overlays.
        /// </summary>
        void RemoveAllOverlays();

        /// <summary>
        /// Removes the selected bspline polygon point.
        /// </summary>
        void RemoveSelectedPoint();
    }
}
