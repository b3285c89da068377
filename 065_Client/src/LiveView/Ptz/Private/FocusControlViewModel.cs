/*
 * View model that turns focus button presses into PTZ service calls for the bound camera. Its two
 * relay commands forward to the service, which resolves the camera's controller.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Views.Cameras;

namespace Client.LiveView.Ptz.Private
{
  [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP1001:AllFieldsMustCarryPrefix", Justification = "Required WPF bindings.")]
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Ignored")]
  public class FocusControlViewModel : ViewModelBase, IFocusControlViewModel
  {
    private readonly IPtzCommandService ptzCommandService;

    public FocusControlViewModel(IPtzCommandService ptzCommandService)
    {
      this.ptzCommandService = ptzCommandService;
      this.SetFocusCommand = new RelayCommand(this.SetFocus);
      this.SetAutofocusCommand = new RelayCommand(this.SetAutofocus);
    }

    public ICommand SetFocusCommand { get; private set; }

    public ICommand SetAutofocusCommand { get; private set; }

    /// <summary>
    /// Stored in the base class under the "Camera" key and passed as is to every service call.
    /// </summary>
    public CameraModel Camera
    {
      get
      {
        return this.Get<CameraModel>("Camera");
      }

      set
      {
        this.Set(value, "Camera");
      }
    }

    private void SetFocus(object parameter)
    {
      // The command parameter must be a string holding an integer, e.g. "-2" gives steps = -2; any
      // other value makes int.Parse or the cast throw.
      int steps = int.Parse((string)parameter, CultureInfo.InvariantCulture);
      this.ptzCommandService.Focus(this.Camera, steps);
    }

    private void SetAutofocus(object parameter)
    {
      // Always requests On; the command parameter is ignored.
      this.ptzCommandService.Autofocus(this.Camera, WindowsClientApi.Video.Ptz.OnOff.On);
    }
  }
}
