/*
 * Writes key/value pairs into a hosted web page's localStorage by generating a JavaScript snippet.
 * Initialize keeps the browser, gathers values from the injected services through a
 * LocalStorageBuilder, and registers the script to run on each new document.
 * ReRegisterDocumentCreatedScriptAsync rebuilds the values and replaces that registration. A
 * change to the telemetry settings pushes only the anonymous-data flag into the current page, runs
 * the script once, then raises ValuesChanged. A generation counter keeps only the newest
 * registration, and Dispose removes the telemetry subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CA.Core.Environments;
using CA.Core.Localization;
using CA.Core.Telemetering;
using Telvonex.UI.Components;
using Newtonsoft.Json;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Client.Common.UI.Controls.Web.LocalStorage.Private
{
	internal class JavaScriptLocalStorageService : IJavaScriptLocalStorageService, IDisposable
	{
		private readonly ITelemetryIdentityProvider telemetryIdentityProvider;
		private readonly IDeploymentEnvironmentProvider deploymentEnvironmentProvider;
		private readonly ITelemetryConfigurationService telemetryConfigurationService;
		private readonly IThemeSelectorService themeSelectorService;
		private readonly ILocalizationService localizationService;
		private readonly ICultureProvider cultureProvider;
		private readonly LocalStorageSettings localStorageSettings;
		private readonly IMeasurementSystemService measurementSystemService;

		/// <summary>
		/// Null until Initialize. Each method that uses the browser returns early while it is null
		/// or disposed.
		/// </summary>
		private IAcsWebBrowser? browser;
		/// <summary>
		/// Id the browser returned for the currently registered document-created script. It is
		/// removed when a newer registration succeeds.
		/// </summary>
		private string? localStorageScriptId;
		/// <summary>
		/// Incremented when a registration starts and compared after the await, to tell whether a
		/// newer registration began in the meantime.
		/// </summary>
		private int scriptRegistrationGeneration;

		public JavaScriptLocalStorageService(
			ITelemetryIdentityProvider telemetryIdentityProvider,
			IDeploymentEnvironmentProvider deploymentEnvironmentProvider,
			ITelemetryConfigurationService telemetryConfigurationService,
			IThemeSelectorService themeSelectorService,
			ILocalizationService localizationService,
			ICultureProvider cultureProvider,
			LocalStorageSettings localStorageSettings,
			IMeasurementSystemService measurementSystemService)
		{
			this.telemetryIdentityProvider = telemetryIdentityProvider;
			this.deploymentEnvironmentProvider = deploymentEnvironmentProvider;
			this.telemetryConfigurationService = telemetryConfigurationService;
			this.themeSelectorService = themeSelectorService;
			this.localizationService = localizationService;
			this.cultureProvider = cultureProvider;
			this.localStorageSettings = localStorageSettings;
			this.measurementSystemService = measurementSystemService;

			// Subscribes only when setting telemetry is enabled, but Dispose unsubscribes either
			// way.
			if (localStorageSettings.IsSetTelemetryEnabled)
			{
				telemetryConfigurationService.TelemetrySettingsChanged += TelemetryConfigurationServiceOnTelemetrySettingsChanged;
			}
		}

		public event EventHandler? ValuesChanged;

		/// <summary>
		/// Must run before ReRegisterDocumentCreatedScriptAsync can do anything. The registration
		/// task is not awaited, so this returns before the script is registered.
		/// </summary>
		public void Initialize(IAcsWebBrowser browser)
		{
			this.browser = browser;

			IDictionary<string, string> keyValuePairs = CreateKeyValuePairsForLocalStorage();
			InjectKeyValuePairsAsync(keyValuePairs).CrashOnFaulted();
		}

		public async Task ReRegisterDocumentCreatedScriptAsync()
		{
			await ReRegisterFullScriptAsync();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The dictionary is serialized to a JSON object and passed as the first argument of the
		/// immediately invoked function. The debug flag becomes a lowercase JavaScript literal. For
		/// example, {"measurementSystem":"metric"} with a non-debug build ends the script with
		/// ({"measurementSystem":"metric"}, false). Only values that differ from the stored ones
		/// are written. The script returns an empty string on success or on a DOMException
		/// SECURITY_ERR, and otherwise returns the error text.
		/// </summary>
		internal string CreateLocalStorageScript(IDictionary<string, string> keyValuePairs)
		{
			string serializedKeyValuePairs = JsonConvert.SerializeObject(keyValuePairs);

			string isDebugText = GetLowerCaseBoolText(Build.IsDebug);

			return $@"
				function raiseStorageEvent(key, oldValue, newValue)
				{{
					const arguments = {{
						key: key,
						oldValue: oldValue,
						newValue: newValue
					}};
					const event = new StorageEvent(""storage"", arguments);
					window.dispatchEvent(event);
				}}

				(function (keyValuePairs, isDebug)
				{{
					try
					{{
						const keys = Object.keys(keyValuePairs);
						const values = Object.values(keyValuePairs);

						let index;
						for (index = 0; index < keys.length; index++)
						{{
							const key = keys[index];
							const newValue = values[index];
							const oldValue = window.localStorage.getItem(key);

							if(newValue != oldValue)
							{{
								window.localStorage.setItem(key, newValue);

								// By default, local storage events are not raised in the same window where it was set
								// so we will do it manually.
								raiseStorageEvent(key, oldValue, newValue);

								if (isDebug)
								{{
									console.log(`Set key/value to local storage: ${{key}}:${{newValue}}`);
								}}
							}}
						}}
						return """";
					}}
					catch(error)
					{{
						if (error instanceof DOMException)
						{{
							if (error.code === DOMException.SECURITY_ERR){{
								return """";
							}}
						}}

						console.log(`Failed to add ACS key value pairs to local storage: ${{error}}`);
						return error.toString();
					}}
				}})({serializedKeyValuePairs}, {isDebugText})";
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				telemetryConfigurationService.TelemetrySettingsChanged -= TelemetryConfigurationServiceOnTelemetrySettingsChanged;
			}
		}

		/// <summary>
		/// Runs the script once in the loaded document instead of registering it. The
		/// document-created registration still carries the value captured when it was built, until
		/// it is re-registered.
		/// </summary>
		private async Task UpdateTelemetryAsync(bool mayShareAnonymousData)
		{
			// With no browser, or a disposed one, nothing runs and ValuesChanged is not raised.
			if (browser?.IsDisposed ?? true)
			{
				return;
			}

			try
			{
				IDictionary<string, string> keyValuePairs = new LocalStorageBuilder()
					.AddMayShareAnonymousDataKeyValue(mayShareAnonymousData)
					.Build();

				string script = CreateLocalStorageScript(keyValuePairs);
				await browser.ExecuteScriptAsync(script);
				// Raised only after the script call completed without throwing.
				ValuesChanged?.Invoke(this, EventArgs.Empty);
			}
			catch (Exception exception) when (exception.IsNotFatal())
			{
				Log.Warn($"Failed to update telemetry in localStorage: {exception.Message}");
			}
		}

		private void TelemetryConfigurationServiceOnTelemetrySettingsChanged(object? sender, TelemetrySettingsChangedEventArgs e)
		{
			// Started from the event handler without being awaited.
			UpdateTelemetryAsync(e.CanShareAnonymousData).CrashOnFaulted();
		}

		/// <summary>
		/// Each group is wrapped in TryAddLocalStorageSetting, so a throwing service drops only
		/// that group. Keys that were added before the throw stay in. For example, if
		/// CanShareAnonymousData throws, the user and session ids are already in the dictionary. If
		/// GetSessionId throws, nothing from the telemetry group is added, because both ids are
		/// read before AddTelemetryIdKeyValuePairs runs. The result can be empty.
		/// </summary>
		private IDictionary<string, string> CreateKeyValuePairsForLocalStorage()
		{
			var builder = new LocalStorageBuilder();

			TryAddLocalStorageSetting("telemetry", () =>
			{
				if (localStorageSettings.IsSetTelemetryEnabled)
				{
					builder.AddTelemetryIdKeyValuePairs(
							telemetryIdentityProvider.GetUserId(),
							telemetryIdentityProvider.GetSessionId())
						.AddMayShareAnonymousDataKeyValue(telemetryConfigurationService.CanShareAnonymousData)
						.AddDeploymentEnvironmentKeyValue(deploymentEnvironmentProvider.GetDeploymentEnvironment());
				}
			});

			// When connected to a non-Vapix device, the theme and language keys are left out
			// regardless of their settings.
			if (!localStorageSettings.IsConnectedToNonVapixDevice)
			{
				TryAddLocalStorageSetting("theme", () =>
				{
					if (localStorageSettings.IsSetThemeEnabled)
					{
						builder.AddThemeKeyValuePairs(themeSelectorService.SelectedTheme);
					}
				});

				TryAddLocalStorageSetting("language", () =>
				{
					if (localStorageSettings.IsSetLanguageEnabled)
					{
						builder.AddLanguageKeyValuePairs(localizationService.GetLanguageCodeSetting());
					}
				});
			}

			TryAddLocalStorageSetting("AOA wizard", () =>
			{
				if (localStorageSettings.IsAoaWizardHidden)
				{
					builder.AddHideAoaIntroWizardKeyValue();
				}
			});

			TryAddLocalStorageSetting("machine name", () =>
			{
				if (localStorageSettings.IsSetMachineNameEnabled)
				{
					builder.AddMachineNameKeyValue(Environment.MachineName);
				}
			});

			TryAddLocalStorageSetting("date time format", () =>
			{
				if (localStorageSettings.IsSetDateTimeFormatEnabled)
				{
					builder.AddDateTimeFormatKeyValuePairs(cultureProvider.UICulture);
				}
			});

			TryAddLocalStorageSetting("measurement system", () =>
			{
				if (localStorageSettings.IsSetMeasurementSystemEnabled)
				{
					builder.AddMeasurementSystemKeyValuePair(measurementSystemService.GetMeasurementSystem());
				}
			});

			return builder.Build();
		}

		/// <summary>
		/// Logs a non-fatal exception with the setting name and continues, so one failing group
		/// does not stop the others.
		/// </summary>
		private static void TryAddLocalStorageSetting(string settingName, Action addSetting)
		{
			try
			{
				addSetting();
			}
			catch (Exception exception) when (exception.IsNotFatal())
			{
				Log.Error($"Failed to add {settingName} setting to local storage: {exception}");
			}
		}

		/// <summary>
		/// An empty dictionary returns without touching the browser, so any earlier registration
		/// stays in place.
		/// </summary>
		private async Task InjectKeyValuePairsAsync(IDictionary<string, string> keyValuePairs)
		{
			if (keyValuePairs.Count == 0)
			{
				return;
			}

			string script = CreateLocalStorageScript(keyValuePairs);

			string keysText = string.Join(", ", keyValuePairs.Keys);
			Log.Debug($"Registering {keyValuePairs.Count} localStorage key/value pairs for keys: {keysText}.");
			await RegisterDocumentCreatedScriptAsync(script);
		}

		/// <summary>
		/// Trace: call A sets the generation to 1 and awaits, then call B sets it to 2 and awaits.
		/// Whichever finishes, A then sees 1 ≠ 2 and removes its own script. B sees a match,
		/// removes the previous id and stores its own.
		/// </summary>
		private async Task RegisterDocumentCreatedScriptAsync(string script)
		{
			if (browser?.IsDisposed ?? true)
			{
				return;
			}

			// The increment happens before the await, so overlapping calls each get a distinct
			// number.
			int generation = ++scriptRegistrationGeneration;

			try
			{
				string scriptId = await browser.AddScriptToExecuteOnDocumentCreatedAsync(script);

				if (generation != scriptRegistrationGeneration)
				{
					browser.RemoveScriptToExecuteOnDocumentCreated(scriptId);
					return;
				}

				// The new script is added before the old one is removed, so at no point is neither
				// script registered.
				if (localStorageScriptId != null)
				{
					browser.RemoveScriptToExecuteOnDocumentCreated(localStorageScriptId);
				}

				localStorageScriptId = scriptId;
			}
			catch (OperationCanceledException)
			{
				Log.Debug("localStorage script registration was cancelled.");
			}
			catch (Exception exception) when (exception.IsNotFatal())
			{
				Log.Warn($"Failed to register localStorage script: {exception}");
			}
		}

		/// <summary>
		/// bool.ToString gives "True" or "False", so it is lowercased to form a JavaScript literal.
		/// </summary>
		private static string GetLowerCaseBoolText(bool value)
		{
			return value.ToString().ToLowerInvariant();
		}

		/// <summary>
		/// Rebuilds from the services' current values, like InjectKeyValuePairsAsync but without
		/// the debug log. An empty result leaves the existing registration untouched.
		/// </summary>
		private async Task ReRegisterFullScriptAsync()
		{
			IDictionary<string, string> keyValuePairs = CreateKeyValuePairsForLocalStorage();

			if (keyValuePairs.Count == 0)
			{
				return;
			}

			string script = CreateLocalStorageScript(keyValuePairs);
			await RegisterDocumentCreatedScriptAsync(script);
		}
	}
}
