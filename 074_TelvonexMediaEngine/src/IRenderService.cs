using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace Telvonex.MediaEngine
{
	/// <summary>
	/// Contract for placing display areas and attaching streams to them. Each surface is addressed
	/// only by the RenderSurfaceID returned from CreateRenderSurface, so callers must keep that
	/// value to change, show, hide, remove or open a stream on it.
	/// </summary>
	public interface IRenderService : IDisposable
	{
		/// <summary>
		/// Creates a render surface and returns a reference to it
		/// </summary>
		RenderSurfaceID CreateRenderSurface(Point position, Size size, SolidColorBrush borderColor);
		/// <summary>
		/// Changes the specified render surfaces dimensions
		/// </summary>
		bool ChangeRenderSurface(RenderSurfaceID id, Point newPosition, Size newSize);
		/// <summary>
		/// Removes a render surface from the system
		/// </summary>
		bool RemoveRenderSurface(RenderSurfaceID id);
		/// <summary>
		/// Opens a stream to a given render surface, if successfull returns an IStreamController
		/// </summary>
		Task<IStreamController> OpenStreamAsync(RenderSurfaceID id, StreamConfiguration configuration);
		/// <summary>
		/// Returns whether a given render surface is being rendered
		/// </summary>
		bool GetSurfaceVisibility(RenderSurfaceID id);
		/// <summary>
		/// Sets the video surface to be rendered or not to be rendered
		/// </summary>
		void SetSurfaceVisibility(RenderSurfaceID id, bool value);
	}
}
