namespace Client.Management.RestorePoint.ReplaceWizard.SelectConfiguration.Parameters
{
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Client.Common.UI.Wizard;
    using Client.Management.RestorePoint.ParameterControl;
    using Client.Properties;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    /// <summary>
    /// What callers use of <see cref="ParametersControlViewModel"/>.
    /// </summary>
    internal interface IParametersControlViewModel : IWizardPage<WizardState>
    {
        Visibility ParameterListDiffVisibility { get; }

        Visibility NoParametersMessageVisibility { get; }

        ISelectParameterListDiffControlViewModel ParameterListControlViewModel { get; }
    }
}
