namespace Telvonex.MediaEngine.Services.Rendering
{
    using System;
    using System.Windows;
    
    /// <summary>
    /// This interface provides the functionality for a given vmr9 and a window pair.
    /// </summary>
    public interface IRenderWindowService : IDisposable
    {
        /// <summary>
        /// Gets the RenderWindowID. 
        /// </summary>
        RenderWindowId RenderWindowId { get; }

        /// <summary>
        /// Shows of the window media engine is in full screen mode.
        /// </summary>
        void Show();

        /// <summary>
        /// Hides the window.
        /// </summary>
        void Hide();

        /// <summary>
        /// Moved the window to given position and size.
        /// </summary>
        /// <param name="position">The new window position.</param>
        /// <param name="size">The new window size.</param>
        void Move(Point position, Size size);

        /// <summary>
        /// Puts the render window back in its place in the Z-order.
        /// </summary>
        void ForceZOrder();
    }
}
