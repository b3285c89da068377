/*
 * Declares a thumbnail whose read-only image is set through SetThumbnail, plus settable loading
 * and failure flags.
 */
using System.ComponentModel;
using System.Windows.Media.Imaging;

using Telvonex.UI.Mvvm;



namespace Client.Recording.FrameGrabber
{
    public interface IThumbnailViewModel : IViewModelBase, INotifyPropertyChanged
    {
        BitmapSource Image { get; }

        bool IsLoading { get; set; }

        bool IsFailed { get; set; }

        void SetThumbnail(BitmapSource bitmapSource);
    }
}
