/*
 * Bindable contract for ONVIF focus control: commands to set, autofocus and stop focus, plus the
 * camera, the focus modes, and position input state.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Client.Common.Cameras.Data;

namespace Client.Views.Cameras.Modules.Live.Private.Onvif;

public interface IOnvifFocusControlViewModel
{
    ICommand SetFocusCommand { get; }
    ICommand SetAutofocusCommand { get; }
    ICommand StopFocusCommand { get; }
    CameraModel Camera { get; set; }
    ObservableCollection<string> OnvifFocusModes { get; set; }
    string SelectedFocusMode { get; set; }
    /// <summary>
    /// One flag per ONVIF move type; the interface itself does not enforce that only one is set.
    /// </summary>
    bool AbsoluteSelected { get; set; }
    bool ContinuousSelected { get; set; }
    bool RelativeSelected { get; set; }
    string Position { get; set; }
    string PositionRange { get; set; }
    bool ValidPosition { get; set; }
}
