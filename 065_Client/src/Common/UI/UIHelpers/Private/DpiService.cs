/*
 * Returns a visual's device scale factors from its presentation source's transform to device, for
 * example 1.5 and 1.5 at 150% display scaling, and throws if the visual has no presentation
 * source.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Client.Common.UI.UIHelpers.Private
{
    public class DpiService : IDpiService
    {
        public Size GetDpi(Visual visual)
        {
            PresentationSource presentationSource = PresentationSource.FromVisual(visual);
            if (presentationSource == null)
            {
                throw new InvalidOperationException("Could not get presentation source from visual.");
            }

            var dpiX = presentationSource.CompositionTarget.TransformToDevice.M11;
            var dpiY = presentationSource.CompositionTarget.TransformToDevice.M22;

            return new Size(dpiX, dpiY);
        }

        /// <summary>
        /// Measures the application's main window.
        /// </summary>
        public Size GetDpi()
        {
            return GetDpi(System.Windows.Application.Current.MainWindow);
        }
    }
}
