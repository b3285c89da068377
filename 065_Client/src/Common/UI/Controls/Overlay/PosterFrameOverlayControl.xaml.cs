/*
 * Overlays a poster-frame image, exposing the image source, fill mode and a showing flag as
 * dependency properties. When the image source changes, the posterFrame element is passed to
 * SnapshotHelper.UpdateSnapshotImage with the fill mode, the control's actual size and the
 * bitmap's size. The background is black while an image is set and transparent otherwise.
 */
namespace Client.Common.UI.Controls.Overlay
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Telvonex.MediaEngine.Streaming.Data;
    using Telvonex.MediaEngine.UI;

    /// <summary>
    /// Interaction logic for PosterFrameOverlayControl.xaml
    /// </summary>
    public partial class PosterFrameOverlayControl : UserControl
    {
        /// <summary>
        /// Only this property has a change callback. Changing FillMode or the control's size alone
        /// does not re-run the snapshot update.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(
            nameof(ImageSource), typeof(ImageSource), typeof(PosterFrameOverlayControl),
            new PropertyMetadata(OnImageSourceUpdated));

        public static readonly DependencyProperty IsShowingPosterFrameProperty = DependencyProperty.Register(
            nameof(IsShowingPosterFrame), typeof(bool), typeof(PosterFrameOverlayControl));

        public static readonly DependencyProperty FillModeProperty = DependencyProperty.Register(
            nameof(FillMode), typeof(FillMode), typeof(PosterFrameOverlayControl));

        public PosterFrameOverlayControl()
        {
            this.InitializeComponent();
        }

        public bool IsShowingPosterFrame
        {
            get { return (bool)this.GetValue(IsShowingPosterFrameProperty); }
            set { this.SetValue(IsShowingPosterFrameProperty, value); }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)this.GetValue(ImageSourceProperty); }
            set { this.SetValue(ImageSourceProperty, value); }
        }

        public FillMode FillMode
        {
            get { return (FillMode)this.GetValue(FillModeProperty); }
            set { this.SetValue(FillModeProperty, value); }
        }

        private static void OnImageSourceUpdated(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (PosterFrameOverlayControl)d;
            // Only a BitmapSource triggers the snapshot update. Other sources and null skip it but
            // still set the background below. ActualWidth and ActualHeight are 0 before the first
            // layout pass.
            if (e.NewValue is System.Windows.Media.Imaging.BitmapSource posterFrame)
            {
                SnapshotHelper.UpdateSnapshotImage(control.posterFrame, control.FillMode, new Size(control.ActualWidth, control.ActualHeight), new Size(posterFrame.Width, posterFrame.Height));
            }

            // Black behind a set image and transparent when the source is cleared, so an empty
            // overlay paints nothing.
            control.Background = control.ImageSource != null ? Brushes.Black : Brushes.Transparent;
        }
    }
}
