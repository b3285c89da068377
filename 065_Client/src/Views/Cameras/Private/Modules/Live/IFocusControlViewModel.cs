/*
 * A focus control view model with set focus and autofocus commands for a settable camera.
 */
using Client.Common.Cameras.Data;
using System.Windows.Input;

namespace Client.Views.Cameras.Private.Modules.Live
{
    public interface IFocusControlViewModel
    {
        ICommand SetFocusCommand { get; }

        ICommand SetAutofocusCommand { get; }

        CameraModel Camera { get; set; }
    }
}
