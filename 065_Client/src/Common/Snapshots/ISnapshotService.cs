/*
 * Takes a named, timestamped snapshot of a WPF visual at the given render and DPI sizes, and can
 * open its folder afterwards.
 */
namespace Client.Common.Snapshots
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    public interface ISnapshotService
    {
        void TakeSnapshot(
            Window owner,
            string name,
            DateTime dateTime,
            Visual snapshotElement,
            Size renderSize,
            Size dpiSize,
            bool openFolder);
    }
}
