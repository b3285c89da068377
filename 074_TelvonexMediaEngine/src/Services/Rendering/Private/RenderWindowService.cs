/*
 * Creates and owns one native render window attached to a WPF owner window and exposes its handle
 * as a RenderWindowId. Show, hide, move and z-order requests go straight to static
 * RenderWindowInterface calls on that handle. Dispose, also reached from the finalizer, disposes
 * the interface and destroys the window only once.
 */
namespace Telvonex.MediaEngine.Services.Rendering.Private
{
    using System;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;

    using Telvonex.Core.Contracts;

    using MediaEngine_Intermediate_WindowHandling;

    internal class RenderWindowService : IRenderWindowService
    {
        private readonly RenderWindowInterface renderWindowInterface;

        private readonly IntPtr handle;

        private readonly IntPtr ownerHandle;

        private bool disposed;

        #region SetWindowPos
        /// <summary>
        /// Standard Win32 SetWindowPos flag values.
        /// </summary>
        public static uint SWP_NOMOVE = 0x0002;
        public static uint SWP_NOSIZE = 0x0001;
        public static uint SWP_NOACTIVATE = 0x0010;
        public static uint SWP_NOSENDCHANGING = 0x400;
        public static uint SWP_NOOWNERZORDER = 0x200;
        #endregion

        /// <summary>
        /// Combined flags that change only z-order: no move, resize or activation, no
        /// WM_WINDOWPOSCHANGING message, and the owner is not reordered.
        /// </summary>
        private static readonly uint ZOrderOptions = SWP_NOACTIVATE | SWP_NOSIZE | SWP_NOMOVE | SWP_NOSENDCHANGING | SWP_NOOWNERZORDER;

        public RenderWindowService(Point position, Size size, Window ownerWindow, SolidColorBrush background)
        {
            Parameter.RequiresNotNull(ownerWindow, nameof(ownerWindow));
            Parameter.RequiresNotNull(background, nameof(background));

            this.renderWindowInterface = new RenderWindowInterface(
                new WindowInteropHelper(ownerWindow).Handle, background);

            this.handle = this.CreateRenderWindow(position, size);
            // Kept so ForceZOrder can place this window relative to its owner.
            this.ownerHandle = new WindowInteropHelper(ownerWindow).Handle;
        }

        ~RenderWindowService()
        {
            this.Dispose();
        }

        /// <summary>
        /// The native handle's value as a 32-bit int, wrapped as an id.
        /// </summary>
        public RenderWindowId RenderWindowId => (RenderWindowId)this.handle.ToInt32();

        public void Show()
        {
            RenderWindowInterface.ShowWindow(this.handle);
        }

        public void Hide()
        {
            RenderWindowInterface.HideWindow(this.handle);
        }

        public void ForceZOrder()
        {
            // Inserts the window after the owner handle in z-order; the zero position and size are
            // ignored because of the NOMOVE and NOSIZE flags.
            RenderWindowInterface.SetPosition(this.handle, this.ownerHandle, 0, 0, 0, 0, ZOrderOptions);
        }
        
        public void Move(Point position, Size size)
        {
            RenderWindowInterface.SetClientRectangle(this.handle, position, size);
        }

        public void Dispose()
        {
            if (!this.disposed)
            {
                this.renderWindowInterface.Dispose();
                RenderWindowInterface.DestroyWindow(this.handle);
            }

            this.disposed = true;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Uses the same truncation and one-pixel widening for fractional origins as child surface
        /// creation; X 3.2 with width 50 gives x 3, width 51.
        /// </summary>
        private IntPtr CreateRenderWindow(Point position, Size size)
        {
            int x = (int)position.X;
            int y = (int)position.Y;
            int width = (int)size.Width;
            int height = (int)size.Height;

            var xFract = position.X - x;
            var yFract = position.Y - y;

            if (xFract > 0)
            {
                width++;
            }

            if (yFract > 0)
            {
                height++;
            }

            return this.renderWindowInterface.CreateRenderWindow(x, y, width, height);
        }
    }
}
