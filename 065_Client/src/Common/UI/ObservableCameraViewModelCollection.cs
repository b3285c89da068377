/*
 * Mirrors the selected server's camera cache list as CameraViewModel items and reports changes to
 * their check state. Subscribe hooks server selection and loads the current server. Update moves
 * the single cache handler to the new server's list and rebuilds the items through a Reset. Cache
 * changes are replayed by index so positions match the cache list, and every created item is
 * watched for IsChecked to keep the all-checked flag and both events current.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;

namespace Client.Common.UI
{
  public class ObservableCameraViewModelCollection : ObservableCollection<CameraViewModel>
  {
    private readonly ICacheService cacheService;
    private readonly IServerSelectionService serverSelectionService;
    private readonly Func<CameraModel, CameraViewModel> cameraViewModelProvider;
    /// <summary>
    /// The cache whose list is mirrored; it is replaced on each Update with a non-empty server id.
    /// </summary>
    private ICameraCache cameraCache;

    public ObservableCameraViewModelCollection(ICacheService cacheService,
      IServerSelectionService serverSelectionService,
      Func<CameraModel, CameraViewModel> cameraViewModelProvider)
      : base(new List<CameraViewModel>())
    {
      this.cacheService = cacheService;
      this.serverSelectionService = serverSelectionService;
      this.cameraViewModelProvider = cameraViewModelProvider;
    }

    public event EventHandler<EventArgs<bool>> IsAllCamerasCheckedChanged;
    /// <summary>
    /// Starts false and changes only inside ItemOnPropertyChanged, which raises
    /// IsAllCamerasCheckedChanged only when the value actually flips.
    /// </summary>
    public bool IsAllCamerasChecked { get; private set; }

    public void Subscribe()
    {
      serverSelectionService.SelectedServerChanged += OnSelectedServerChanged;
      Update(serverSelectionService.SelectedServerId);
    }

    public void Unsubscribe()
    {
      serverSelectionService.SelectedServerChanged -= OnSelectedServerChanged;

      if (cameraCache != null)
      {
        cameraCache.List.CollectionChanged -= OnCameraCollectionChanged;
      }

      foreach (var item in Items)
      {
        item.PropertyChanged -= ItemOnPropertyChanged;
      }
    }

    public void Update(ServerId serverId)
    {
      // The old list is detached first, so only one cache ever feeds this collection.
      if (cameraCache != null)
      {
        cameraCache.List.CollectionChanged -= OnCameraCollectionChanged;
      }

      // An empty server id or a missing cache leaves the current items in place.
      if (serverId != ServerId.Empty)
      {
        cameraCache = cacheService.TryGetCache<ICameraCache>(serverId);

        if (cameraCache == null)
        {
          return;
        }

        cameraCache.List.CollectionChanged += OnCameraCollectionChanged;
        // A synthetic Reset rebuilds all items from the new cache.
        OnCameraCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
      }
    }

    private void OnSelectedServerChanged(object sender, SelectedServerChangedEventArgs args)
    {
      Update(args.NewServerId);
    }

    private void OnCameraCollectionChanged(
      object sender,
      NotifyCollectionChangedEventArgs args)
    {
      switch (args.Action)
      {
        case NotifyCollectionChangedAction.Add:
          // Items are inserted at consecutive indices starting at NewStartingIndex; three items at
          // index 2 land at 2, 3 and 4.
          var insertIndex = args.NewStartingIndex;

          foreach (var item in args.NewItems.Cast<CameraModel>())
          {
            var newItem = cameraViewModelProvider(item);

            newItem.PropertyChanged += ItemOnPropertyChanged;

            Insert(insertIndex, newItem);
            insertIndex++;
          }

          break;
        case NotifyCollectionChangedAction.Remove:
          // Removes from the highest index down so the lower indices stay valid; two items
          // starting at index 4 remove index 5, then index 4.
          for (var i = args.OldStartingIndex + args.OldItems.Count - 1; i >= args.OldStartingIndex; i--)
          {
            var itemToRemove = Items.ElementAt(i);

            if (itemToRemove != null)
            {
              itemToRemove.PropertyChanged -= ItemOnPropertyChanged;
            }

            RemoveAt(i);
          }

          break;
        case NotifyCollectionChangedAction.Move:
          // Moves a single item, the one at OldStartingIndex.
          Move(args.OldStartingIndex, args.NewStartingIndex);
          break;
        case NotifyCollectionChangedAction.Replace:
        case NotifyCollectionChangedAction.Reset:
          // Replace is handled as a full rebuild; filling Items directly skips the per-item
          // notifications, so one Reset is raised at the end.
          foreach (var item in Items)
          {
            item.PropertyChanged -= ItemOnPropertyChanged;
          }

          Items.Clear();

          foreach (var item in cameraCache.List)
          {
            var newItem = cameraViewModelProvider(item);

            newItem.PropertyChanged += ItemOnPropertyChanged;

            Items.Add(newItem);
          }

          OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
          break;
        default:
          // Reached only for an action value outside the five handled ones.
          throw new ArgumentOutOfRangeException(nameof(args));
      }
    }

    public event EventHandler<EventArgs<bool>> IsCameraChecked;

    private void ItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != nameof(CameraViewModel.IsChecked))
      {
        return;
      }

      // Every IsChecked change is forwarded with the item as sender before the all-checked flag is
      // recomputed.
      IsCameraChecked?.Invoke(sender, new EventArgs<bool>((sender as CameraViewModel)?.IsChecked ?? false));

      // With three items, checking the last unchecked one flips the flag to true and raises the
      // event once; unchecking any item flips it back to false.
      var areAllItemsChecked = Items.All(i => i.IsChecked);

      if (areAllItemsChecked && !IsAllCamerasChecked)
      {
        IsAllCamerasChecked = true;
        IsAllCamerasCheckedChanged?.Invoke(this, new EventArgs<bool>(true));
      }
      else if (!areAllItemsChecked && IsAllCamerasChecked)
      {
        IsAllCamerasChecked = false;
        IsAllCamerasCheckedChanged?.Invoke(this, new EventArgs<bool>(false));
      }
    }
  }
}
