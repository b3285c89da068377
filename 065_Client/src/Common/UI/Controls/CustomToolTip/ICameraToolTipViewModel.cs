namespace Client.Common.UI.Controls.CustomToolTip
{
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// The tooltip shown over a camera (name, snapshot, status); views bind to it.
    /// </summary>
    public interface ICameraToolTipViewModel : IViewModelBase
    {
        string ServerName { get; }
    }
}
