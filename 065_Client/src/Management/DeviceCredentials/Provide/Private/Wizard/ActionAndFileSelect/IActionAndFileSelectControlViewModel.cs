namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.ActionAndFileSelect
{
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard.ActionAndFileSelect;
    using Client.Properties;
    using Telvonex.UI.Mvvm;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.Core.Threading;

    /// <summary>
    /// What callers use of <see cref="ActionAndFileSelectControlViewModel"/>.
    /// </summary>
    internal interface IActionAndFileSelectControlViewModel : IWizardPage<WizardState>
    {
        string MethodText { get; }

        string OperateOnSelectedDevicesText { get; }

        string OperateBasedOnCsvFileText { get; }

        string FileText { get; }

        string BrowseButtonText { get; }

        MethodType MethodType { get; set; }

        Visibility FileBrowseVisibility { get; }

        ICommand BrowseFileCommand { get; }

        string FileNameText { get; set; }
    }
}
