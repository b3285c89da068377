/*
 * Exposes a camera view to UI automation. Its name is the stream status text of the view's
 * CameraViewModel, and a read-only Value pattern reports the current video bitrate as text.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Telvonex.Core.Logging;
using Client.Views.Cameras;

namespace Client.Views.Cameras.Private
{
    internal sealed class CameraViewAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
    {
        public CameraViewAutomationPeer(CameraView owner)
            : base(owner)
        {
        }

        public string Value => this.GetVideoBitrate();

        bool IValueProvider.IsReadOnly => true;

        /// <summary>
        /// Only the Value pattern is answered by this peer; all other patterns defer to the base
        /// peer.
        /// </summary>
        public override object GetPattern(PatternInterface patternInterface)
        {
            if (patternInterface != PatternInterface.Value)
            {
                return base.GetPattern(patternInterface);
            }

            return this;
        }

        public void SetValue(string value)
        {
            // The value is read-only, so writes always throw.
            throw new NotSupportedException();
        }

        protected override string GetNameCore()
        {
            return (((FrameworkElement)(Owner as CameraView))?.DataContext as CameraViewModel)?.CameraStreamViewModel?.StatusText ?? string.Empty;
        }

        private string GetVideoBitrate()
        {
            var bitrate = string.Empty;

            // A null anywhere along the data context chain leaves the bitrate empty.
            var videoSurface =
              (((FrameworkElement)(this.Owner as CameraView))?.DataContext as CameraViewModel)?
              .CameraStreamViewModel.SmoothVideoViewModel?.StreamController?.Metrics?.VideoBitrate / 1000;

            if (videoSurface.HasValue)
            {
                // The metric divided by 1000 is printed with one decimal in invariant culture, so
                // 2345.678 becomes "{Bitrate: 2345.7}"; with no value, the result is "{Bitrate:
                // }".
                bitrate = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0}", videoSurface);
            }

            return "{Bitrate: " + bitrate + "}";
        }
    }
}
