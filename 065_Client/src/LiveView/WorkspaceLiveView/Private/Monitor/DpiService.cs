using System.Windows;
using System.Windows.Media;

// ReSharper disable once CheckNamespace
namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    /// <summary>
    /// Service to get DPI information.
    /// </summary>
    public class DpiService : IDpiService
    {
        /// <summary>
        /// Gets the DPI for the specified <paramref name="visual"/>.
        /// </summary>
        /// <param name="visual">Visual to get DPI of.</param>
        /// <returns>The DPI size.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown if presentation source 
        /// couldn't be retrieved.</exception>
        public Size GetDpi(Visual visual)
        {
            var source = PresentationSource.FromVisual(visual);
            
            if (source == null)
            {
                throw new System.InvalidOperationException("Could not get presentation source from visual.");
            }

            // TransformToDevice holds the scale factor, not dots per inch. At 144 DPI, M11 and M22
            // are 1.5; multiply by 96 to get DPI.
            var transformMatrix = source.CompositionTarget.TransformToDevice;

            return new Size(transformMatrix.M11, transformMatrix.M22);
        }

        /// <summary>
        /// Gets the DPI for the main window.
        /// </summary>
        /// <returns>The DPI size.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown if presentation source 
        /// couldn't be retrieved.</exception>
        public Size GetDpi()
        {
            // Throws InvalidOperationException if the main window is not yet shown and so has no
            // presentation source.
            return GetDpi(System.Windows.Application.Current.MainWindow);
        }
    }
}
