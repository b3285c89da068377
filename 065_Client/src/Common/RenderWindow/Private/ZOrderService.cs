using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Client.Common.Native;
using Telvonex.Core.Logging;

namespace Client.Common.RenderWindow.Private
{
	/// <summary>
	/// Keeps windows directly behind the front windows they belong to, so that they are shown
	/// as one cohesive visual.
	///
	/// The design is as follows:
	///	- There exists Z planes which defines a set of relative order for window handles at runtime.
	///		- A Z plane consists of a set of windows behind a front window.
	///		- A Z plane has a Z order which defines its relative actual order to other Z planes.
	///		- Two windows are considered in the same Z plane if they share the same front window (
	///			and the window of a Z plane is behind the front window).
	///		- Two windows of different Z planes, with different Z orders, then its window order becomes
	///			undefined since the front windows are then the same.
	///	- The overall behavior is that if a Z plane has a higher Z order than another Z plane,
	///	and the front window of those Z planes are the same, then that and every window of said Z plane
	///	should be directly behind the front window.
	///
	/// There are however some assumptions:
	///	- We assume that externally, the only ordering changes we do is making other windows front so that
	///	another Z plane gets to front.
	///	- We assume that when we stop assuring order of window handles, that window gets to be front.
	///
	///	Implementation: When a handle is changing position (that is the Z plane the handle is directly behind)
	///		we go through each Z plane in order of Z order, and if the handles within them are not directly behind the
	///		corresponding front window, we set the Z position directly behind the front.
	/// </summary>
	[SuppressMessage( "StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "pInvoke." )]
	internal class ZOrderService : IZOrderService
	{
		/// <summary>
		/// Changes only the z position: no activation, no move or resize, no WM_WINDOWPOSCHANGING
		/// sent, and owned windows are not reordered.
		/// </summary>
		private static readonly uint Options = NativeMethods.SWP_NOACTIVATE
									| NativeMethods.SWP_NOSIZE
									| NativeMethods.SWP_NOMOVE
									| NativeMethods.SWP_NOSENDCHANGING
									| NativeMethods.SWP_NOOWNERZORDER;

		/// <summary>
		/// Static so that planes from every instance on the same front window are ordered together.
		/// All access is guarded by locking ZPlanes.
		/// </summary>
		private static readonly IList<ZPlane> ZPlanes = new List<ZPlane>();
		/// <summary>
		/// Front windows currently being forced. SetWindowPos raises messages that the hooks answer
		/// with ForceZOrder, and this list stops that re-entry for the same front window.
		/// </summary>
		private static readonly IList<IntPtr> IsForcingList = new List<IntPtr>();

		private Visual backVisual;
		private Visual frontVisual;

		private IntPtr frontHandle;
		private IntPtr backHandle;

		private ZOrder zOrder;

		public void StartAssuringZOrder( Visual back, Visual front, ZOrder order )
		{
			// One back and front pair per instance. A second start is ignored until
			// StopAssuringZOrder is called.
			if( this.backVisual != null )
			{
				return;
			}

			HwndSource sourceBack = PresentationSource.FromVisual( back ) as HwndSource;
			HwndSource sourceFront = PresentationSource.FromVisual( front ) as HwndSource;
			if( sourceBack == null || sourceFront == null )
			{
				Log.Warn( "Unable to insure z order of windows" );
				return;
			}

			sourceBack.AddHook( this.BackSourceWndProc );
			sourceFront.AddHook( this.FrontSourceWndProc );

			this.backVisual = back;
			this.frontVisual = front;
			this.backHandle = sourceBack.Handle;
			this.frontHandle = sourceFront.Handle;
			this.zOrder = order;

			lock( ZPlanes )
			{
				ZPlane zPlane = ZPlanes.FirstOrDefault( z => z.FrontWindowHandle == this.frontHandle && z.ZOrder == this.zOrder );
				if( zPlane == null )
				{
					zPlane = new ZPlane( this.frontHandle, this.zOrder );
					ZPlanes.Add( zPlane );
				}
				zPlane.WindowHandles.Add( this.backHandle );
			}

			ForceZOrder();
		}

		public void StopAssuringZOrder()
		{
			if( this.backVisual == null )
			{
				return;
			}

			lock( ZPlanes )
			{
				ZPlane zPlane = ZPlanes.FirstOrDefault( z => z.ZOrder == this.zOrder && z.FrontWindowHandle == this.frontHandle );
				zPlane?.WindowHandles.Remove( this.backHandle );
				// An empty plane is removed so that lower planes are checked against the front
				// window again.
				if( zPlane != null && !zPlane.WindowHandles.Any() )
				{
					ZPlanes.Remove( zPlane );
				}
			}

			HwndSource source = PresentationSource.FromVisual( this.backVisual ) as HwndSource;
			source?.RemoveHook( this.BackSourceWndProc );
			source = PresentationSource.FromVisual( this.frontVisual ) as HwndSource;
			source?.RemoveHook( this.FrontSourceWndProc );
			this.backVisual = null;
			this.frontVisual = null;
			this.frontHandle = IntPtr.Zero;
			this.backHandle = IntPtr.Zero;
		}

		public void ForceZOrder()
		{
			lock( ZPlanes )
			{
				if( IsForcingList.Contains( this.frontHandle ) )
				{
					return;
				}

				try
				{
					IsForcingList.Add( this.frontHandle );
					// Planes are placed in ascending ZOrder. Each insertion goes directly behind
					// the front window, so the highest plane ends up nearest to it.
					foreach( var zPlane in ZPlanes.Where( z => z.FrontWindowHandle == this.frontHandle ).OrderBy( z => z.ZOrder ) )
					{
						foreach( var zHandle in zPlane.WindowHandles )
						{
							IntPtr previousHandle = NativeMethods.GetWindow( zHandle, NativeMethods.GetWindowType.GW_HWNDPREV );

							// Only windows out of place are moved, which keeps the messages
							// SetWindowPos triggers to a minimum.
							if( !IsCorrectFrontHandle( previousHandle, zPlane.FrontWindowHandle, zPlane.ZOrder ) )
							{
								NativeMethods.SetWindowPos( zHandle, this.frontHandle, 0, 0, 0, 0, Options );
							}
						}
					}
				}
				finally
				{
					IsForcingList.Remove( this.frontHandle );
				}
			}
		}

		/// <summary>
		/// A window of a plane is correctly placed when the window before it belongs to the nearest
		/// higher plane on the same front window, or is the front window itself if there is none.
		/// With planes 1 and 2 on front F, plane 2 sits behind F and plane 1 behind plane 2. The
		/// lock is re-entrant, so calls from ForceZOrder do not block.
		/// </summary>
		private static bool IsCorrectFrontHandle( System.IntPtr handle, System.IntPtr front, ZOrder order )
		{
			lock ( ZPlanes )
			{
                // fetch the z planes in front of the z plane defined by the given handles
                var zPlanesInFront = ZPlanes
                    .Where(p => p.FrontWindowHandle == front && (int)p.ZOrder > (int)order)
                    .OrderBy(z => z.ZOrder);

                // fetch the top most z plane
				ZPlane frontZPlane = zPlanesInFront.FirstOrDefault();
				if( frontZPlane == null || !frontZPlane.WindowHandles.Any() )
				{
					return front == handle;
				}

                // check if the given window is part of the closest z plane in front
				return frontZPlane.WindowHandles.Any( h => h == handle );
			}
		}

		private System.IntPtr BackSourceWndProc( System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled )
		{
			// Acts only for this instance's back window and only while the order is being kept.
			if( hwnd != this.backHandle || this.frontHandle == IntPtr.Zero )
			{
				return IntPtr.Zero;
			}

			// we force our current ZOrder
			if( msg == NativeMethods.WM_ACTIVATE
				|| msg == NativeMethods.WM_ACTIVATEAPP
				|| msg == NativeMethods.WM_KILLFOCUS
				|| msg == NativeMethods.WM_SETFOCUS
				|| msg == NativeMethods.WM_WINDOWPOSCHANGED
				|| msg == NativeMethods.WM_MOUSEACTIVATE
				)
			{
				ForceZOrder();
			}
			// check if we are attempting to change the ordering, in which case we verify the ordering
			else if( msg == NativeMethods.WM_WINDOWPOSCHANGING )
			{
				// The proposed position is rewritten in place and copied back to lParam, so the
				// window manager applies the corrected z position instead.
				var windowPos = ( NativeMethods.WindowPos )Marshal.PtrToStructure( lParam, typeof( NativeMethods.WindowPos ) );

				if( IsCorrectFrontHandle( windowPos.hwndInsertAfter, this.frontHandle, this.zOrder ) )
				{
					return IntPtr.Zero;
				}

				// Clearing SWP_NOZORDER makes the new insert-after take effect even when the
				// caller asked for no z change.
				windowPos.f &= ~NativeMethods.SWP_NOZORDER;
				windowPos.hwndInsertAfter = this.frontHandle;

				Marshal.StructureToPtr(windowPos, lParam, true);
			}

			return IntPtr.Zero;
		}

		private IntPtr FrontSourceWndProc( IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled )
		{
			// Any activation, move or cursor message on the front window can mean another window
			// came between, so the order is checked again.
			if( msg == NativeMethods.WM_WINDOWPOSCHANGED
				|| msg == NativeMethods.WM_ACTIVATE
				|| msg == NativeMethods.WM_ACTIVATEAPP
				|| msg == NativeMethods.WM_SETCURSOR
				|| msg == NativeMethods.WM_KILLFOCUS
				|| msg == NativeMethods.WM_SETFOCUS
				|| msg == NativeMethods.WM_MOUSEACTIVATE
				)
			{
				ForceZOrder();
			}

			return IntPtr.Zero;
		}
	}
}
