/*
 * Runs a client setup executable silently on a background thread and turns its process exit code
 * into a ClientSwitchInstallationResult. ExecuteAsync first hands the setup path and a fixed
 * silent-install argument string to the injected installer. If that run asks for .NET, it starts
 * the same setup again directly with an extra switch and waits for it. ConvertExitCode maps only
 * the final exit code, so after a retry the first run's code no longer matters.
 */
namespace Client.Application.LogOn.Private.ClientSwitch
{
  using System;
  using System.Diagnostics;
  using System.Threading.Tasks;

  using Telvonex.Core.Logging;

  internal class ClientSwitchExeService : IClientSwitchExeService
  {
    private const string Parameters =
      "/VERYSILENT /NORESTART /SUPPRESSMSGBOXES /EULA=ACCEPT /TYPE=Client /COMPONENTS=\"pribevo_client\" /MultiClient";
    /// <summary>
    /// Stays the exit code when the installer throws, so a failed run ends as InstallFailed in
    /// ConvertExitCode.
    /// </summary>
    private const int Undefined = -1;
    private const int InstallSuccessful = 0;
    private const int DotNetInstallSuccessful = 100;
    private const int FirewallError = 101;
    private const int DotNetInstallationRequired = 102;

    private readonly IClientInstaller clientInstaller;

    public ClientSwitchExeService(IClientInstaller clientInstaller)
    {
      this.clientInstaller = clientInstaller;
    }

    public async Task<ClientSwitchInstallationResult> ExecuteAsync(string clientSetupPath)
    {
      return await Task.Run(() =>
        {
          int exitCode = Undefined;
          try
          {
            exitCode = this.clientInstaller.Run(clientSetupPath, Parameters, false);
            Log.Info("The exit code of the installer process was: {0}", exitCode);

            //try once more with .Net installation
            if (exitCode == DotNetInstallationRequired)
            {
              Log.Debug("Installer needs to install .net, running in client process");
              // The retry appends the switch to the same arguments and is attempted once; if this
              // run returns 102 again, the result is InstallFailed.
              exitCode = StartProcess(clientSetupPath, Parameters + " /InstallDotNet");
              Log.Debug("The exit code (second try) of the installer process was: {0}", exitCode);
            }
          }
          catch (Exception ex) when (ex.IsNotFatal())
          {
            Log.Warn("Install of client failed: {0}", ex);
          }

          return this.ConvertExitCode(exitCode);
        });
    }

    private ClientSwitchInstallationResult ConvertExitCode(int exitCode)
    {
      switch (exitCode)
      {
        case InstallSuccessful:
          return ClientSwitchInstallationResult.InstallSuccessful;
        case DotNetInstallSuccessful:
          return ClientSwitchInstallationResult.DotNetInstallSuccessful;
        case FirewallError:
          return ClientSwitchInstallationResult.FirewallError;
        // Covers Undefined, DotNetInstallationRequired and every other code; for example, exit
        // code 5 yields InstallFailed.
        default:
          return ClientSwitchInstallationResult.InstallFailed;
      }
    }

    private int StartProcess(string setupPath, string arguments)
    {
      using (Process process = Process.Start(setupPath, arguments))
      {
        if (process == null)
        {
          throw new FormatException("Failed to start process " + setupPath);
        }

        // Blocks the worker thread until setup exits; when no process object comes back, the
        // exception thrown above is caught and logged in ExecuteAsync.
        process.WaitForExit();
        return process.ExitCode;
      }
    }
  }
}
