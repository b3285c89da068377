namespace Client.Application.LogOn
{
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// The log-on page the main window shows while no server is selected.
    /// </summary>
    public interface ILogOnControlViewModel : IViewModelBase
    {
    }
}
