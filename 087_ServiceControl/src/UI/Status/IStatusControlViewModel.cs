/*
 * Declares what a status view binds to: start, stop and restart commands for the Acs and database
 * services, plus settable Acs status text.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace ServiceControl.UI.Status
{
    public interface IStatusControlViewModel : IViewModelBase
    {
        ICommand StartAcsServiceCommand { get; }
        ICommand StopAcsServiceCommand { get; }
        ICommand RestartAcsServiceCommand { get; }
        ICommand StartDatabaseServiceCommand { get; }
        ICommand StopDatabaseServiceCommand { get; }
        ICommand RestartDatabaseServiceCommand { get; }
        string AcsServiceStatusText { get; set; }
    }
}
