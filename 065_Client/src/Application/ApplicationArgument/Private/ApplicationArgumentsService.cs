/*
 * Holds the client's parsed command line. It declares every option it accepts, parses the raw
 * arguments, and exposes the result through CommandLineOptions. The arguments are logged at debug
 * level first, leaving out any argument that contains userName or password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CA.Core;
using Telvonex.Core.DependencyInjection;
using CA.Core.FeatureToggling;
using CA.Core.ApplicationSettings;

namespace Client.Application.ApplicationArgument.Private
{
#pragma warning disable CA1812
    [SingleInstance]
    public class ApplicationArgumentsService : IApplicationArgumentsService
    {
        private readonly IProductInformation productInformation;

        public ApplicationArgumentsService(IProductInformation productInformation)
        {
            this.productInformation = productInformation;
        }

        /// <summary>
        /// Null until RegisterArguments runs; each later call replaces it with a newly parsed set.
        /// </summary>
        public CommandLineOptions CommandLineOptions { get; private set; }

        public void RegisterArguments(IEnumerable<string> applicationArguments)
        {
            Parameter.RequiresNotNull(applicationArguments);

            // Materialized so that the argument list given to CommandLineOptions and the
            // argumentVersion check both work on one fixed snapshot.
            var args = applicationArguments.ToArray();
            LogArguments(applicationArguments);

            var options = new CommandLineOptions(args);
            // The development option names come from the shared configuration for this product
            // type.
            options.SetOpts(DevelopmentFeaturesConfiguration.GetAcceptableCommandLineArgs(TelvonexProductType.SOM));
            // The development profiles that the clients' IDevelopmentFeatures and MutuallyExclusiveClasses read themselves.
            options.SetOpts("SystemServer", "HealthMonitoring", "ConfigWorkspace", "CertificateManagement");
            options.SetOpts("switched");
            options.SetOpts("addressAndPort=");
            options.SetOpts("isUsingCurrentUser=");
            options.SetOpts("isSavingCredentials=");
            options.SetOpts("serverid=");
            options.SetOpts("serverName=");
            options.SetOpts("userName=?");
            options.SetOpts("password=?");
            options.SetOpts("previousServersPath=");
            // argumentVersion is declared only when some raw argument contains that text, matched
            // case-sensitively. For example, "argumentVersion=2" turns it on, while
            // "ArgumentVersion=2" does not.
            if (args.Any(element => element.Contains("argumentVersion", System.StringComparison.Ordinal)))
            {
                options.SetOpts("argumentVersion=");
            }

            // Parsing happens only after all options are declared, and the options object is
            // published only after parsing.
            options.Parse();
            this.CommandLineOptions = options;
        }

        private static void LogArguments(IEnumerable<string> applicationArguments)
        {
            var arguments = new StringBuilder();
            foreach (var argument in applicationArguments)
            {
                //Ignore username and password arguments
                if (!argument.Contains("userName", StringComparison.Ordinal) && !argument.Contains("password", StringComparison.Ordinal))
                {
                    arguments.Append(" " + argument);
                }
            }
            Log.Debug(arguments.ToString);
        }
    }
#pragma warning restore CA1812
}
