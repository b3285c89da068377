using System;
using System.Text.Json;
using System.Threading.Tasks;

using Telvonex.Core.Logging;

using Client.Common.UI.Controls.Web;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.PermissionConfiguration;

/// <summary>
/// Typed JavaScript bridge for the PermissionConfiguration WebView,
/// providing C#-side entry points that invoke into the ACS PermissionConfiguration JS module.
/// </summary>
internal class AcsPermissionTabBridge
{
	/// <summary>
	/// Every call is built as this prefix plus a member name, so the page must expose these
	/// functions on this global object before any call lands.
	/// </summary>
	private const string ScriptBasePath = "window.acsPermissionTab";

	private readonly IWebBrowserViewModel webBrowserViewModel;

	public AcsPermissionTabBridge(IWebBrowserViewModel webBrowserViewModel)
	{
		this.webBrowserViewModel = webBrowserViewModel;
	}

	/// <summary>
	/// Executes the OnApply callback in the PermissionConfiguration WebView2.
	/// Called when the user clicks Apply in Configuration Client to persist privilege changes.
	/// </summary>
	/// <returns>True if the apply operation succeeded in the WebView.</returns>
	public async Task<bool> ExecuteOnApplyAsync()
	{
		try
		{
			// The script result comes back as JSON text, so only a literal true parses as success;
			// null, undefined or a missing function all yield false.
			var result = await webBrowserViewModel.ExecuteScriptAsync($"{ScriptBasePath}.onApply()");

			Log.Debug($"{nameof(AcsPermissionTabBridge)}.{nameof(ExecuteOnApplyAsync)}() result: {result}");
			// Any non-boolean result counts as a failed apply rather than throwing.
			return bool.TryParse(result, out var success) && success;
		}
		catch (Exception exception) when (exception.IsNotFatal())
		{
			// A failed apply is reported as false instead of propagating, so the caller treats it
			// as "not applied".
			Log.Debug($"{nameof(AcsPermissionTabBridge)}.{nameof(ExecuteOnApplyAsync)}() failed: {exception.Message}");
			return false;
		}
	}

	/// <summary>
	/// Executes the OnFilterTextChanged callback in the PermissionConfiguration WebView2.
	/// Called when the user changes the filter text in Configuration Client.
	/// </summary>
	/// <param name="text">The new filter text.</param>
	public async Task ExecuteOnFilterTextChangedAsync(string? text)
	{
		try
		{
			// Serializing the text makes it a quoted, escaped JavaScript string literal, and null
			// becomes the literal null rather than an empty string.
			await webBrowserViewModel.ExecuteScriptAsync($"{ScriptBasePath}.onFilterTextChanged({JsonSerializer.Serialize(text)})");
		}
		catch (Exception exception) when (exception.IsNotFatal())
		{
			Log.Debug($"{nameof(AcsPermissionTabBridge)}.{nameof(ExecuteOnFilterTextChangedAsync)}() failed: {exception.Message}");
		}
	}

	/// <summary>
	/// Executes the OnRoleChanged callback in the PermissionConfiguration WebView2.
	/// Called when the user switches between Server Administrator and Client Administrator roles.
	/// </summary>
	/// <param name="role">The new role (for example "ServerAdministrator" or "ClientAdministrator").</param>
	public async Task ExecuteOnRoleChangedAsync(string role)
	{
		try
		{
			// The role name is passed as a JSON string literal so quotes or backslashes cannot
			// break out of the script call.
			await webBrowserViewModel.ExecuteScriptAsync($"{ScriptBasePath}.onRoleChanged({JsonSerializer.Serialize(role)})");
		}
		catch (Exception exception) when (exception.IsNotFatal())
		{
			Log.Debug($"{nameof(AcsPermissionTabBridge)}.{nameof(ExecuteOnRoleChangedAsync)}() failed: {exception.Message}");
		}
	}

	/// <summary>
	/// Executes the OnSidChanged callback in the PermissionConfiguration WebView2.
	/// Called when a new identity (user or group) is selected for editing.
	/// </summary>
	/// <param name="sid">The security identifier of the selected identity, or null to clear.</param>
	public async Task ExecuteOnSidChangedAsync(string? sid)
	{
		try
		{
			// A null sid serializes to the JavaScript null literal, which the page receives as the
			// request to clear the selection.
			await webBrowserViewModel.ExecuteScriptAsync($"{ScriptBasePath}.onSidChanged({JsonSerializer.Serialize(sid)})");
		}
		catch (Exception exception) when (exception.IsNotFatal())
		{
			Log.Debug($"{nameof(AcsPermissionTabBridge)}.{nameof(ExecuteOnSidChangedAsync)}() failed: {exception.Message}");
		}
	}
}
