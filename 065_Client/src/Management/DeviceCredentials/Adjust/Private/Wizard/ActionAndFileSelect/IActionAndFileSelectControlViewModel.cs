namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.ActionAndFileSelect
{
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard.ActionAndFileSelect;

    /// <summary>
    /// What callers use of <see cref="ActionAndFileSelectControlViewModel"/>.
    /// </summary>
    internal interface IActionAndFileSelectControlViewModel : IWizardPage<WizardState>
    {
        string MethodText { get; }

        string OperateOnSelectedDevicesText { get; }

        string OperateBasedOnCsvFileText { get; }

        string ActionText { get; }

        string SetPasswordText { get; }

        string AddUserText { get; }

        string RemoveUserText { get; }

        string ListUsersText { get; }

        string FileText { get; }

        string BrowseButtonText { get; }

        ActionType ActionType { get; set; }

        MethodType MethodType { get; set; }

        bool ListUsersEnabled { get; }

        Visibility FileBrowseVisibility { get; }

        ICommand BrowseFileCommand { get; }

        string FileNameText { get; set; }
    }
}
