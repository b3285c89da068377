/*
 * Supplies the console arguments that the shared command base passes to the console executable, so
 * start, stop and restart act on this service. It adds a certificate-authority reset that runs
 * through the same progress-reporting path as the other commands.
 */
using System.Threading.Tasks;
using ServiceControl.Data;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace ServiceControl.Process
{
    [SingleInstance]
    public class AcsServiceCommands : ServiceCommands, IAcsServiceCommands
    {
        private const string ResetCaArg = "--resetcertificateauthority";

        public AcsServiceCommands(IServiceControlConfiguration serviceControlConfiguration, IAcsServiceStatus serviceStatus)
            : base(serviceControlConfiguration, serviceStatus)
        {
        }

        protected override string StartArg
        {
            get { return "--start"; }
        }

        protected override string StopArg
        {
            get { return "--stop"; }
        }

        protected override string RestartArg
        {
            get { return "--restart"; }
        }

        public async Task<ServiceCommandResult> ResetCertificateAuthorityAsync()
        {
            Log.Info("Resetting CA");
            // Like start, stop and restart, this sets the in-progress flag, which stays set after
            // success until a service status change clears it.
            return await ExecConsoleWithProgressReportingAsync(ResetCaArg);
        }
    }
}
