namespace Client.Common.UI.Controls.CustomToolTip
{
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// The tooltip shown over a device of the device lists; views bind to it.
    /// </summary>
    public interface IDeviceToolTipViewModel : IViewModelBase
    {
    }
}
