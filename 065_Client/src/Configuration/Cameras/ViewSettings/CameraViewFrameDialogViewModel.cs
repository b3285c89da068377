namespace Client.Configuration.Cameras.ViewSettings
{
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Text.RegularExpressions;
  using System.Windows;

  using Telvonex.Core.Logging;
  using Telvonex.UI.Mvvm;

  using Client.Common.Cache.Cameras;
  using Client.Common.Cameras.Data;
  using Client.Common.UI.ValidationRules;
  using Client.Properties;

  /// <summary>
  /// View model for the camera view frame dialog.
  /// </summary>
  public class CameraViewFrameDialogViewModel : DialogViewModelBase
  {
    private readonly IViewService viewService;
    private readonly ICameraCacheService cameraCacheService;
    private readonly CameraModel camera;

    /// <summary>
    /// Initializes a new instance of the <see cref="CameraViewFrameDialogViewModel"/> class.
    /// </summary>
    public CameraViewFrameDialogViewModel(CameraModel camera, ICameraCacheService cameraCacheService, IViewService viewService)
    {
      this.RegisterValidators(
        () => this.CameraName,
        new NotNullOrWhiteSpaceValidationRule(Resources.ValidationRuleMessage_CameraViewNameCannotBeEmpty));

      this.cameraCacheService = cameraCacheService;
      this.viewService = viewService;

      this.camera = camera;

      // The name starts as the camera's current name. This class never writes the edited name back
      // to the camera model.
      this.CameraName = camera.Name;
    }

    /// <summary>
    /// Gets or sets the name of camera.
    /// </summary>
    public string CameraName { get => this.Get<string>(); set => this.Set(value); }

    /// <inheritdoc/>
    protected override bool OnOk()
    {
      Log.Info("CameraViewFrameDialog - OK Button Clicked");

      // check if the view frame names are unique to given camera
      var cameraCount = this.cameraCacheService.CameraList
        .Where(c => c.ServerId == this.camera.ServerId && c.Name == this.CameraName && c.Id != this.camera.Id)
        .Select(c => c.Id)
        .Count();

      // Only other cameras on the same server count. The camera itself is excluded by Id, so
      // keeping its current name never prompts.
      if (cameraCount == 0)
      {
        return true;
      }

      // ask, if we should continue saving
      var result = this.viewService.ShowMessageBox(
        this,
        Regex.Unescape(Resources.CameraDialog_NonUniqueName),
        Resources.Views_Edit_CameraView,
        MessageBoxButton.YesNo,
        MessageBoxImage.Question);

      // A duplicate name is allowed. Answering Yes accepts the dialog, and any other answer keeps
      // it from accepting.
      return result == MessageBoxResult.Yes;
    }
  }
}
