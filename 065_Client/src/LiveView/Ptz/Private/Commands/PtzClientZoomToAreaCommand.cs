/*
 * Turns a WPF point, a zoom factor and an image size into one IPtzFacade.ZoomToAreaAsync call. The
 * constructor keeps the raw values, and conversion to the facade's integer types happens only in
 * ExecutePtzTaskAsync, so an out-of-range value fails only when the command executes.
 */
namespace Client.LiveView.Ptz.Private.Commands
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Threading;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    public class PtzClientZoomToAreaCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;
        private readonly IdDto cameraIdDto;
        private readonly Point point;
        /// <summary>
        /// Unsigned, so it can never be negative; the upper limit is enforced by the int conversion
        /// at execution.
        /// </summary>
        private readonly uint zoomFactor;
        private readonly uint imageWidth;
        private readonly uint imageHeight;

        public PtzClientZoomToAreaCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
            this.point = centerPoint;
            this.zoomFactor = zoomFactor;
            this.imageWidth = imageWidth;
            this.imageHeight = imageHeight;
        }

        public override string ToString() =>
            string.Format(
                CultureInfo.InvariantCulture,
                "Zoom to area, center at {0}, zoom factor {1}, imageWidth={2}, imageHeight={3}, cameraId={4}",
                this.point,
                this.zoomFactor,
                this.imageWidth,
                this.imageHeight,
                this.cameraIdDto.Id);

        /// <summary>
        /// The (int) casts truncate toward zero, so (120.7, 45.2) becomes (120, 45), while
        /// Convert.ToInt32 on each uint throws OverflowException for values above 2147483647.
        /// </summary>
        protected override async Task ExecutePtzTaskAsync() => await this.ptzFacade.ZoomToAreaAsync(this.cameraIdDto, new System.Drawing.Point((int)this.point.X, (int)this.point.Y), Convert.ToInt32(this.zoomFactor), Convert.ToInt32(this.imageWidth), Convert.ToInt32(this.imageHeight), CancellationToken.None);
    }
}
