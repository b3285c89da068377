/*
 * Runs the p2pproxy.exe helper as a hidden child process from the application assembly directory,
 * passing it a port and credentials on the command line. Start first stops any earlier instance,
 * then launches the process and hooks its stdout and stderr, sending one telemetry event for each
 * of those two steps with its outcome. Every output line is logged with a prefix, and lines
 * mentioning "error" also go to the shared aggregation service that ProxyProcessTelemetry later
 * drains. Stop detaches all handlers before killing the process, so ProcessExited is raised only
 * for exits that Stop did not cause.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using CA.Core.Processes;
using CA.Core.Telemetering;

namespace Client.Common.SecureRemoteAccessV2.Proxy.Private;

internal class ProxyProcess
{
	private const string FileName = "p2pproxy.exe";
	private const string LogPrefix = "[P2P Proxy] ";
	private const string PortArgument = "-port";
	private const string CredentialsArgument = "-credentials";

	private readonly ILocations locations;
	private readonly IAggregatedProxyTelemetryService aggregatedProxyTelemetryService;
	/// <summary>
	/// Current child process: null before the first start and after Stop or a failed launch. Alive
	/// reads it.
	/// </summary>
	private ProcessWrapper process;

	public ProxyProcess(ILocations locations, IAggregatedProxyTelemetryService aggregatedProxyTelemetryService)
	{
		this.locations = locations;
		this.aggregatedProxyTelemetryService = aggregatedProxyTelemetryService;
	}

	public event EventHandler ProcessExited;

	public bool Start(string credentials, int port)
	{
		// Stop runs first so that a running earlier process is killed before this field is
		// replaced.
		Stop();
		// BeginOutputReadLine and BeginErrorReadLine below need both streams redirected, and
		// redirection needs UseShellExecute off.
		var startInfo = new ProcessStartInfo
		{
			FileName = Path.Combine(locations.ApplicationAssemblyDirectory, FileName),
			Arguments = $"{PortArgument} {port} {CredentialsArgument} {credentials}",
			UseShellExecute = false,
			CreateNoWindow = true,
			RedirectStandardError = true,
			RedirectStandardOutput = true,
		};

		bool processStarted = false;
		TelemetryProperties startProcessTelemetry = new();
		try
		{
			// EnableRaisingEvents must be true for the Exited event to fire.
			process = new ProcessWrapper
			{
				StartInfo = startInfo,
				EnableRaisingEvents = true,
			};

			process.Exited += OnExited;
			process.ErrorDataReceived += OnOutputReceived;
			process.OutputDataReceived += OnOutputReceived;
			process.Start();
			processStarted = true;
		}
		catch (Win32Exception e)
		{
			Log.Warn($"P2P Proxy process did not start when requested: {e}");
			startProcessTelemetry.Add(TelemetryProperty.ExceptionDetail, e.ToString());
			process.Dispose();
			process = null;
			return false;
		}
		finally
		{
			var additionalTelemetryProperties = new Dictionary<TelemetryProperty, string>
			{
				{ TelemetryProperty.Success, processStarted.ToString() }
			};
			// Also runs after the return in the catch, so the start event carries Success true or
			// false, plus the exception detail on failure.
			AddTelemetryProperties(startProcessTelemetry, additionalTelemetryProperties);
			Telemetry.Event(TelemetryCategory.SecureRemoteAccess_v1, "ProxyProcessStart", startProcessTelemetry);
		}


		TelemetryProperties outputTelemetry = new();
		bool success = false;
		try
		{
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			success = true;
		}
		catch (InvalidOperationException e)
		{
			Log.Warn($"Failed to register output from P2P Proxy process, logging will be disabled: {e}");
			outputTelemetry.Add(TelemetryProperty.ExceptionDetail, e.ToString());
		}
		finally
		{
			var additionalTelemetryProperties = new Dictionary<TelemetryProperty, string>
			{
				{ TelemetryProperty.Success, success.ToString() }
			};
			AddTelemetryProperties(outputTelemetry, additionalTelemetryProperties);
			Telemetry.Event(TelemetryCategory.SecureRemoteAccess_v1, "ProxyProcessBeginOutput", outputTelemetry);
		}

		// A process that launched but exited at once counts as a failed start here.
		if (!Alive())
		{
			Log.Warn("P2P Proxy process did not start when requested.");
			return false;
		}

		Log.Info($"P2P Proxy process started on port {port}");
		return true;
	}

	public void Stop()
	{
		if (Alive())
		{
			Log.Info("Stopping P2P Proxy process...");
			process.Exited -= OnExited;
			process.ErrorDataReceived -= OnOutputReceived;
			process.OutputDataReceived -= OnOutputReceived;
			// Waits up to 3000 ms for the kill to take effect before disposing.
			process?.Kill();
			process?.WaitForExit(3000);
			process?.Dispose();
			process = null;
		}
	}

	public bool Alive()
	{
		return process != null && !process.HasExited;
	}

	private void OnOutputReceived(object sender, DataReceivedEventArgs e)
	{
		// Redirected streams report a null Data value when their output ends.
		string message = e?.Data;
		if (message == null)
		{
			Log.Debug($"{LogPrefix}<null>");
		}
		else
		{
			// The match ignores case, so "Error" or "ERROR" also raise a warning and feed the
			// aggregation.
			if (message.Contains("error", StringComparison.OrdinalIgnoreCase))
			{
				Log.Warn($"{LogPrefix}{message}");
				aggregatedProxyTelemetryService.AggregateTelemetryMessage(message);
			}
			else
			{
				Log.Debug($"{LogPrefix}{message}");
			}
		}
	}

	private void OnExited(object sender, EventArgs e)
	{
		// Reached only for exits that Stop did not start, because Stop unsubscribes this handler
		// before calling Kill.
		Log.Warn("P2P Proxy exited unexpectedly");
		ProcessExited?.Invoke(this, EventArgs.Empty);

		var telemetryProperties = new TelemetryProperties();
		var telemProperties = new Dictionary<TelemetryProperty, string>
		{
			{ TelemetryProperty.Description, "P2P Proxy exited unexpectedly" },
			{ TelemetryProperty.Success, false.ToString() },
		};
		AddTelemetryProperties(telemetryProperties, telemProperties);
		Telemetry.Event(TelemetryCategory.SecureRemoteAccess_v1, "ProxyProcessExit", telemetryProperties);
	}

	private static TelemetryProperties AddTelemetryProperties(TelemetryProperties telemetryProperties, Dictionary<TelemetryProperty, string> propertiesToAdd)
	{
		foreach (var telemetryProperty in propertiesToAdd)
		{
			// Null values are skipped. The given collection is filled in place and also returned.
			if (telemetryProperty.Value != null)
			{
				telemetryProperties.Add(telemetryProperty.Key, telemetryProperty.Value);
			}
		}
		return telemetryProperties;
	}
}
