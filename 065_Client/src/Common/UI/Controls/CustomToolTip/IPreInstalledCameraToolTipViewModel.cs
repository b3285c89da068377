namespace Client.Common.UI.Controls.CustomToolTip
{
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// The tooltip shown over a discovered camera that is not installed yet; views bind to it.
    /// </summary>
    public interface IPreInstalledCameraToolTipViewModel : IViewModelBase
    {
    }
}
