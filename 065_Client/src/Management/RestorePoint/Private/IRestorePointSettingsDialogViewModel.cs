namespace Client.Management.RestorePoint.Private
{
    using System.Globalization;
    using System.Linq.Expressions;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Controls.Numeric;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.Validation;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="RestorePointSettingsDialogViewModel"/>.
    /// </summary>
    public interface IRestorePointSettingsDialogViewModel : Telvonex.UI.Mvvm.IDialogViewModelBase
    {
        string Title { get; }

        bool IsAutomaticRestorePointsEnabled { get; set; }

        string MaxNumberOfAutomaticRestorePoints { get; set; }
    }
}
