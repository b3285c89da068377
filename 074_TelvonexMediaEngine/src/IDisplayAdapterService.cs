using System;
using System.Collections.Generic;

namespace Telvonex.MediaEngine
{
	/// <summary>
	/// Provides an interface to obtain display adapter information
	/// </summary>
	public interface IDisplayAdapterService : IDisposable
	{
		/// <summary>
		/// Check whether any adapter installed on the host system is only capable
		/// of supporting Microsoft's Basic driver
		/// If this returns false, it still does not guarantee content will be rendered at an acceptable frame rate, 
		/// but if it returns true it is highly advised that the client update their display adapter drivers.
		/// </summary>
		bool IsUsingBasicRenderDriver { get; }
		/// <summary>
		/// Returns a summary of all display adapters and their installed modi
		/// </summary>
		IEnumerable<DisplayAdapterInformation> GetDisplayAdapterInformation();
    }
}
