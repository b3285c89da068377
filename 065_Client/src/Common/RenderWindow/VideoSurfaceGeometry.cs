using System;
using System.Windows;
using System.Windows.Media;
using Telvonex.MediaEngine.Streaming;
using Client.Common.UI;

namespace Client.Common.RenderWindow
{
	/// <summary>
	/// Provides functions related to positional calculations based on the <see cref="IStreamController.DestinationRectangle"/>
	/// </summary>
	public static class VideoSurfaceGeometry
	{
		#region Public Methods

		/// <summary>
		/// Clamps the given point to the current visible video surface area on a given framework element
		/// </summary>
		/// <param name="streamController">The stream controller for the video.</param>
		/// <param name="desiredPosition">The point to clamps the to the video surface</param>
		/// <param name="element">The <see cref="FrameworkElement"/> that is currently rendering the video</param>
		/// <returns>The clamped point</returns>
		public static Point ClampToVideo( IStreamController streamController, Point desiredPosition, Visual element )
		{
			if( streamController == null || element == null )
			{
				return desiredPosition;
			}

			// DestinationRectangle is in device pixels. Its corners are converted to the element's
			// units so they compare directly with the desired position.
			var surfaceRectangle = streamController.DestinationRectangle;

			var topLeftPixel = element.PixelToPoint(surfaceRectangle.TopLeft);
			var bottomRightPixel = element.PixelToPoint(surfaceRectangle.BottomRight);

			// Min is applied before Max, so if the bounds cross, the top-left bound wins. With
			// bounds 10 to 110, an x of 150 gives 110 and an x of -5 gives 10.
			var clampedPoint = new Point
				{
					X = Math.Max( topLeftPixel.X, Math.Min( bottomRightPixel.X, desiredPosition.X ) ),
					Y = Math.Max( topLeftPixel.Y, Math.Min( bottomRightPixel.Y, desiredPosition.Y ) )
				};

			return clampedPoint;
		}

		/// <summary>
		/// Clamps the given point to the current visible video surface area within a specified padding on a given framework element
		/// </summary>
		/// <param name="streamController">The stream controller for the video.</param>
		/// <param name="desiredPosition">The point to clamps the to the video surface</param>
		/// <param name="element">The <see cref="FrameworkElement"/> that is currently rendering the video</param>
		/// <param name="padding">The distance from the video surface that we want our point to be clamped by</param>
		/// <returns>The clamped point</returns>
		public static Point ClampToVideo( IStreamController streamController, Point desiredPosition, Visual element, Vector padding )
		{
			if( streamController == null || element == null )
			{
				return desiredPosition;
			}

			var surfaceRectangle = streamController.DestinationRectangle;

			// Padding shrinks the rectangle inward on every side in pixels, before conversion.
			// Padding larger than half the size crosses the bounds, and the top-left bound then
			// wins.
			var topLeftPixel = element.PixelToPoint(surfaceRectangle.TopLeft + padding);
			var bottomRightPixel = element.PixelToPoint(surfaceRectangle.BottomRight - padding);

			var clampedPoint = new Point
				{
					X = Math.Max( topLeftPixel.X, Math.Min( bottomRightPixel.X, desiredPosition.X ) ),
					Y = Math.Max( topLeftPixel.Y, Math.Min( bottomRightPixel.Y, desiredPosition.Y ) )
				};

			return clampedPoint;
		}

		/// <summary>
		/// Determines whether the current visible surface contains the given point
		/// </summary>
		/// <param name="streamController">The stream controller for the video.</param>
		/// <param name="point">The point to verify is within the visible surface area</param>
		/// <param name="element">The <see cref="FrameworkElement"/> that is currently rendering the video</param>
		/// <returns><c>True</c> if the visible surface contains the given point, otherwise <c>false</c></returns>
		public static bool ContainsPoint( IStreamController streamController, Point point, Visual element )
		{
			if( streamController == null || element == null )
			{
				return false;
			}
			var surfaceRectangle = streamController.DestinationRectangle;

			var topLeftPixel = element.PixelToPoint(surfaceRectangle.TopLeft);
			var bottomRightPixel = element.PixelToPoint(surfaceRectangle.BottomRight);

			// A Rect built from two points is normalised, so corner order does not matter.
			// Contains also counts points on the edges.
			Rect areaRectangle = new Rect( topLeftPixel, bottomRightPixel );

			return areaRectangle.Contains( point );
		}

		/// <summary>
		/// Converts the given screen position to the percentage position on the given video on the framework element
		/// </summary>
		/// <param name="streamController">The stream controller for the video.</param>
		/// <param name="point">The screen point</param>
		/// <param name="element">The <see cref="FrameworkElement"/> that is currently rendering the video</param>
		/// <returns>The point on the video</returns>
		public static Point ToVideoCoordinates(IStreamController streamController, Point point, FrameworkElement element)
		{
			if( streamController == null || element == null )
			{
				// Without a controller or element the point is returned unchanged, still in screen
				// units.
				return point;
			}

			var videoPoint = streamController.GetImageCoordinates(element.PointToPixel(point));
			// The image coordinates are scaled as fractions of the element size. For example, 0.25
			// on a 400-wide element gives 100.
			videoPoint.X *= element.ActualWidth;
			videoPoint.Y *= element.ActualHeight;

			return videoPoint;
		}

		#endregion
	}
}
