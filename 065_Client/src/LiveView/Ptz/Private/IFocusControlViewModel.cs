namespace Client.LiveView.Ptz.Private
{
    using System.Windows.Input;
    using Client.Common.Cameras.Data;

    /// <summary>
    /// What callers use of <see cref="FocusControlViewModel"/>.
    /// </summary>
    public interface IFocusControlViewModel
    {
        ICommand SetFocusCommand { get; }

        ICommand SetAutofocusCommand { get; }

        CameraModel Camera { get; set; }
    }
}
