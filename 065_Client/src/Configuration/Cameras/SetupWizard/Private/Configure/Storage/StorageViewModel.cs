/*
 * Represents one recording drive on the storage page: the cameras assigned to it, the selection
 * among them, a free and total space text, and a camera count that includes cameras already
 * installed there. Dropping cameras on the drive runs ItemsDroppedCommand, which raises
 * ChangeStorage so the owner can move them. The count text is refreshed by the DriveInfoData and
 * NumberInstalledCameras setters and, after OnLoaded, by changes to Cameras.
 */
using Client.Discovery;
namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Storage
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using System.Linq;
  using System.Windows.Input;

  using Telvonex.Core.Contracts;
  using Telvonex.UI.Mvvm;

  using CA.Core.Text;

  using Client.Properties;

  using WindowsClientApi.Video.Recording;

  internal class StorageViewModel : ViewModelBase
  {
    public StorageViewModel(DriveInfoData driveInfoData)
    {
      ItemsDroppedCommand = new RelayCommand(this.ChangeStorageInternal);
      // Cameras must exist before DriveInfoData is set, because that setter computes the count
      // from Cameras.Count.
      Cameras = new ObservableCollection<IConfigureDiscoveredCamera>();
      SelectedCameras = new ObservableCollection<object>();

      DriveInfoData = driveInfoData;
      this.Title = driveInfoData?.Name;
    }

    public event EventHandler<StorageChangedEventArgs> ChangeStorage;

    public ICommand ItemsDroppedCommand { get; }

    public ObservableCollection<IConfigureDiscoveredCamera> Cameras
    {
      get
      {
        return this.Get<ObservableCollection<IConfigureDiscoveredCamera>>();
      }

      set
      {
        this.Set(value);
      }
    }

    public ObservableCollection<object> SelectedCameras
    {
      get
      {
        return this.Get<ObservableCollection<object>>();
      }

      set
      {
        this.Set(value);
      }
    }

    public DriveInfoData DriveInfoData
    {
      get
      {
        return this.Get<DriveInfoData>();
      }

      set
      {
        this.Set(value);
        // value is dereferenced here, so it must not be null.
        this.UpdateCameraCount();
        // A missing SizeFree or Size is shown as zero bytes.
        this.DiskInformation = Resources.StorageViewModel_DiskInformation.FormatUI(
          new object[] { DataSizeToString.GetByteSizeText(value.SizeFree ?? 0), DataSizeToString.GetByteSizeText(value.Size ?? 0) });
        this.IsAvailableSizeBelowMinimum = value.IsAvailableSizeBelowMinimum;
        this.IsAccountSizeBelowMinimum = value.IsAccountSizeBelowMinimum;
        this.IsDefaultDisk = value.IsSelected;
      }
    }

    public string Title
    {
      get { return this.Get<string>(); }
      set { this.Set(value); }
    }

    public string CameraCount
    {
      get { return this.Get<string>(); }
      set { this.Set(value); }
    }

    public string DiskInformation
    {
      get { return this.Get<string>(); }
      set { this.Set(value); }
    }

    public bool IsAvailableSizeBelowMinimum
    {
      get { return this.Get<bool>(); }
      set { this.Set(value); }
    }

    public bool IsAccountSizeBelowMinimum
    {
      get { return this.Get<bool>(); }
      set { this.Set(value); }
    }

    public bool IsDefaultDisk
    {
      get { return this.Get<bool>(); }
      set { this.Set(value); }
    }

    public string SearchFilter
    {
      get { return this.Get<string>(); }
      set { this.Set(value); }
    }

    public bool IsHidden
    {
      get { return this.Get<bool>(); }
      set { this.Set(value); }
    }

    public int NumberInstalledCameras
    {
      get
      {
        return this.Get<int>();
      }

      set
      {
        this.Set(value);
        this.UpdateCameraCount();
      }
    }

    public int NumberOfCameras
    {
      // Computed on each read, e.g. 2 installed cameras plus 1 assigned camera gives 3.
      get { return NumberInstalledCameras + Cameras.Count; }
    }

    public override void OnLoaded()
    {
      base.OnLoaded();

      // The handler is attached to the collection instance present at load time; OnUnloaded
      // detaches it from the current instance.
      Cameras.CollectionChanged += this.CamerasOnCollectionChanged;
      this.UpdateCameraCount();
    }

    public override void OnUnloaded()
    {
      base.OnUnloaded();

      Cameras.CollectionChanged -= this.CamerasOnCollectionChanged;
    }

    public void SetRetentionTimeOnSelectedCameras(string value)
    {
      // Each selected item is cast to IConfigureDiscoveredCamera, so a non-camera item throws
      // InvalidCastException.
      foreach (IConfigureDiscoveredCamera camera in SelectedCameras.Cast<IConfigureDiscoveredCamera>())
      {
        camera.RetentionTimeString = value;
      }
    }

    private void ChangeStorageInternal(object data)
    {
      // data must be a two-item list holding the source storage and the dropped items. A drop onto
      // the storage it came from is ignored. The event is raised with the source as sender and
      // this drive as the target.
      var list = data as List<object>;
      Parameter.RequiresNotNull(list);
      Parameter.Requires(list.Count == 2);

      object sender = list[0];
      if (sender == this)
      {
        return;
      }

      IEnumerable<IConfigureDiscoveredCamera> cameras = ConvertSelectedCameras(list[1]);

      this.ChangeStorage?.Invoke(sender, new StorageChangedEventArgs(this.DriveInfoData, cameras));
    }

    private void UpdateCameraCount()
    {
      // The singular text is used only for exactly one camera; zero and two or more use the plural
      // text.
      this.CameraCount = this.NumberOfCameras == 1
                      ? Resources.StorageViewModel_CameraCount_One.FormatUI(this.NumberOfCameras)
                      : Resources.StorageViewModel_CameraCount_Many.FormatUI(this.NumberOfCameras);
    }

    private void CamerasOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
      this.UpdateCameraCount();
    }

    /// <summary>
    /// Returns null when the argument isn't an IList. Otherwise it copies the items into a new
    /// list, so later selection changes don't alter what the event carries.
    /// </summary>
    private static IEnumerable<IConfigureDiscoveredCamera> ConvertSelectedCameras(object arg)
    {
      var source = arg as IList;
      if (source == null)
      {
        return null;
      }

      return source.Cast<IConfigureDiscoveredCamera>().ToList();
    }
  }
}
