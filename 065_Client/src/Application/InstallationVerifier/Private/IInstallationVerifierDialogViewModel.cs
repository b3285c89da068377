namespace Client.Application.InstallationVerifier.Private
{
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using CA.Core.FileSystem;
    using Client.Common.Cache;
    using Client.Common.OS;
    using Client.Common.Telemetering;
    using Client.Configuration.Server.UserPermission;
    using Client.Properties;
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using WindowsClientApi.Services.InstallationVerifier;
    using static CA.Core.Properties.ResourceStringExtensions;
    using MessageBox = System.Windows.MessageBox;

    /// <summary>
    /// What callers use of <see cref="InstallationVerifierDialogViewModel"/>.
    /// </summary>
    internal interface IInstallationVerifierDialogViewModel : IDialogViewModelBase
    {
        string InfoText { get; set; }

        bool CollectingAvailableDevices { get; set; }

        int SupportedDeviceCount { get; }

        int TotalDeviceCount { get; }

        bool CanStartTests { get; }

        bool CanCancelTests { get; }

        string Title { get; }

        string? LatestRun { get; }

        int OverallProgress { get; set; }

        ObservableCollection<TestPhaseViewModel> TestPhases { get; set; }

        InstallationVerifierState OverallState { get; set; }

        ICommand StartTestsCommand { get; }

        ICommand CancelTestsCommand { get; }

        ICommand ViewReportCommand { get; }

        ICommand SaveReportCommand { get; }

        ICommand CloseCommand { get; }

        bool CanBeClosed { get; set; }

        void Dispose();
    }
}
