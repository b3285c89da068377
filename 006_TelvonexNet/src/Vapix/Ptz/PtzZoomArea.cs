using Telvonex.Core;
using Telvonex.Core.Contracts;

namespace Telvonex.Net.Vapix.Ptz
{
    /// <summary>Represents a PTZ zoom area</summary>
    public class PtzZoomArea
    {
        /// <summary>Constructor</summary>
        /// <param name="point">Center point of the zoom area</param>
        /// <param name="factor">The zoom factor (the level of zoom)</param>
        /// <param name="size">The size of the zoom area (width/height)</param>
        public PtzZoomArea(System.Drawing.Point point, uint factor, System.Drawing.Size size)
        {
            // The values are stored without validation. A zero size or zero factor goes straight
            // to the device.
            CenterPoint = point;
            ZoomFactor = factor;
            AreaSize = size;
        }

        /// <summary>Gets the zoom area size</summary>
        public System.Drawing.Size AreaSize { get; private set; }
        
        /// <summary>Gets the zoom area center point</summary>
        public System.Drawing.Point CenterPoint { get; private set; }
        
        /// <summary>Gets the zoom factor</summary>
        public uint ZoomFactor { get; private set; }
    }
}
