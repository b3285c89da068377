using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;

namespace Server.Services.CommandLine
{
    /// <summary>
    /// The server's command line: the options it knows plus the product's development toggles.
    /// </summary>
    public class CommandLineService
    {
        private static readonly string[] ServerOptions =
        {
            "help",
            "startAsConsoleApp",
            "redirectServerLogs=",
            "customDataPath=",
            "customComponentInstallationPath="
        };

        private readonly IProductInformation productInformation;
        private readonly CommandLineOptions options;

        public CommandLineService(IProductInformation productInformation)
        {
            this.productInformation = productInformation;
            this.options = new CommandLineOptions(ProgramArguments());
            this.options.SetOpts(ServerOptions);
            this.options.SetOpts(DevelopmentFeaturesConfiguration.GetAcceptableCommandLineArgs(productInformation.TelvonexProductType));
            this.options.Parse();
        }

        /// <summary>The arguments after the program's own path; Mono's service host puts its own path and options before it.</summary>
        private static string[] ProgramArguments()
        {
            var args = Environment.GetCommandLineArgs();
            var programFile = Path.GetFileName(Assembly.GetEntryAssembly().Location);
            var programIndex = Array.FindIndex(args, arg => arg.EndsWith(programFile, StringComparison.OrdinalIgnoreCase));
            return args.Skip(Math.Max(programIndex, 0) + 1).ToArray();
        }

        public bool IsDefined(string name)
        {
            return this.options.IsDefined(name);
        }

        public bool HasArgument(string name)
        {
            return this.options.HasArgument(name);
        }

        public string GetOptionArg(string name)
        {
            return this.options.GetOptionArg(name);
        }

        /// <summary>The option's argument, or null when the option or its argument is absent.</summary>
        public string TryGetOptionArg(string name)
        {
            return this.options.HasArgument(name) ? this.options.GetOptionArg(name) : null;
        }

        public void Usage()
        {
            Console.WriteLine("{0} server", this.productInformation.ProductName);
            Console.WriteLine("Options:");
            Console.WriteLine("  help                                      Shows this text.");
            Console.WriteLine("  startAsConsoleApp                         Runs as a console program, also when not interactive.");
            Console.WriteLine("  redirectServerLogs=<folder>               Writes the server logs into the folder given.");
            Console.WriteLine("  customDataPath=<folder>                   Uses the folder given for the server's data.");
            Console.WriteLine("  customComponentInstallationPath=<folder>  Uses the folder given for installed components.");
            var toggles = DevelopmentFeaturesConfiguration.GetAcceptableCommandLineArgs(this.productInformation.TelvonexProductType);
            if (toggles.Length > 0)
            {
                Console.WriteLine("Development toggles: {0}", string.Join(", ", toggles.Select(t => t.TrimEnd('=', '?'))));
            }
        }
    }
}
