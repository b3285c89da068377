using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using ServiceControl.Components.StatusReceiving;
using ServiceControl.Data;
using ServiceControl.Process;
using ServiceControl.UI.Commands;
using ServiceControl.UI.Status;
using Xunit;

namespace ServiceControl.Tests
{
    /// <summary>
    /// The status tab's view model over the two services' status and commands.
    /// </summary>
    public class StatusControlTests
    {
        [Fact]
        public void A_status_change_raised_while_the_services_initialize_enables_the_buttons_for_the_new_status()
        {
            // The first poll inside Initialize finds the service running, not stopped as it was seeded.
            var acsStatus = new Status { StatusOnInitialize = ServiceControllerStatus.Running };
            var acsCommands = new Commands();
            var databaseStatus = new Status { CurrentStatus = ServiceControllerStatus.Running };
            var databaseCommands = new Commands();

            var viewModel = new StatusControlViewModel(
                acsStatus,
                acsCommands,
                () => new StartAcsServiceCommand(acsCommands, acsStatus, null, null, null),
                () => new StopAcsServiceCommand(acsCommands, acsStatus, null, null, null),
                () => new RestartAcsServiceCommand(acsCommands, acsStatus, null, null, null),
                databaseStatus,
                databaseCommands,
                () => new StartDatabaseServiceCommand(databaseCommands, databaseStatus, null, null, null),
                () => new StopDatabaseServiceCommand(databaseCommands, databaseStatus, acsStatus, null, null, null),
                () => new RestartDatabaseServiceCommand(databaseCommands, databaseStatus, acsStatus, null, null, null));

            Assert.True(viewModel.CanStopAcsService);
            Assert.False(viewModel.CanStartAcsService);
        }

        private sealed class Status : IAcsServiceStatus, IDatabaseServiceStatus
        {
            public ServiceControllerStatus? StatusOnInitialize { get; set; }

            public event EventHandler StatusChanged;
            public event EventHandler<UpgradeStatusEventArgs> UpgradeStatusChanged { add { } remove { } }
            public event EventHandler<IncomingPortsBlockedEventArgs> IncomingPortsBlocked { add { } remove { } }
            public event EventHandler<ServerCertificateValidationEventArgs> ServerCertificateExpiration { add { } remove { } }

            public ServiceControllerStatus CurrentStatus { get; set; } = ServiceControllerStatus.Stopped;
            public UpgradeStatus CurrentUpgradeStatus => UpgradeStatus.Done;
            public IEnumerable<UpgradeStatus> UpgradeProgress => new UpgradeStatus[0];

            public Task WaitForStatusAsync(ServiceControllerStatus desiredStatus) => Task.CompletedTask;

            public void Initialize()
            {
                if (StatusOnInitialize.HasValue)
                {
                    CurrentStatus = StatusOnInitialize.Value;
                    StatusChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private sealed class Commands : IAcsServiceCommands, IDatabaseServiceCommands
        {
            public event EventHandler IsCommandInProgressChanged { add { } remove { } }
            public bool IsCommandInProgress => false;
            public SemaphoreSlim Semaphore { get; } = new SemaphoreSlim(1);
            public Task<ServiceCommandResult> StartAsync() => throw new NotSupportedException();
            public Task<ServiceCommandResult> StopAsync() => throw new NotSupportedException();
            public Task<ServiceCommandResult> RestartAsync() => throw new NotSupportedException();
            public Task<ServiceCommandResult> SaveAsync(ServerSettings serverSettings, bool rebootRequired) => throw new NotSupportedException();
            public Task<ServiceCommandResult> ExecConsoleWithProgressReportingAsync(string args) => throw new NotSupportedException();
            public Task<ServiceCommandResult> ResetCertificateAuthorityAsync() => throw new NotSupportedException();
        }
    }
}
