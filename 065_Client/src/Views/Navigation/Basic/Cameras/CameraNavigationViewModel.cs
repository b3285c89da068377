/*
 * Holds the camera list for a navigation panel and tracks three separate items in it: the selected
 * one, the one to scroll into view, and the one navigated to. The first and last are mirrored onto
 * each item's IsSelected and IsNavigatedTo flags, so only one item carries each flag. Setting
 * NavigateToCamera raises NavigationRequested with the item's camera. OnDoubleClick, called by the
 * double-click behavior, raises DoubleClick. SelectNext and SelectPrevious step through the
 * cameras sorted by name, wrapping at either end, and set both the selection and the scroll
 * target.
 */
namespace Client.Views.Navigation.Basic.Cameras
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Input;

  using Common.Cameras.Data;
  using Client.Common.UI;
  using Client.Views.Navigation.Commands;

  using Telvonex.UI.Mvvm;
  using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

  public class CameraNavigationViewModel : ViewModelBase, ICameraNavigationViewModel
  {
    public event EventHandler<CameraNavigatedEventArgs> NavigationRequested;

    public event EventHandler<DoubleClickEventArgs> DoubleClick;

    public ICommand EditCameraCommand { get; }

    public IConcurrentObservableCollection<CameraItemModel> Cameras
    {
      get { return Get<IConcurrentObservableCollection<CameraItemModel>>(); }
      set { Set(value); }
    }

    public CameraItemModel SelectedCamera
    {
      get { return Get<CameraItemModel>(); }
      set
      {
        // A null value is ignored, so this setter never clears the selection.
        if (value == null)
        {
          return;
        }

        // The old item's flag is cleared before the new value is stored.
        if (SelectedCamera != null)
        {
          SelectedCamera.IsSelected = false;
        }

        Set(value);
        value.IsSelected = true;
      }
    }

    public CameraItemModel ScrollToCamera
    {
      get { return Get<CameraItemModel>(); }
      set { Set(value); }
    }

    public CameraItemModel NavigateToCamera
    {
      get { return Get<CameraItemModel>(); }
      set
      {
        // Assigning null clears the old item's flag without raising NavigationRequested.
        if (NavigateToCamera != null)
        {
          NavigateToCamera.IsNavigatedTo = false;
        }

        Set(value);
        if (value != null)
        {
          value.IsNavigatedTo = true;
          this.NavigationRequested?.Invoke(this, new CameraNavigatedEventArgs(value.Camera));
        }
      }
    }

    public bool IsSelected
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    public string Filter
    {
      get { return Get<string>(); }
      set
      {
        Set(value);
        // When the filter is emptied, the list scrolls back to the selected camera.
        if (string.IsNullOrWhiteSpace(value))
        {
          ScrollToCamera = SelectedCamera;
        }
      }
    }

    public CameraNavigationViewModel(Func<CommandOptions, EditCameraNameCommand> editCameraCommandProvider)
    {
      EditCameraCommand = editCameraCommandProvider(CreateCommandOptions());
    }

    public void SetSelection(CameraModel item)
    {
      // A camera matches on the pair of Id and ServerId. If nothing matches, SelectedCamera stays
      // as it was and ScrollToCamera becomes null.
      var camera = this.Cameras.FirstOrDefault(c => c.Camera.Id == item.Id && c.Camera.ServerId == item.ServerId);
      SetSelection(camera);
    }

    /// <summary>
    /// Clears only the navigated-to camera; SelectedCamera is left unchanged.
    /// </summary>
    public void ClearSelection()
    {
      this.NavigateToCamera = null;
    }

    public void SelectNext()
    {
      if (!this.Cameras.Any())
      {
        return;
      }

      var cameras = this.Cameras.OrderBy(c => c.Camera.Name).ToList();

      if (this.SelectedCamera == null)
      {
        SetSelection(cameras.First());
        return;
      }

      // With cameras A, B and C and B selected, index 1 becomes 2, giving C. With C selected, 3
      // wraps to 0, giving A. A selected item missing from the list gives IndexOf -1, which
      // becomes 0, giving the first.
      int currentIndex = cameras.IndexOf(this.SelectedCamera);
      currentIndex++;

      if (currentIndex >= cameras.Count)
      {
        currentIndex = 0;
      }

      var next = cameras.ElementAt(currentIndex);
      SetSelection(next);
    }

    public void SelectPrevious()
    {
      if (!this.Cameras.Any())
      {
        return;
      }

      var cameras = this.Cameras.OrderBy(c => c.Camera.Name).ToList();

      if (this.SelectedCamera == null)
      {
        SetSelection(cameras.Last());
        return;
      }

      // A selected item missing from the list gives -1, which becomes -2, wrapping to the last
      // camera.
      int currentIndex = cameras.IndexOf(this.SelectedCamera);
      currentIndex--;

      if (currentIndex < 0)
      {
        currentIndex = cameras.Count - 1;
      }

      var previous = cameras.ElementAt(currentIndex);
      SetSelection(previous);
    }

    public override void OnLoaded()
    {
      base.OnLoaded();
      // Raises a change notification for every property, so bindings read values that were set
      // before the view loaded.
      NotifyAllPropertiesChanged();
    }

    internal void OnDoubleClick(IEnumerable<CameraItemModel> items)
    {
      // Only the items are passed; the remaining arguments are null, null and false.
      DoubleClick?.Invoke(this, new DoubleClickEventArgs(items, null, null, false));
    }

    private void SetSelection(CameraItemModel camera)
    {
      SelectedCamera = camera;
      ScrollToCamera = camera;
    }

    private CommandOptions CreateCommandOptions()
    {
      return new CommandOptions(this, null);
    }
  }
}
