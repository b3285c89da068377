/*
 * Contract for the service status panel: start, stop and restart commands, plus the status text,
 * upgrade progress, backup flag and the visibility of the upgrade and progress displays.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Admin.UI
{
    public interface IStatusControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        #region Public properties

        ICommand StartServiceCommand { get; }
        ICommand StopServiceCommand { get; }
        ICommand RestartServiceCommand { get; }
        string StatusText { get; set; }
        int UpgradeProgress { get; set; }
        bool IsBackingUpDatabase { get; set; }
        Visibility IsDisplayingUpgradeStatus { get; set; }
        Visibility IsDisplayingProgress { get; set; }

        #endregion
    }
}
