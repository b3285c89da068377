using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telvonex.MediaEngine.Streaming.Data;

namespace Client.Common.RenderWindow
{
	public static class SnapshotHelper
	{
		#region Public Methods and Operators

		/// <summary>
		/// Update the image rendering properties depending on fill mode and how the area and video are sized.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="fillMode">How the video should fill the window or area.</param>
		/// <param name="areaSize">The area size.</param>
		/// <param name="videoSize">The video size.</param>
		public static void UpdateSnapshotImage( this Image image, FillMode fillMode, Size areaSize, Size videoSize )
		{
			switch( fillMode )
			{
				case FillMode.None:
				{
					image.Stretch = Stretch.Uniform;
					// Caps the image at the video's own size so it is never enlarged. Uniform
					// still shrinks it into a smaller area.
					image.MaxHeight = videoSize.Height;
					image.MaxWidth = videoSize.Width;
					break;
				}

				case FillMode.Uniform:
				{
					// Uniform and UniformToFill reset the caps that an earlier None (native
					// resolution) call may have left.
					image.MaxHeight = double.PositiveInfinity;
					image.MaxWidth = double.PositiveInfinity;
					image.Stretch = Stretch.Uniform;
					image.StretchDirection = StretchDirection.Both;
					break;
				}

				case FillMode.UniformToFill:
				{
					image.MaxHeight = double.PositiveInfinity;
					image.MaxWidth = double.PositiveInfinity;
					image.StretchDirection = StretchDirection.Both;

					// Calculate video and window aspect ratios
					double videoAspectRatio = videoSize.Width / videoSize.Height;
					double areaAspectRatio = areaSize.Width / areaSize.Height;

					// If video and window are in different layouts
					if( ( areaAspectRatio < 1 && videoAspectRatio > 1 )
						|| ( areaAspectRatio > 1 && videoAspectRatio < 1 ) )
					{
						image.Stretch = Stretch.Uniform;
					}
					else
					{
						image.Stretch = Stretch.UniformToFill;
					}
					break;
				}

				default:
				{
					throw new ArgumentOutOfRangeException( nameof( fillMode ) );
				}
			}
		}

		#endregion
	}
}
