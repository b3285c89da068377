/*
 * Console entry point. It checks the argument count, lowercases the first argument, and parses the
 * acs switch and an optional logpath. It then builds the product, activates the log4net template
 * from the product's data directory with the chosen log folder, and resolves
 * DatabaseMaintenanceOperations from a container built over two assemblies. The maintenance result
 * becomes the exit code. Lowercasing happens before parsing, so the parser sees the lowercased
 * first argument.
 */
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.Log4NetLogger;
using CA.Core;
using DatabaseMaintenance;
using System;
using System.Globalization;
using System.IO;
using Telvonex.Core;

namespace DatabaseMaintainerConsole;

internal static class Program
{
    private static string LongProductParameter => "acs";

    private static string LongLogPathParameter => "logpath";

    [STAThread]
    public static int Main(string[] args)
    {
        // The handler only logs the exception; it does not stop the process from terminating.
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

        if (!ValidateCommandLineParameters(args))
        {
            return DatabaseMaintenanceOperations.FailedResult;
        }

        HandlePreCommandLineArgumentImplementation(args);

        var commandLineOptions = GetCommandLineOptions(args);
        var telvonexProduct = ProductFactory.CreateTelvonexProduct(GetProductType(commandLineOptions));

        var log4NetConfigurationFolder = Path.Combine(telvonexProduct.DataDirectory, "Core", "Protected");
        var configurationTemplate = Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", log4NetConfigurationFolder);

        // The log folder must be known before the template is resolved and activated, which
        // happens before the container is built and any maintenance runs.
        var logFileDestinationDirectory = GetLogFileDestinationDirectory(commandLineOptions, telvonexProduct.DatabaseMaintainerDirectory);
        configurationTemplate.Resolve(logFileDestinationDirectory).Activate();

        var configurationBuilder = new ContainerBuilder();
        configurationBuilder.RegisterAllTypesInAssemblies(new[] { "DatabaseMaintainerConsole", "DatabaseMaintenance" });
        var container = configurationBuilder.Build();

        var logic = container.Resolve<DatabaseMaintenanceOperations>();
        Log.Info("Running DbMaintainer");
        Log.Info("First command line parameter is '{0}'", args[0]);
        // Blocks on the async run so that Main can return its 0 or 1 directly as the exit code.
        return logic.RunMaintenanceAsync(telvonexProduct).Result;
    }

    private static CommandLineOptions GetCommandLineOptions(string[] args)
    {
        var commandLineOptions = new CommandLineOptions(args);
        // acs is later checked only for presence, while logpath is declared with the "=?" suffix
        // and its value is read through GetOptionArg.
        commandLineOptions.SetOpts(LongProductParameter, LongLogPathParameter + "=?");
        commandLineOptions.Parse();

        return commandLineOptions;
    }

    private static ProductType GetProductType(CommandLineOptions options)
    {
        if (options.IsDefined(LongProductParameter))
        {
            return ProductType.Acs;
        }

        // Without the acs switch this exception leaves Main and reaches the unhandled exception
        // handler.
        throw new ArgumentException("Unsupported application name parameter");
    }

    private static bool ValidateCommandLineParameters(string[] args)
    {
        if (args == null)
        {
            Log.Fatal("Argument {0} cannot be null.", "args");
            return false;
        }

        // At most two arguments pass, for example the product switch and a log path.
        if (args.Length > 2)
        {
            Log.Fatal("Too many command line parameters, maximal two accepted!");
            return false;
        }

        return true;
    }

    private static void HandlePreCommandLineArgumentImplementation(string[] args)
    {
        // Only the first argument is lowercased, in place, so later parsing and the "First command
        // line parameter" log line both see the lowercased value.
        args[0] = args[0].ToLower(CultureInfo.InvariantCulture);
    }

    private static string GetLogFileDestinationDirectory(CommandLineOptions options, string defaultLogPath)
    {
        // Example: with logpath given as D:\logs the log goes there; without it, the log goes to
        // the product's DatabaseMaintainerDirectory.
        return !options.IsDefined(LongLogPathParameter) ? defaultLogPath : options.GetOptionArg(LongLogPathParameter);
    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        Log.Fatal("Unhandled exception: {0}", (Exception) e.ExceptionObject);
    }
}
