/*
 * Collects localStorage keys and string values for the web page. Each Add method writes fixed keys
 * into one dictionary and returns the builder for chaining. Build returns that same dictionary,
 * not a copy, so later Add calls still change it. Dictionary.Add throws ArgumentException on a
 * duplicate key, so calling the same Add method twice on one builder throws.
 */
using System.Collections.Generic;
using System.Globalization;
using CA.Core.Environments;
using CA.Core.Localization;
using Telvonex.UI.Components;
using Client.Themes.Constants;

namespace Client.Common.UI.Controls.Web.LocalStorage.Private
{
	internal class LocalStorageBuilder
	{
		private const string SharingAnonymousDataAllowedKey = "telemetry.mayShareAnonymousData";
		private const string UserIdKey = "telemetry.userId";
		private const string SessionIdKey = "telemetry.sessionId";
		private const string EnvironmentKey = "telemetry.environment";
		private const string CssThemeKey = "cssTheme";
		private const string ThemeKey = "theme";
		private const string I18NextKey = "i18next";
		private const string LanguageKey = "language";
		private const string MachineNameKey = "machineName";
		private const string FullFormatKey = "dateTimeFormat.fullDateTime";
		private const string LongDateFormatKey = "dateTimeFormat.longDate";
		private const string ShortDateFormatKey = "dateTimeFormat.shortDate";
		private const string LongTimeFormatKey = "dateTimeFormat.longTime";
		private const string ShortTimeFormatKey = "dateTimeFormat.shortTime";
		private const string MeasurementSystemKey = "measurementSystem";
		private const string ShowIntroOnStartKey = "showIntroOnStart";

		/// <summary>
		/// One dictionary per builder, shared by every Add call and returned by Build.
		/// </summary>
		private readonly IDictionary<string, string> keyValuePairs = new Dictionary<string, string>();

		public IDictionary<string, string> Build()
		{
			return keyValuePairs;
		}

		/// <summary>
		/// The same web theme name is stored under both cssTheme and theme.
		/// </summary>
		public LocalStorageBuilder AddThemeKeyValuePairs(Theme theme)
		{
			string themeName = NameHelper.ToWebPageThemeNames(theme);
			keyValuePairs.Add(CssThemeKey, themeName);
			keyValuePairs.Add(ThemeKey, themeName);
			return this;
		}

		/// <summary>
		/// For example, "zh-Hant" becomes "zh-TW" and is stored under both i18next and language.
		/// </summary>
		public LocalStorageBuilder AddLanguageKeyValuePairs(string languageCode)
		{
			string acaLanguageCode = ToAcaFormat(languageCode);
			keyValuePairs.Add(I18NextKey, acaLanguageCode);
			keyValuePairs.Add(LanguageKey, acaLanguageCode);
			return this;
		}

		public LocalStorageBuilder AddMachineNameKeyValue(string machineName)
		{
			keyValuePairs.Add(MachineNameKey, machineName);
			return this;
		}

		public LocalStorageBuilder AddMayShareAnonymousDataKeyValue(bool mayShareAnonymousData)
		{
			// Stored as the text "true" or "false".
			keyValuePairs.Add(SharingAnonymousDataAllowedKey, GetLowerCaseBoolText(mayShareAnonymousData));
			return this;
		}

		public LocalStorageBuilder AddTelemetryIdKeyValuePairs(string userId, string sessionId)
		{
			keyValuePairs.Add(UserIdKey, userId);
			keyValuePairs.Add(SessionIdKey, sessionId);
			return this;
		}

		/// <summary>
		/// Stores five pattern strings from the given culture. For example, en-US gives "M/d/yyyy"
		/// as the short date pattern.
		/// </summary>
		public LocalStorageBuilder AddDateTimeFormatKeyValuePairs(CultureInfo cultureInfo)
		{
			keyValuePairs.Add(FullFormatKey, cultureInfo.DateTimeFormat.FullDateTimePattern);
			keyValuePairs.Add(LongDateFormatKey, cultureInfo.DateTimeFormat.LongDatePattern);
			keyValuePairs.Add(ShortDateFormatKey, cultureInfo.DateTimeFormat.ShortDatePattern);
			keyValuePairs.Add(LongTimeFormatKey, cultureInfo.DateTimeFormat.LongTimePattern);
			keyValuePairs.Add(ShortTimeFormatKey, cultureInfo.DateTimeFormat.ShortTimePattern);
			return this;
		}

		public LocalStorageBuilder AddMeasurementSystemKeyValuePair(MeasurementSystem measurementSystem)
		{
			// Imperial is stored as "us", and every other value as "metric".
			keyValuePairs.Add(MeasurementSystemKey, measurementSystem == MeasurementSystem.Imperial ? "us" : "metric");
			return this;
		}

		public LocalStorageBuilder AddDeploymentEnvironmentKeyValue(DeploymentEnvironment deploymentEnvironment)
		{
			// Stores the enum member's name as text.
			keyValuePairs.Add(EnvironmentKey, deploymentEnvironment.ToString());
			return this;
		}

		public LocalStorageBuilder AddHideAoaIntroWizardKeyValue()
		{
			// Always stores "no" under showIntroOnStart. There is no method that stores a
			// different value.
			keyValuePairs.Add(ShowIntroOnStartKey, "no");
			return this;
		}

		// ACS language codes are different than codes used by ACA.
		private static string ToAcaFormat(string language)
		{
			// Matching is exact and case-sensitive. Only three codes are mapped, and any other
			// code, such as "zh-hant", is returned unchanged.
			return language switch
			{
				"zh-Hant" => "zh-TW",
				"zh-Hans" => "zh",
				"pt-BR" => "pt",
				_ => language,
			};
		}

		/// <summary>
		/// Turns "True" into "true", matching the string format the page script compares against.
		/// </summary>
		private static string GetLowerCaseBoolText(bool value)
		{
			return value.ToString().ToLowerInvariant();
		}
	}
}
