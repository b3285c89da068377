/*
 * Builds a dependency container, resolves the program and runs one backup or restore command from
 * the command-line arguments. Main sets up execution state and debug logging, then passes the
 * arguments to RunAsync; any exception that escapes reaches a fatal handler that prints, logs and
 * reports it to telemetry. RunAsync first reads the command word and prints usage if that is all
 * that was asked. Otherwise it parses and validates the remaining options, reports them to
 * telemetry, and builds connection info. It stops if the management API reports itself available,
 * and only then dispatches to the chosen service.
 */
using Telvonex.Core;
using Telvonex.DependencyInjection;
using DbConsole.CommandLine;
using DbConsole.CommandLine.Arguments;
using DbConsole.Telemetering;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DbConsole
{
    using static Telvonex.Core.Text.Txt;
    using Telvonex.Core.Logging;
    using Newtonsoft.Json;
    using DatabaseManagement.Connection;

    internal class Program : IProgram
    {
        private readonly Console.IConsole console;
        private readonly Console.IUsage usage;
        private readonly ICommandLineParser commandLineParser;
        private readonly IParametersValidator parametersValidator;
        private readonly IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders;
        private readonly IPostgreSqlToolLogFileWriter postgreSqlToolLogFileWriter;
        private readonly IDatabaseConnectionHelper databaseConnectionHelper;
        private readonly IDatabaseManagementApiState databaseManagementApiState;
        /// <summary>
        /// Factories rather than instances, so a backup or restore service is only created once the
        /// command is known, and only the chosen one is created.
        /// </summary>
        private readonly Func<IBackupService> backupServiceProvider;
        private readonly Func<IRestoreService> restoreServiceProvider;
        private readonly ITelemetryLifetimeHandler telemetryLifetimeHandler;

        public Program(
            Console.IConsole console,
            Console.IUsage usage,
            ICommandLineParser commandLineParser,
            IParametersValidator parametersValidator,
            IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders,
            IPostgreSqlToolLogFileWriter postgreSqlToolLogFileWriter,
            IDatabaseConnectionHelper databaseConnectionHelper,
            IDatabaseManagementApiState databaseManagementApiState,
            Func<IBackupService> backupServiceProvider,
            Func<IRestoreService> restoreServiceProvider,
            ITelemetryLifetimeHandler telemetryLifetimeHandler)
        {
            this.console = console;
            this.usage = usage;
            this.commandLineParser = commandLineParser;
            this.parametersValidator = parametersValidator;
            this.fileSystemInfoWrapperProviders = fileSystemInfoWrapperProviders;
            this.postgreSqlToolLogFileWriter = postgreSqlToolLogFileWriter;
            this.databaseConnectionHelper = databaseConnectionHelper;
            this.databaseManagementApiState = databaseManagementApiState;
            this.backupServiceProvider = backupServiceProvider;
            this.restoreServiceProvider = restoreServiceProvider;
            this.telemetryLifetimeHandler = telemetryLifetimeHandler;
        }

        /// <summary>
        /// This method is invoked as the entry point of the application.
        /// </summary>
        public static async Task Main(string[] args)
        {
            try
            {
                Execution.Initialize();
                // The container is disposed asynchronously when the run finishes or throws, before
                // the catch block below executes.
                await using (var container = DependencyInjection.CreateContainer())
                {
                    // Debug logging is activated before IProgram is resolved, so it is already on
                    // for everything RunAsync does.
                    DebugLogging.Activate(container.Resolve<IDbConsoleLocationProvider>());

                    var program = container.Resolve<IProgram>();
                    await program.RunAsync(args);
                }
            }
            catch (Exception fatal)
            {
                // Main is static and has no injected console, so it writes straight to
                // System.Console.
                System.Console.WriteLine(I($"FATAL: {fatal.GetAllMessages()}"));

                // The full exception text, including the stack trace, goes to the log only when
                // debug logging was activated; the console only shows the combined messages.
                if (DebugLogging.IsActivated)
                    Log.Fatal($"{fatal}");

                await Telemetry.ExceptionAsync(
                    category: "Application",
                    exception: fatal,
                    isFatal: true);
            }
        }

        public async Task RunAsync(string[] args)
        {
            Log.Info($"{Application.Name} started. Execution identifier: {Execution.Identifier}");

            // Created before the try so the CommandLineException handler can pass the partly
            // filled parameters to usage.Print.
            var validParameters = new Parameters(fileSystemInfoWrapperProviders);

            // Activated outside the try but deactivated in finally, so the tool log brackets every
            // outcome once activation has succeeded; if activation itself throws, the exception
            // goes straight to Main.
            postgreSqlToolLogFileWriter.Activate();

            try
            {
                telemetryLifetimeHandler.Initialize();

                bool checkingUsage;
                // Reads only the command, reporting through checkingUsage whether the user merely
                // asked for usage help.
                commandLineParser.ParseCommand<Command>(args, validParameters, out checkingUsage);

                if (checkingUsage)
                {
                    // A null exception prints the usage as plain help rather than as an error
                    // report.
                    usage.Print(validParameters, null);
                    return;
                }

                // Drops the first argument, which ParseCommand has consumed; for example, backup
                // -x y leaves -x y for option parsing.
                var options = args[1..];
                commandLineParser.ParseOptions(options, validParameters);
                parametersValidator.Validate(validParameters);
                Log.Info($"Parsed and validated parameters. {validParameters}");

                // Sent only after validation, so telemetry never receives parameters that failed
                // to validate.
                await SendValidatedParameterTelemetryAsync(validParameters);

                var databaseConnectionInfo = await databaseConnectionHelper.ConfigureConnectionAsync(validParameters);

                Log.Info(I($"Established connection info. ",
                           $"Host: {databaseConnectionInfo.Host}, ",
                           $"Port: {databaseConnectionInfo.Port}, ",
                           $"Username: {databaseConnectionInfo.Username}, ",
                           $"Database: {databaseConnectionInfo.Database}"));

                // Checked after connection info is configured but before any backup or restore
                // begins; the exception lands in the non-fatal handler and is printed as an ERROR
                // line.
                if (databaseManagementApiState.IsAvailable())
                {
                    throw new OperationFailedException(I($"{Application.Name} cannot operate while Lumivex Monitor is running. ",
                                                         $"Please stop the Lumivex Monitor Server and try again."));
                }

                // A command other than Backup or Restore does nothing here and still logs the
                // stopped message.
                switch (validParameters.Command)
                {
                    case Command.Backup:
                        await backupServiceProvider().BackupAsync(databaseConnectionInfo, validParameters);
                        break;
                    case Command.Restore:
                        await restoreServiceProvider().RestoreAsync(databaseConnectionInfo, validParameters);
                        break;
                }

                Log.Info($"{Application.Name} stopped");
            }
            catch (CommandLineException commandLineException)
            {
                // Passing the exception lets usage show what went wrong; these errors are logged
                // but not sent to telemetry.
                usage.Print(validParameters, commandLineException);

                Log.Error("Parsing and validating command line arguments failed.");
            }
            catch (Exception notFatal) when (notFatal.IsNotFatal())
            {
                // Errors that fail IsNotFatal are not caught here and propagate to Main's fatal
                // handler after finally runs.
                console.WriteLine(I($"ERROR: {notFatal.GetAllMessages()}"));

                Log.Error($"{notFatal}");
                await Telemetry.ExceptionAsync(category: "Application", exception: notFatal);
            }
            finally
            {
                // Runs after success, after the usage-only return and after every caught or
                // escaping exception.
                await postgreSqlToolLogFileWriter.DeactivateAsync();
            }
        }

        /// <summary>
        /// Serializes the parameters with the two custom converters, omitting null values, and
        /// sends the JSON as a single Parameters property of the ValidatedParameters event.
        /// </summary>
        private static async Task SendValidatedParameterTelemetryAsync(Parameters parameters)
        {
            var parametersJson = JsonConvert.SerializeObject(
                parameters,
                new JsonSerializerSettings
                {
                    Converters = new List<JsonConverter> { new ParametersJsonConverter(), new ArgumentsJsonConverter() },
                    NullValueHandling = NullValueHandling.Ignore
                });

            await Telemetry.EventAsync(
                category: "Application",
                eventName: "ValidatedParameters",
                properties: new Dictionary<string, string>
                {
                    { nameof(Parameters), parametersJson }
                });
        }
    }
}
