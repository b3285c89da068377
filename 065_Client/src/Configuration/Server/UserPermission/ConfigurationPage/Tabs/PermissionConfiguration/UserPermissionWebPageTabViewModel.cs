/*
 * Hosts a server component's permission web page inside an embedded browser, reached through a
 * local proxy endpoint, and relays the admin's choices into that page. Role, selected identity,
 * filter text and Apply are pushed to the page's script through AcsPermissionTabBridge, while
 * acsPermissionBridge is handed to the page as a bridge object and holds the target role, SID and
 * dirty state. InitializePermissionWebPage must run first: until it succeeds, notifications are
 * skipped and ApplyAsync reports success. DisposePermissionWebPageAsync closes the endpoint that
 * initialization opened.
 */
using System;
using Telvonex.Core.Threading.CrashOnFaulted;
using System.Linq;
using System.Threading.Tasks;

using global::Client.Common.Cache.ComponentWebPages.Control;
using global::Client.Common.UI.Controls.Web;
using global::Client.Common.WebProxy;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;

using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.PermissionConfiguration;

internal class UserPermissionWebPageTabViewModel
	: ViewModelBase, IWebPageUserPermissionTabItem
{
	private readonly IComponentWebPageRequestEditor componentWebPageRequestEditor;
	private readonly IWebBrowserEndpointService webBrowserEndpointService;
	private readonly Func<IRequestEditor, BrowserSetup, IWebBrowserViewModel> webBrowserViewModelProvider;
	private readonly AcsPermissionBridge acsPermissionBridge;
	private readonly ServerId serverId;
	private readonly Uri webPageUri;

	/// <summary>
	/// Null until InitializePermissionWebPage gets past navigation; every caller uses ?. so earlier
	/// calls or a failed initialization silently skip the page.
	/// </summary>
	private AcsPermissionTabBridge? acsPermissionTabBridge;
	/// <summary>
	/// Stays Guid.Empty until an endpoint opens; disposal looks the endpoint up by this id.
	/// </summary>
	private Guid endpointId;

	public UserPermissionWebPageTabViewModel(
		string title,
		int displayOrder,
		Uri webPageUri,
		string componentId,
		ServerId serverId,
		Guid webPageKey,
		IWebBrowserEndpointService webBrowserEndpointService,
		IComponentWebPageRequestEditor componentWebPageRequestEditor,
		Func<IRequestEditor, BrowserSetup, IWebBrowserViewModel> webBrowserViewModelProvider)
	{
		this.webPageUri = webPageUri;
		this.serverId = serverId;
		this.webBrowserEndpointService = webBrowserEndpointService;
		this.componentWebPageRequestEditor = componentWebPageRequestEditor;
		this.webBrowserViewModelProvider = webBrowserViewModelProvider;
		// This same instance is registered with the page as "acsPermission", so the role and SID
		// set below live on the object the page receives.
		this.acsPermissionBridge = new AcsPermissionBridge();

		this.Title = title;
		this.DisplayOrder = displayOrder;
		this.ComponentId = componentId;
		this.TelemetryName = title;
		this.WebPageKey = webPageKey;
		// Only spaces are replaced, so a title of "Access Rights" gives
		// "permission_configuration_access_rights".
		this.AutomationId = $"permission_configuration_{title.ToLowerInvariant().Replace(" ", "_", StringComparison.Ordinal)}";
	}

	public string ComponentId { get; }
	public Guid WebPageKey { get; }

	public string Title { get; }

	public string TelemetryName { get; }

	public string AutomationId { get; }

	public int DisplayOrder { get; }

	/// <summary>
	/// Any role other than the two administrator roles reports no permission data.
	/// </summary>
	public bool HasPermissionDataForCurrentRole =>
		this.acsPermissionBridge.TargetRole is RoleTypeDto.ServerAdministrator
			or RoleTypeDto.ClientAdministrator;

	public bool HasAnyChanges => this.acsPermissionBridge.IsDirty;

	public IWebBrowserViewModel WebBrowserViewModel { get => Get<IWebBrowserViewModel>(); private set => Set(value); }

	public void LoadPrivileges(CompositePrivilegesDto? identityPrivileges, RoleTypeDto role)
	{
		this.ApplyRolePrivileges(role);

		// Only the first affected identity is used; null privileges, a null list or an empty list
		// all yield null, which is serialized as JSON null and clears the selection.
		string? targetSid = identityPrivileges?.AffectedIdentities?.FirstOrDefault()?.Sid;
		this.acsPermissionBridge.TargetSid = targetSid;

		// Notify ACS web content of the selected identity
		this.acsPermissionTabBridge?.ExecuteOnSidChangedAsync(targetSid)
			.CrashOnFaulted("ACS bridge: notify SID selection failed");
	}

	public void ApplyRolePrivileges(RoleTypeDto role)
	{
		// The role is stored before the page is told and before the change event, so bindings
		// reading HasPermissionDataForCurrentRole see the new role.
		this.acsPermissionBridge.TargetRole = role;

		// Notify ACS web content of the role change
		this.acsPermissionTabBridge?.ExecuteOnRoleChangedAsync(role.ToString())
			.CrashOnFaulted("ACS bridge: notify role change failed");

		this.OnPropertyChanged(nameof(this.HasPermissionDataForCurrentRole));
	}

	public void ClearPrivileges()
	{
		// Clears only the bridge object's data; the web page is not notified.
		this.acsPermissionBridge.ClearPrivileges();
	}

	/// <summary>
	/// Without a tab bridge there is nothing to persist, so Apply counts as successful; with one, a
	/// script failure or any result other than "true" gives false.
	/// </summary>
	public Task<bool> ApplyAsync() =>
		this.acsPermissionTabBridge?.ExecuteOnApplyAsync()
		?? Task.FromResult(true);

	public Task FilterAsync(string? text) =>
		this.acsPermissionTabBridge?.ExecuteOnFilterTextChangedAsync(text)
		?? Task.CompletedTask;

	public void InitializePermissionWebPage()
	{
		try
		{
			var endpointConfig = new WebBrowserEndpointConfig
			{
				ServerId = this.serverId,
				Uri = this.webPageUri,
				ComponentId = this.ComponentId,
			};

			// Guid.Empty signals failure, and the field keeps it so later steps have no endpoint.
			this.endpointId = this.webBrowserEndpointService.OpenEndpoint(endpointConfig);
			if (this.endpointId == Guid.Empty)
			{
				Log.Warn("Failed to open web browser endpoint for permission configuration webpage.");
				return;
			}

			var proxyEndpoint = this.webBrowserEndpointService.GetEndpoint(this.endpointId);
			if (proxyEndpoint == null)
			{
				// Returns leaving the opened endpoint in place and the tab bridge null.
				return;
			}

			// An unparsable proxy address leaves the request editor with a null endpoint.
			this.componentWebPageRequestEditor.EndpointUri = Uri.TryCreate(proxyEndpoint.Address, UriKind.RelativeOrAbsolute, out var endpointUri)
				? endpointUri
				: null;
			this.componentWebPageRequestEditor.AuthorizationKey = proxyEndpoint.AuthorizationKey;

			// Built on every call but used only while WebBrowserViewModel is null; a repeat call
			// keeps the first browser and its setup.
			var browserSetup = BrowserSetup.ForComponentWebPage(WebPermissions.None);
			browserSetup.TryAddBridgeObject("acsPermission", this.acsPermissionBridge);

			// Initialize WebBrowserViewModel first if not already set
			this.WebBrowserViewModel ??=
				this.webBrowserViewModelProvider(
					this.componentWebPageRequestEditor,
					browserSetup);

			// Navigate to the permission configuration webpage URL
			var address = proxyEndpoint.Address + this.webPageUri.AbsolutePath + this.webPageUri.Query + this.webPageUri.Fragment;
			// The page's own host is replaced by the proxy address: proxy "A" with path "/p",
			// query "?q=1" and fragment "#f" gives "A/p?q=1#f".
			this.WebBrowserViewModel.Address = address;

			Log.Info($"PermissionConfiguration webpage navigating to: {address}");

			// Create bridge after the WebBrowserViewModel is set
			this.acsPermissionTabBridge = new AcsPermissionTabBridge(this.WebBrowserViewModel);
		}
		catch (Exception exception) when (exception.IsNotFatal())
		{
			// A failure before the final step leaves the tab bridge unset, so later notifications
			// are skipped.
			Log.Error($"PermissionConfiguration NavigateToPermissionPage failed: {exception.Message}");
		}
	}

	public async Task DisposePermissionWebPageAsync()
	{
		// Uses whatever id initialization stored; only an endpoint that is actually found gets
		// closed.
		var endpoint = this.webBrowserEndpointService.GetEndpoint(this.endpointId);
		if (endpoint is not null)
		{
			await this.webBrowserEndpointService.CloseEndpointAsync(endpoint);
		}
	}
}
