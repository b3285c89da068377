/*
 * Keeps the current telemetry settings under a lock and raises ConsentChanged when the share-data
 * flag flips. UpdateWithSettings must run first: until then GetTelemetrySettings blocks and
 * consent-only updates are discarded.
 */
using CollectorService.Telemetry.Model;
using Microsoft.Extensions.Logging;

namespace CollectorService.Telemetry
{
	internal sealed class TelemetrySettingsService : ITelemetrySettingsService
	{

		private readonly ILogger<TelemetrySettingsService> logger;
		private TelemetrySettingsModel telemetrySettings;
		private readonly object telemetrySettingsLock = new();
		/// <summary>
		/// Set by the first UpdateWithSettings and never reset, so it only holds readers back until
		/// settings exist.
		/// </summary>
		private readonly ManualResetEventSlim settingsCreationResetEvent = new(false);

		public TelemetrySettingsService(ILogger<TelemetrySettingsService> logger)
		{
			this.logger = logger;
		}

		public event EventHandler ConsentChanged;

		public void UpdateWithSettings(TelemetrySettingsModel updatedTelemetrySettings)
		{
			bool changedConsent;
			lock (telemetrySettingsLock)
			{
				// The first assignment finds null and so never counts as a consent change; null
				// then MayShareAnonymousData=true gives false.
				changedConsent = (telemetrySettings != null) && (telemetrySettings.MayShareAnonymousData != updatedTelemetrySettings.MayShareAnonymousData);
				telemetrySettings = updatedTelemetrySettings;
				settingsCreationResetEvent.Set();
				logger.LogInformation("Changed telemetry settings to {TelemetrySettings}.", telemetrySettings);
			}
			if (changedConsent)
			{
				// Raised after leaving the lock so handler code does not run while the lock is
				// held.
				ConsentChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public void UpdateWithConsentChange(bool mayShareAnonymousData)
		{
			lock (telemetrySettingsLock)
			{
				if (telemetrySettings == null)
				{
					logger.LogWarning("Discarding telemetry enabled setting as no telemetry settings model has been assigned");
					return;
				}
				if (telemetrySettings.MayShareAnonymousData == mayShareAnonymousData)
				{
					//already telemetry consent set. Do nothing.
					return;
				}
				// The with-expression copies the record with only the flag changed, keeping
				// SessionId, UserId and DeploymentEnvironment.
				telemetrySettings = telemetrySettings with { MayShareAnonymousData = mayShareAnonymousData };
				logger.LogInformation("Changed telemetry settings to {TelemetrySettings}.", telemetrySettings);
			}
			ConsentChanged?.Invoke(this, EventArgs.Empty);
		}

		public TelemetrySettingsModel GetTelemetrySettings()
		{
			// Waits with no timeout until UpdateWithSettings has run at least once.
			settingsCreationResetEvent.Wait();
			lock (telemetrySettingsLock)
			{
				return telemetrySettings;
			}
		}

	}
}
