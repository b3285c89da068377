using System;
using System.Diagnostics;
using System.Threading;
using CA.Core.Processes;
using ServiceControl.Components.NetworkLogging;
using ServiceControl.Components.NetworkLogging.Private;
using Xunit;

namespace ServiceControl.Tests
{
    /// <summary>
    /// The network capture of the tools tab, with a capture process that only records what is done to it.
    /// </summary>
    public class NetworkLoggingTests
    {
        [Fact]
        public void A_capture_whose_token_is_already_cancelled_is_not_left_running()
        {
            var capture = new RecordedProcess();
            var service = new WiresharkService(new InstalledWireshark(capture), new StartingProcessService());
            var cts = new CancellationTokenSource();
            cts.Cancel();

            service.StartNetworkMonitoringAsync("capture.pcapng", cts.Token);

            Assert.False(capture.Started && !capture.Killed);
            Assert.False(service.IsEnabled);
        }

        private sealed class InstalledWireshark : IWiresharkProcessService
        {
            private readonly IProcessWrapper process;

            public InstalledWireshark(IProcessWrapper process) => this.process = process;

            public bool IsWireSharkInstalled() => true;

            public string GetWiresharkStartArguments(string outputFilePath) => "-w " + outputFilePath;

            public bool TryCreateWiresharkProcess(string arguments, out IProcessWrapper result)
            {
                result = process;
                return true;
            }
        }

        private sealed class StartingProcessService : IProcessService
        {
            public bool TryOpen(Uri address) => throw new NotSupportedException();

            public bool TryStartProcess(IProcessWrapper process) => process.Start();
        }

        private sealed class RecordedProcess : IProcessWrapper
        {
            public event EventHandler Exited;

            public bool Started { get; private set; }

            public bool Killed { get; private set; }

            public ProcessStartInfo StartInfo { get; set; } = new ProcessStartInfo();

            public bool EnableRaisingEvents { get; set; }

            public bool Start() => Started = true;

            public void Kill()
            {
                Killed = true;
                Exited?.Invoke(this, EventArgs.Empty);
            }

            public void WaitForExit()
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
