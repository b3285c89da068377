namespace Client.Common.Cache.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Telvonex.UI.UIDispatcher;
    using Client.Common.Cache.Cameras;
    using Client.Common.Cameras.Data;
    using Client.Common.UI;

    /// <summary>
    /// Manages a UI collection of camera models with all mutations scheduled
    /// onto the UI thread via <see cref="IDispatcherService"/>.
    /// </summary>
    /// <typeparam name="T">The view model type stored in the collection.</typeparam>
    internal class CameraCollectionManager<T> where T : CameraViewModel
    {
        private readonly ConcurrentObservableCollection<T> collection;
        private readonly Action<T, T> updateItemFunc;
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraCollectionManager{T}"/> class.
        /// </summary>
        /// <param name="collection">The concurrent observable collection this manager operates on.</param>
        /// <param name="updateItemFunc">Copies properties from a loaded model into the existing item (old, new).</param>
        /// <param name="dispatcherService">The dispatcher service for thread-safe UI mutations.</param>
        public CameraCollectionManager(
            ConcurrentObservableCollection<T> collection,
            Action<T, T> updateItemFunc,
            IDispatcherService dispatcherService)
        {
            this.collection = collection;
            this.updateItemFunc = updateItemFunc;
            this.dispatcherService = dispatcherService;
        }

        /// <summary>
        /// Occurs when a camera is loaded or updated in the collection.
        /// </summary>
        public event EventHandler<CameraUpdatedEventArgs> CameraUpdated;

        /// <summary>
        /// Called when a loaded camera model is ready to be placed into the collection.
        /// Updates an existing item with the same <see cref="CameraId"/> or adds a new one.
        /// </summary>
        /// <param name="cameraId">The camera identifier.</param>
        /// <param name="loadedModel">The fully loaded view model.</param>
        public void OnCameraLoaded(CameraId cameraId, T loadedModel)
        {
            // The lookup and the add run inside the same UI-thread callback, so two loads of one
            // camera cannot both miss the lookup and add duplicates.
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                // Matching is by CameraId built from each item's camera, not by reference, so a
                // freshly loaded model replaces the item for the same camera.
                var existingVm = this.collection.FirstOrDefault(vm => new CameraId(vm.Camera) == cameraId);
                if (existingVm != null)
                {
                    // The existing item stays in the collection and only takes the loaded values,
                    // so bindings to it remain valid; the loaded model itself is discarded.
                    this.updateItemFunc(existingVm, loadedModel);
                    existingVm.IsReadyForConfiguration = true;
                }
                else
                {
                    loadedModel.IsReadyForConfiguration = true;
                    this.collection.Add(loadedModel);
                }

                // The event carries the loaded model's camera even when an existing item was
                // updated, and it is raised on the UI thread after the collection changes.
                this.CameraUpdated?.Invoke(this, new CameraUpdatedEventArgs(loadedModel.Camera));
                return;
            });
        }

        /// <summary>
        /// Removes the matching camera from the collection.
        /// </summary>
        /// <param name="camera">The camera model to match by reference.</param>
        public void OnCameraDeleted(CameraModel camera)
        {
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                // Unlike loading, removal matches the camera model by reference, so a different
                // instance describing the same camera removes nothing.
                var existingVm = this.collection.FirstOrDefault(v => v.Camera == camera);
                if (existingVm != null)
                {
                    this.collection.Remove(existingVm);
                }

                return;
            });
        }

        /// <summary>
        /// Marks all items whose <see cref="CameraId"/> is in <paramref name="cameraIds"/> as
        /// not ready for configuration.
        /// </summary>
        /// <param name="cameraIds">The camera identifiers to mark as not ready.</param>
        public void MarkNotReady(IEnumerable<CameraId> cameraIds)
        {
            // The ids are copied before dispatch, so a lazy or later-changed sequence is read once
            // on the calling thread; duplicates collapse.
            var idSet = new HashSet<CameraId>(cameraIds);

            this.dispatcherService.DispatchOnUIThread(() =>
            {
                foreach (var item in this.collection)
                {
                    if (idSet.Contains(new CameraId(item.Camera)))
                    {
                        item.IsReadyForConfiguration = false;
                    }
                }

                return;
            });
        }

        /// <summary>
        /// Clears all items from the collection on the UI thread.
        /// </summary>
        public void Clear()
        {
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                this.collection.Clear();
                return;
            });
        }
    }
}
