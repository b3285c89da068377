using System;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using ServiceControl.UI.Certificate;
using ServiceControl.UI.Database;
using ServiceControl.UI.General;
using ServiceControl.UI.Status;
using ServiceControl.UI.Tools;

namespace ServiceControl.UI
{
    /// <summary>
    /// The service control dialog: its tabs and Save / Default values (ServiceControlDialogViewModel).
    /// </summary>
    public interface IServiceControlDialogViewModel : IWindowViewModelBase
    {
        event EventHandler<EventArgs> Unloaded;
        bool IsLoaded { get; }
        ICommand SaveCommand { get; }
        ICommand DefaultValuesCommand { get; }
        string Title { get; }
        int SelectedIndex { get; set; }
        bool IsModificationsAllowed { get; set; }
        IGeneralControlViewModel GeneralControlViewModel { get; }
        IDatabaseControlViewModel DatabaseControlViewModel { get; }
        IToolsControlViewModel ToolsControlViewModel { get; }
        IStatusControlViewModel StatusControlViewModel { get; }
        ICertificateControlViewModel CertificateControlViewModel { get; }
    }
}
