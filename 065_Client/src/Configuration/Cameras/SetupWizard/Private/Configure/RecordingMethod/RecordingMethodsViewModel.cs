/*
 * Lets the setup wizard sort cameras into Motion, Continuous and No recording lists and move them
 * between lists, keeping each camera's SelectedRecordingType in step. The wizard calls
 * InitiateCamera to give a camera its default type. It calls NavigatedTo to subscribe to the three
 * lists and fill them from the wizard state, and NavigatedFrom or Uninitiate to unsubscribe. A
 * recording-type change event from a list moves cameras into the target list. The shared
 * ignoreSelectionEvent flag stops the selection handler from reacting to selection edits made
 * during that move.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.RecordingMethod
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using System.Linq;
  using System.Windows;
  using System.Windows.Media;

  using Telvonex.Core.Logging;
  using Telvonex.UI.Mvvm;

  using CA.Core.ApplicationSettings;

  using Client.Configuration.Cameras.SetupWizard.Private.Configure.Import;
  using Client.Properties;
  using Client.Themes;

  using WindowsClientApi.Video.CameraInstallation;

  /// <summary>
  /// Carries the target recording type and the cameras to move to it; the list that raises the
  /// event is passed as sender, and OnRecordingTypeChange treats it as the source list.
  /// </summary>
  internal class RecordingTypeChangedEventArgs : EventArgs
  {
    public RecordingTypeChangedEventArgs(RecordingType recordingType, IEnumerable<IConfigureDiscoveredCamera> cameras)
    {
      this.RecordingType = recordingType;
      this.Cameras = cameras;
    }

    public RecordingType RecordingType
    {
      get;
      private set;
    }

    public IEnumerable<IConfigureDiscoveredCamera> Cameras
    {
      get; 
      private set;
    }
  }

  internal class RecordingMethodsViewModel : CameraConfigurePluginBase
  {
    private readonly IViewService viewService;
    private readonly IProductInformation productInformation;

    /// <summary>
    /// True only while OnRecordingTypeChange rewrites SelectedCameras, so
    /// SelectedCamerasOnCollectionChanged skips those edits instead of clearing the selection in
    /// other lists.
    /// </summary>
    private bool ignoreSelectionEvent;

    public RecordingMethodsViewModel(IViewService viewService, IProductInformation productInformation)
    {
      this.viewService = viewService;
      this.productInformation = productInformation;

      // The view binds to this list, where separators sit in columns 1 and 3 between the three
      // methods in columns 0, 2 and 4; RecordingMethods below keeps only the three method view
      // models, in the order Motion, Continuous, NoRecording.
      this.RecordingMethodsWithSeperators = new List<IViewModelBase>
                                              {
                                                new RecordingMethodViewModel(RecordingType.Motion)
                                                {
                                                  Title = Resources.RecordingMethodsViewModel_MotionRecording,
                                                  Column = 0
                                                },
                                                new SeparatorViewModel
                                                {
                                                  Column = 1
                                                },
                                                new RecordingMethodViewModel(RecordingType.Continuous)
                                                {
                                                  Title = Resources.RecordingMethodsViewModel_ContinuousRecording,
                                                  Column = 2
                                                },
                                                new SeparatorViewModel
                                                {
                                                  Column = 3
                                                },
                                                new RecordingMethodViewModel(RecordingType.NoRecording)
                                                {
                                                  Title = Resources.RecordingMethodsViewModel_NoRecording,
                                                  Column = 4
                                                },
                                              };

      this.RecordingMethods = this.RecordingMethodsWithSeperators.Where(r => r is RecordingMethodViewModel).Cast<RecordingMethodViewModel>().ToList();
    }

    public override ImageSource TitleImageSource
    {
      get { return ThemeImageConstants.RecordingMethodSettings; }
    }

    public override string Title
    {
      get { return Resources.RecordingMethodViewModel_Title; }
    }

    public override CameraConfigurePluginOrder Order
    {
      get { return CameraConfigurePluginOrder.RecordingMethod; }
    }

    public string Filter
    {
      get
      {
        return this.Get<string>();
      }

      set
      {
        // The same filter text goes to every method list, so all three lists filter together.
        this.Set(value);
        foreach (RecordingMethodViewModel viewModel in this.RecordingMethods)
        {
          viewModel.SearchFilter = value;
        }
      }
    }

    public bool AnySiteDesignerCameras
    {
      get
      {
        return this.Get<bool>();
      }

      set
      {
        this.Set(value);
      }
    }

    public IEnumerable<RecordingMethodViewModel> RecordingMethods
    {
      get
      {
        return this.Get<IEnumerable<RecordingMethodViewModel>>();
      }

      set
      {
        this.Set(value);
      }
    }

    public IEnumerable<IViewModelBase> RecordingMethodsWithSeperators
    {
      get
      {
        return this.Get<IEnumerable<IViewModelBase>>();
      }

      set
      {
        this.Set(value);
      }
    }

    public override void InitiateCamera(IConfigureDiscoveredCamera camera)
    {
      // Motion is the default only for cameras that support it; all others start on Continuous.
      camera.SelectedRecordingType = camera.Camera.SupportsMotion ? RecordingType.Motion : RecordingType.Continuous;
    }

    public override void Uninitiate(SetupWizardState state)
    {
      foreach (RecordingMethodViewModel viewModel in this.RecordingMethods)
      {
        viewModel.RecordingTypeChange -= this.OnRecordingTypeChange;
        viewModel.SelectedCameras.CollectionChanged -= this.SelectedCamerasOnCollectionChanged;
      }
    }

    /// <summary>
    /// Handlers are attached before the lists are refilled, and NavigatedFrom detaches them again.
    /// </summary>
    public override void NavigatedTo(SetupWizardState state)
    {
      foreach (RecordingMethodViewModel viewModel in this.RecordingMethods)
      {
        viewModel.RecordingTypeChange += this.OnRecordingTypeChange;
        viewModel.SelectedCameras.CollectionChanged += this.SelectedCamerasOnCollectionChanged;
      }

      // Only cameras whose SelectedSiteDesignerCamera is null or SiteDesignerCamera.NullCamera are
      // placed in the lists. The query is deferred, so it is evaluated again for each method
      // below.
      IEnumerable<IConfigureDiscoveredCamera> cameras = state.CamerasToConfigure.Where(
        c => c.SelectedSiteDesignerCamera == SiteDesignerCamera.NullCamera || c.SelectedSiteDesignerCamera == null);

      // True when at least one camera has a real site-designer camera; those cameras appear in
      // none of the three lists.
      this.AnySiteDesignerCameras = state.CamerasToConfigure.Any(c => c.SelectedSiteDesignerCamera != null && c.SelectedSiteDesignerCamera != SiteDesignerCamera.NullCamera);

      foreach (RecordingMethodViewModel method in this.RecordingMethods)
      {
        // Each list gets a new collection holding the listed cameras whose SelectedRecordingType
        // equals its type, so a camera lands in at most one list.
        method.Cameras = new ObservableCollection<IConfigureDiscoveredCamera>(cameras.Where(c => c.SelectedRecordingType == method.RecordingType));
      }
    }

    public override void NavigatedFrom(SetupWizardState state)
    {
      foreach (RecordingMethodViewModel viewModel in this.RecordingMethods)
      {
        viewModel.RecordingTypeChange -= this.OnRecordingTypeChange;
        viewModel.SelectedCameras.CollectionChanged -= this.SelectedCamerasOnCollectionChanged;
      }
    }

    private void OnRecordingTypeChange(object sender, RecordingTypeChangedEventArgs args)
    {
      // The sender is the source list; a sender of any other type ends the handler without
      // changes.
      var item = sender as RecordingMethodViewModel;
      if (item == null)
      {
        return;
      }

      // First finds the target list among the three; a RecordingType not among Motion, Continuous
      // and NoRecording would throw InvalidOperationException.
      RecordingMethodViewModel setRecordingType = this.RecordingMethods.First(m => m.RecordingType == args.RecordingType);
      bool motionUnsupported = false;

      // Both selections are cleared and refilled under the flag. Without it, the selection handler
      // would clear lists during the move. The target ends with exactly the moved cameras
      // selected.
      this.ignoreSelectionEvent = true;
      setRecordingType.SelectedCameras.Clear();
      item.SelectedCameras.Clear();
      foreach (IConfigureDiscoveredCamera camera in args.Cameras)
      {
        // When the target is Motion, cameras without motion support stay in the source list. For
        // example, dropping three cameras where one lacks motion moves two and shows the warning
        // once after the loop.
        if (args.RecordingType == RecordingType.Motion && !camera.Camera.SupportsMotion)
        {
          motionUnsupported = true;
          continue;
        }

        item.Cameras.Remove(camera);
        setRecordingType.Cameras.Add(camera);
        setRecordingType.SelectedCameras.Add(camera);
        camera.SelectedRecordingType = args.RecordingType;
      }

      this.ignoreSelectionEvent = false;

      if (motionUnsupported)
      {
        string message = Resources.SummaryViewModel_MotionNotSupported_General_Message.FormatUI(this.productInformation.ProductName);
        this.viewService.ShowMessageBox(
          this,
          message,
          Resources.SummaryViewModel_MotionRecordingNotSupported_Title,
          MessageBoxButton.OK,
          MessageBoxImage.Exclamation);
      }
    }

    /// <summary>
    /// Keeps selection to one list. When a list's selection gains items, the recording type of its
    /// first selected camera picks the active list, and every other list with a selection is
    /// cleared. Empty selections, such as the result of Clear, are ignored.
    /// </summary>
    private void SelectedCamerasOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
      if (this.ignoreSelectionEvent)
      {
        return;
      }

      var collection = sender as ObservableCollection<object>;
      if (collection == null || !collection.Any())
      {
        return;
      }

      // Items are cast to the concrete ConfigureDiscoveredCamera, so every selected item must be
      // of that type.
      RecordingType recordingType = collection.Cast<ConfigureDiscoveredCamera>().First().SelectedRecordingType;

      foreach (RecordingMethodViewModel viewModel in this.RecordingMethods.Where(m => m.RecordingType != recordingType && m.SelectedCameras.Any()))
      {
        viewModel.SelectedCameras.Clear();
      }
    }
  }
}
