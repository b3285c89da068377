/*
 * Holds the back window handles kept behind one front window at one ZOrder; ZOrderService finds a
 * plane by that pair and removes it once WindowHandles is empty.
 */
using System;
using System.Collections.Generic;

namespace Client.Common.RenderWindow.Private
{
	/// <summary>
	/// See <see cref="ZOrderService"/>
	/// </summary>
	internal class ZPlane
	{
		public ZPlane( IntPtr frontWindowHandle, ZOrder zOrder )
		{
			this.ZOrder = zOrder;
			this.FrontWindowHandle = frontWindowHandle;
			this.WindowHandles = new List<IntPtr>();
		}

		public ZOrder ZOrder { get; }
		public IntPtr FrontWindowHandle { get; }
		public IList<IntPtr> WindowHandles { get; }
	}
}
