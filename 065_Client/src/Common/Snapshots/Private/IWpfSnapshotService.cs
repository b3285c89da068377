/*
 * Renders a WPF visual into a BitmapSource using the given render and DPI sizes.
 */
namespace Client.Common.Snapshots.Private
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public interface IWpfSnapshotService
    {
        BitmapSource GetSnapshot(Visual element, Size renderSize, Size dpiSize);
    }
}
