/*
 * A PTZ command that zooms a camera onto an area given by a center point, a zoom factor and the
 * image size, through the PTZ facade. The point is kept as a WPF double-based Point and converted
 * to integer coordinates only when the command runs.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Ptz;
using Point = System.Windows.Point;

namespace Client.Views.Cameras.Private.Commands
{
	public class PtzClientZoomToAreaCommand : PtzClientCommand
	{
		private readonly IPtzFacade ptzFacade;
		private readonly IdDto cameraIdDto;
		private readonly Point point;
		private readonly uint zoomFactor;
		private readonly uint imageWidth;
		private readonly uint imageHeight;

		public PtzClientZoomToAreaCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight)
		{
			this.ptzFacade = ptzFacade;
			this.cameraIdDto = cameraIdDto;
			point = centerPoint;
			this.zoomFactor = zoomFactor;
			this.imageWidth = imageWidth;
			this.imageHeight = imageHeight;
		}

		public override string ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "Zoom to area, center at {0}, zoom factor {1}, imageWidth={2}, imageHeight={3}, cameraId={4}",
				point, zoomFactor, imageWidth, imageHeight, cameraIdDto.Id);
		}

        protected override async Task ExecutePtzTaskAsync()
        {
            // The casts truncate toward zero, so 120.7 becomes 120. Convert.ToInt32 throws
            // OverflowException for any uint above int.MaxValue.
            await ptzFacade.ZoomToAreaAsync(cameraIdDto, new System.Drawing.Point((int)point.X, (int)point.Y),
                Convert.ToInt32(zoomFactor), Convert.ToInt32(imageWidth), Convert.ToInt32(imageHeight), CancellationToken.None);
		}
	}
}
