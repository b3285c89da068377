/*
 * Commands for manual focus and for autofocus, next to the Camera they belong to.
 */
using System.Windows.Input;
using Client.Common.Cameras.Data;

namespace Client.Views.Cameras.Modules.Live.Private;

public interface IFocusControlViewModel
{
    ICommand SetFocusCommand { get; }

    ICommand SetAutofocusCommand { get; }

    CameraModel Camera { get; set; }
}
