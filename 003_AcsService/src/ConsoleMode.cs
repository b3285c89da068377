/*
 * Runs the server interactively in a console window. With the help option it prints usage and
 * returns; otherwise it builds the server controller from the shared registrations plus this
 * console's writer, starts it, blocks until a key is pressed, then stops it.
 */
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Core.Logging;
using CA.Core.OS;
using Server.Common;
using Server.Services.CommandLine;
using System;

namespace AcsService
{
    internal sealed class ConsoleMode
    {
        private readonly CommandLineService commandLineService;

        internal ConsoleMode(CommandLineService commandLineService)
        {
            this.commandLineService = commandLineService;
        }

        internal void Run()
        {
            if (commandLineService.IsDefined("help"))
            {
                // Returning here, before the ConsoleWriter is created, leaves the cursor visible
                // and the console colors untouched.
                commandLineService.Usage();
                return;
            }

            var consoleWriter = new ConsoleWriter();
            consoleWriter.Log("Starting server...", ConsoleColor.DarkGreen);
            Log.Info("ACS Service is starting");

            SystemMenu.HideCloseButtonFromConsole();

            IServerController serverController = ServerInitializer.InitializeServerController(builder =>
            {
                DependencyInjection.RegisterTypes(builder);
                // Registering this same instance means whatever resolves it from the container
                // writes through the same line bookkeeping as the messages logged here.
                builder.RegisterAsSingleInstance(consoleWriter);
            });
            serverController.StartServer();

            consoleWriter.Log("PribeVo Pro server has started", ConsoleColor.DarkGreen);
            consoleWriter.Log("Press any key to terminate the server", ConsoleColor.DarkCyan);

            // Not using Console.ReadLine() here because it won't return if the 'X' button is clicked
            Console.ReadKey(true);

            consoleWriter.Log("Terminating server because a key was pressed...", ConsoleColor.DarkGreen);
            Log.Warn("Terminating server because a key was pressed");
            // This stop is reached only after a key press.
            serverController.StopServer();
        }
    }
}
