namespace Client.Configuration.Cameras.ViewSettings
{
  using System.Collections.ObjectModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;

  using Telvonex.Core.Logging;
  using Telvonex.UI.Mvvm;
  using Telvonex.UI.Mvvm.Validation;

  using Client.Common.Cameras.Data;
  using Client.Common.UI.ValidationRules;
  using Client.Properties;

  /// <summary>
  /// View model for the add camera view frame dialog.
  /// </summary>
  public class AddCameraViewFrameDialogViewModel : DialogViewModelBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AddCameraViewFrameDialogViewModel"/> class.
    /// </summary>
    /// <param name="cameras">The cameras used to populate the combobox for camera selection.</param>
    public AddCameraViewFrameDialogViewModel(ObservableCollection<CameraModel> cameras)
    {
      this.Cameras = cameras;
      // Preselects the first camera so the dialog opens with a choice. When the list is empty this
      // stays null, and the registered NotNullValidator reports InvalidCamera.
      this.SelectedCamera = this.Cameras.FirstOrDefault();
      this.RegisterValidators(
        () => this.SelectedCamera,
        () => true,
        new NotNullValidator(Resources.InvalidCamera));
    }

    /// <summary>
    /// Gets or sets the list of cameras.
    /// </summary>
    public ObservableCollection<CameraModel> Cameras
    {
      get => this.Get<ObservableCollection<CameraModel>>();

      set => this.Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether any camera is available or not.
    /// </summary>
    public bool AnyCameras => this.Cameras.Any();

    /// <summary>
    /// Gets or set the selected camera.
    /// </summary>
    public CameraModel SelectedCamera { get => this.Get<CameraModel>(); set => this.Set(value); }

    /// <inheritdoc/>
    protected override bool OnOk()
    {
      Log.Info("AddCameraViewFrameDialog - OK Button Clicked");
      // OnOk adds no check of its own. Whether a camera was chosen is left to the validator
      // registered in the constructor.
      return true;
    }
  }
}
