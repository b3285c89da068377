/*
 * Points the shared start, stop and restart logic at the database service by supplying
 * database-specific console arguments. The database status object passed to the base clears the
 * in-progress flag when that service's state changes.
 */
using ServiceControl.Data;
using Telvonex.Core.DependencyInjection;

namespace ServiceControl.Process
{
    [SingleInstance]
    class DatabaseServiceCommands : ServiceCommands, IDatabaseServiceCommands
    {
        public DatabaseServiceCommands(IServiceControlConfiguration serviceControlConfiguration,
            IDatabaseServiceStatus serviceStatus) : base(serviceControlConfiguration, serviceStatus)
        {
        }

        protected override string StartArg
        {
            get { return "--startdatabase"; }
        }

        protected override string StopArg
        {
            get { return "--stopdatabase"; }
        }

        protected override string RestartArg
        {
            get { return "--restartdatabase"; }
        }
    }
}
