namespace Client.Application.RemoteAccess
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using CA.Core.Processes;
    using Client.Common.RemoteAccess;
    using Client.Application.RemoteAccess.Private;

    /// <summary>
    /// What callers use of <see cref="RemoteAccessUsageViewModel"/>.
    /// </summary>
    internal interface IRemoteAccessUsageViewModel : IDialogViewModelBase
    {
        ICommand ShowServiceLevelPageCommand { get; }

        string ServiceLevel { get; set; }

        string DataSummary { get; set; }

        double UsedData { get; set; }

        double MaximumData { get; set; }

        double UsedOverage { get; set; }

        double MaximumOverage { get; set; }

        string OverageSummary { get; set; }

        bool IsOverageActivated { get; set; }

        bool IsUnlimited { get; set; }

        bool HasAddress { get; set; }

        ObservableCollection<RemoteServerModel> Servers { get; set; }
    }
}
