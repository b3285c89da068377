/*
 * Synchronous, cancellable operations on a VAPIX device's local storage. Recordings can be stopped
 * or deleted by id, and recordings can be listed. Disks can be listed either all at once or
 * filtered to given ids.
 */
using System.Collections.Generic;
using System.Threading;
using Telvonex.Vapix;
using JetBrains.Annotations;

namespace Telvonex.Net.Vapix.LocalStorage
{
    public interface ILocalStorageClient
    {
        [NotNull, PublicAPI]
        void StopLocalStorageRecording(
            [NotNull] VapixDevice device,
            [NotNull] string recordingId,
            CancellationToken ct);

        [NotNull, PublicAPI]
        void DeleteLocalStorageRecording(
            [NotNull] VapixDevice device,
            [NotNull] string recordingId,
            CancellationToken ct);

        [NotNull, ItemNotNull, PublicAPI]
        IReadOnlyList<LocalStorageDisk> ListLocalStorageDisks(
            [NotNull] VapixDevice device,
            CancellationToken ct);

        /// <summary>
        /// Overload that limits the disk listing to the given disk ids; like the other listings it
        /// returns a read-only list annotated as non-null with non-null items.
        /// </summary>
        [NotNull, ItemNotNull, PublicAPI]
        IReadOnlyList<LocalStorageDisk> ListLocalStorageDisks(
            [NotNull] VapixDevice device,
            [NotNull] IEnumerable<string> diskIds,
            CancellationToken ct);

        [NotNull, ItemNotNull, PublicAPI]
        IReadOnlyList<LocalStorageRecording> ListLocalStorageRecordings(
            [NotNull] VapixDevice device,
            CancellationToken ct);
    }
}
