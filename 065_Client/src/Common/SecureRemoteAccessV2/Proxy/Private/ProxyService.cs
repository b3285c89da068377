/*
 * Keeps one shared proxy process running while any remote target is proxied, and binds each target
 * to two local ports, one for the API and one for media. The first StartProxyingTargetAsync starts
 * the process and hands it a fresh access token. It then starts a background loop that waits on
 * the proxy's long poll and posts a new token each time, and finally configures the proxy. Targets
 * are cached by inventory ID. Removing the last target, or the process exiting on its own, calls
 * StopProxy, which cancels the loop, disposes the API client, kills the process and clears every
 * target.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Common.SecureRemoteAccessV2.Private;
using Client.Common.SecureRemoteAccessV2.SignIn;

namespace Client.Common.SecureRemoteAccessV2.Proxy.Private;

[SingleInstance]
internal class ProxyService : IProxyService
{
	private const string AcsProClientUsername = "AcsProClient";

	private readonly ITelvonexConnectService telvonexConnectService;
	private readonly IMyTelvonexSignInService myTelvonexSignInService;

	private readonly Func<ProxyProcess> proxyProcessProvider;
	/// <summary>
	/// Targets are keyed by inventory ID. A concurrent dictionary lets lookups and changes run
	/// outside the semaphore.
	/// </summary>
	private readonly ConcurrentDictionary<InventoryId, ProxyTarget> registeredTargetList = new();
	/// <summary>
	/// Guards only the check-and-start of the process, so two callers cannot both start one.
	/// </summary>
	private readonly SemaphoreSlim proxyProcessSemaphore = new SemaphoreSlim(1);
	private ProxyProcess proxyProcess;
	private ProxyApiClient proxyApiClient;
	private CancellationTokenSource lifeTimeCts;

	public ProxyService(ITelvonexConnectService telvonexConnectService, IMyTelvonexSignInService myTelvonexSignInService, Func<ProxyProcess> proxyProcessProvider)
	{
		this.telvonexConnectService = telvonexConnectService;
		this.myTelvonexSignInService = myTelvonexSignInService;
		this.proxyProcessProvider = proxyProcessProvider;
	}

	public async Task<ProxyTarget> StartProxyingTargetAsync(OrganizationId organizationId, InventoryId targetId)
	{
		if (organizationId.IsEmpty() || targetId.IsEmpty)
		{
			Log.Warn("Failed to set target, invalid organization or target ID");
			return null;
		}

		await proxyProcessSemaphore.WaitAsync();
		try
		{
			// StartProxyAsync runs only when there is no process or it has exited. A live process
			// is reused.
			if (proxyProcess?.Alive() != true && !await StartProxyAsync())
			{
				Log.Error("Failed to start Secure Remote Access v2 proxy, remote access will not be possible.");
				return null;
			}
		}
		finally
		{
			proxyProcessSemaphore.Release();
		}

		if (TryGetActiveTarget(targetId, out var existingTarget))
		{
			Log.Info("Target already proxied, returning cached target");
			return existingTarget;
		}

		// Each target gets two bindings, tcp-acs-pro-api and tcp-acs-pro-media. A port of 0 or
		// below is treated as a failed bind.
		int apiPort = await proxyApiClient.PostTargetAsync(organizationId, targetId, "tcp-acs-pro-api");
		int mediaPort = await proxyApiClient.PostTargetAsync(organizationId, targetId, "tcp-acs-pro-media");

		if (apiPort <= 0 || mediaPort <= 0)
		{
			Log.Warn("Failed to set target, one or more ports failed to bind");
			return null;
		}

		var proxyTarget = new ProxyTarget(organizationId, targetId, apiPort, mediaPort);
		registeredTargetList.TryAdd(targetId, proxyTarget);
		Log.Info($"Target {targetId} registered with SRA v2 proxy ({registeredTargetList.Count} total targets proxied)");
		return proxyTarget;
	}

	public async Task<bool> StopProxyingTargetAsync(InventoryId targetId)
	{
		// With nothing registered there is nothing to unbind, so the proxy is shut down and false
		// is returned.
		if (registeredTargetList.IsEmpty)
		{
			Log.Info("No targets are currently proxied, stopping SRA v2 proxy");
			StopProxy();
			return false;
		}

		if (!TryGetActiveTarget(targetId, out var target))
		{
			Log.Warn($"Target {targetId} not found");
			return false;
		}

		bool deletedApiTarget = await proxyApiClient.DeleteTargetAsync(target.OrganizationId, target.TargetId, target.ApiPort);
		bool deletedMediaTarget = await proxyApiClient.DeleteTargetAsync(target.OrganizationId, target.TargetId, target.MediaPort);

		// The target stays registered unless both ports were unbound.
		if (deletedApiTarget && deletedMediaTarget)
		{
			_ = registeredTargetList.TryRemove(target.TargetId, out _);
			Log.Info($"Target {target.TargetId} removed from SRA v2 proxy ({registeredTargetList.Count} total targets proxied)");
			if (registeredTargetList.IsEmpty)
			{
				Log.Info("No targets are currently proxied, stopping SRA v2 proxy");
				StopProxy();
			}

			return true;
		}

		Log.Warn("Failed to delete target, one or more ports failed to unbind");
		return false;
	}

	public void StopProxy()
	{
		// Cancelling stops the long-poll loop and cancels the token the API client was built with.
		lifeTimeCts?.Cancel();
		proxyApiClient?.Dispose();
		if (proxyProcess != null)
		{
			// Detached so that a later exit of this process instance no longer triggers StopProxy.
			proxyProcess.ProcessExited -= OnProcessExited;
			proxyProcess.Stop();
		}
		registeredTargetList.Clear();
	}

	public bool TryGetActiveTarget(InventoryId inventoryId, out ProxyTarget target)
	{
		if (inventoryId.IsEmpty)
		{
			target = null;
			return false;
		}

		return registeredTargetList.TryGetValue(inventoryId, out target);
	}

	private async Task<bool> StartProxyAsync()
	{
		// A new random credential is made for each start, such as AcsProClient:<guid>, and both
		// the process and the API client get it.
		string proxyCredentials = $"{AcsProClientUsername}:{Guid.NewGuid()}";
		int port = ProxyApiHelper.FreeTcpPortOrDefault();
		proxyProcess = proxyProcessProvider();
		if (!proxyProcess.Start(proxyCredentials, port))
		{
			Log.Warn("Secure Remote Access v2 proxy process did not start when requested.");
			StopProxy();
			return false;
		}

		// Created only once the process is running. Its token is shared by the API client and the
		// long-poll loop.
		lifeTimeCts = new CancellationTokenSource();
		proxyApiClient = new ProxyApiClient(proxyCredentials, port, lifeTimeCts.Token);
		if (!await StartTokenLongPollLoopAsync(lifeTimeCts.Token))
		{
			Log.Warn("Failed to start token long poll loop with Secure Remote Access v2 proxy");
			StopProxy();
			return false;
		}

		if (!await proxyApiClient.ConfigureProxyAsync())
		{
			Log.Warn("Failed to configure Secure Remote Access v2 proxy");
			StopProxy();
			return false;
		}

		// Subscribed only after full setup. Failures before this point call StopProxy directly.
		proxyProcess.ProcessExited += OnProcessExited;
		return true;
	}

	private async Task<bool> StartTokenLongPollLoopAsync(CancellationToken ct)
	{
		var accessToken = await telvonexConnectService.GetAccessTokenAsync(myTelvonexSignInService.SecurityIdentifier);
		bool success = accessToken != null;
		if (success)
		{
			success = await proxyApiClient.PostTokenAsync(accessToken);
		}

		if (!success)
		{
			Log.Warn("Failed to start token long poll loop, failed to send initial access token");
			return false;
		}

		// The loop runs in the background and is not awaited. It keeps going until StopProxy
		// cancels lifeTimeCts.
		_ = Task.Run(async () => await LongPollLoopAsync(ct), ct);
		Log.Info("Token long poll loop started.");
		return true;
	}

	private async Task LongPollLoopAsync(CancellationToken ct)
	{
		while (!ct.IsCancellationRequested)
		{
			try
			{
				// Waits for the proxy's long poll to return, then fetches and posts a fresh token.
				// A failure at any step marks the round as failed.
				bool success = await proxyApiClient.GetLongPollAsync();
				if (ct.IsCancellationRequested)
				{
					Log.Info("Access token refresher is cancelled.");
					return;
				}

				var accessToken = await telvonexConnectService.GetAccessTokenAsync(myTelvonexSignInService.SecurityIdentifier);
				success = success && accessToken != null;
				if (success)
				{
					success = await proxyApiClient.PostTokenAsync(accessToken);
				}

				if (success)
				{
					Log.Info("Refreshed access token.");
				}
				else
				{
					Log.Warn("Failed to refresh access token, retrying...");
					// After a failed round the loop waits LongPollRetryDelay. If it is cancelled
					// during the wait, the delay throws and the exception is caught below.
					await Task.Delay(ProxyApiHelper.LongPollRetryDelay, ct);
				}
			}
			catch (OperationCanceledException)
			{
				// The exception is swallowed, and the while condition ends the loop on its next
				// check.
				Log.Info("Access token refresher is canceled.");
			}
		}

		Log.Info("Token long poll loop stopped.");
	}

	private void OnProcessExited(object sender, EventArgs e)
	{
		// After teardown Alive is false, so the next StartProxyingTargetAsync starts a new
		// process.
		StopProxy();
	}
}
