using Client.Common.UI.Controls.Web.LocalStorage;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Common;

namespace Client.Common.UI.Controls.Web
{
    /// <summary>
    /// Represents the setup configuration for a browser within an application, including its appearance, behavior, and
    /// integration with specific backend features.
    /// </summary>
    /// <remarks>
    /// Use this class to customize browser's settings before displaying it to the user.
    /// </remarks>
    public class BrowserSetup
    {
        /// <summary>
        /// Name-to-object map exposed to the page; names are unique (ordinal), so a second add with
        /// the same name is rejected, not replaced.
        /// </summary>
        private readonly Dictionary<string, object> bridgeObjects;
        /// <summary>
        /// Created only when the bridge is set up; stays null when the JS bridge is disabled, which
        /// the teardown and origin update tolerate.
        /// </summary>
        private WebMessageDispatcher? webMessageDispatcher;
        /// <summary>
        /// Kept so teardown can unsubscribe the exact delegate that was subscribed.
        /// </summary>
        private Action<string>? deepLinkHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowserSetup"/> class with the specified local storage
        /// settings.
        /// </summary>
        /// <remarks>This constructor is provided for restricted scenarios, such as embedding arbitrary
        /// device web pages where full access to all browser features is not required or desired. For most cases,
        /// custom setup should be performed via methods
        /// <see cref="ForComponentWebPage(WebPermissions, BrowserSession)"/>, <see cref="ForAuthenticationFlow(BrowserSession)"/> or
        /// <see cref="ForDeviceWebPage(LocalStorageSettings)"/>.
        /// </remarks>
        /// <param name="localStorageSettings">The settings used to configure local storage for the browser instance.</param>
        public BrowserSetup(LocalStorageSettings localStorageSettings)
            : this(localStorageSettings, isJsBridgeEnabled: false, areAcsDeepLinksEnabled: false, BrowserSession.Shared, WebPermissions.None)
        {
        }

        private BrowserSetup(LocalStorageSettings localStorageSettings, bool isJsBridgeEnabled, bool areAcsDeepLinksEnabled, BrowserSession session, WebPermissions permissions)
        {
            // A null settings argument becomes a default instance, so LocalStorageSettings is
            // never null.
            this.LocalStorageSettings = localStorageSettings ?? new LocalStorageSettings();
            this.IsJsBridgeEnabled = isJsBridgeEnabled;
            this.AreAcsDeepLinksEnabled = areAcsDeepLinksEnabled;
            // Session has no fallback here; factory methods supply Shared themselves where a
            // default is wanted.
            this.Session = session ?? throw new ArgumentNullException(nameof(session));
            this.Permissions = permissions;
            // Always starts empty; objects are added afterwards through TryAddBridgeObject, before
            // the bridge is set up.
            this.bridgeObjects = new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets or sets the local storage configuration with default values.
        /// </summary>
        /// <remarks>These settings are populated before trusted ACS components web page load via
        /// <see cref="ForComponentWebPage(WebPermissions, BrowserSession)"/> and are available to the web page
        /// via JavaScript API.</remarks>
        public LocalStorageSettings LocalStorageSettings { get; }

        /// <summary>
        /// Gets the session containing the storage where the page's data lives.
        /// </summary>
        /// <remarks>
        /// Default is <see cref="BrowserSession.Shared"/> - the user-data-folder root is shared
        /// with every other default-settings page. Diagnostic and auth popups set an isolated
        /// profile (<see cref="BrowserSession.Isolated(string, bool)"/>) so their data never
        /// touches the shared store.
        /// </remarks>
        public BrowserSession Session { get; }
    
        
        /// <summary>
        /// Gets a value indicating whether the JavaScript bridge is enabled for this configuration.
        /// </summary>
        /// <remarks>
        /// The JavaScript bridge is required for certain setup configurations, such as
        /// <see cref="ForComponentWebPage(WebPermissions, BrowserSession)"/>.
        /// </remarks>
        public bool IsJsBridgeEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether ACS deep links are enabled in this browser setup.
        /// </summary>
        public bool AreAcsDeepLinksEnabled { get; }

        /// <summary>
        /// Gets the bitmask-set of web permissions requested for this setup.
        /// </summary>
        public WebPermissions Permissions { get; }

        /// <summary>
        /// Retrieves a configured <see cref="BrowserSetup"/> instance for native components web pages.
        /// </summary>
        /// <param name="permissions">
        /// Permissions requested by the host page. Defaults to <see cref="WebPermissions.None"/>.
        /// </param>
        /// <param name="session">The data store for the page. Defaults to <see cref="BrowserSession.Shared"/>.</param>
        public static BrowserSetup ForComponentWebPage(WebPermissions permissions = WebPermissions.None, BrowserSession? session = null)
        {
            // Set most local storage as values expected by component web pages
            LocalStorageSettings localStorage = new()
            {
                IsSetLanguageEnabled = true,
                IsSetTelemetryEnabled = true,
                IsSetMachineNameEnabled = true,
                IsSetThemeEnabled = true,
                IsSetDateTimeFormatEnabled = true,
                IsSetMeasurementSystemEnabled = true,
            };

            // Only this factory enables the JS bridge, so bridge objects added to other setups are
            // never exposed.
            return new BrowserSetup(localStorageSettings: localStorage, isJsBridgeEnabled: true, areAcsDeepLinksEnabled: true, session: session ?? BrowserSession.Shared, permissions: permissions);
        }

        /// <summary>
        /// Initializes a BrowserSetup instance configured for use with authentication flows.
        /// </summary>
        /// <remarks>Use this method to obtain a BrowserSetup that is appropriate for handling
        /// authentication processes, such as OAuth or single sign-on. All local storage features are disabled in this configuration.
        /// Using an alternative setup method may lead to unexpected behavior during authentication or security flows.</remarks>
        /// <param name="session">The session holding the auth cookies.</param>
        /// <returns>A BrowserSetup instance with local storage disabled, suitable for authentication scenarios.</returns>
        public static BrowserSetup ForAuthenticationFlow(BrowserSession session)
        {
            // Auth flows get no bridge, no deep links and no permissions, and must name their
            // session explicitly.
            return new BrowserSetup(new LocalStorageSettings(), isJsBridgeEnabled: false, areAcsDeepLinksEnabled: false, session: session ?? throw new ArgumentNullException(nameof(session)), permissions: WebPermissions.None);
        }

        /// <summary>
        /// Initializes a new BrowserSetup instance for device web pages with the specified local storage settings.
        /// </summary>
        /// <param name="localStorageSettings">
        /// The settings to configure local storage for the web page. Only those which user has access to at the moment of creation are applied.
        /// </param>
        public static BrowserSetup ForDeviceWebPage(LocalStorageSettings localStorageSettings)
        {
            // Device pages keep the shared store and deep links but get no bridge.
            return new BrowserSetup(localStorageSettings, isJsBridgeEnabled: false, areAcsDeepLinksEnabled: true, session: BrowserSession.Shared, permissions: WebPermissions.None);
        }

        /// <summary>
        /// Validation runs first and throws for a bad name; false is returned only for a duplicate
        /// name.
        /// </summary>
        public bool TryAddBridgeObject(string name, object obj)
        {
            ValidateJsIdentifier(name);
            return this.bridgeObjects.TryAdd(name, obj);
        }

        /// <summary>
        /// The name is spliced into script text, so it must already have passed
        /// ValidateJsIdentifier.
        /// </summary>
        internal static string? GetBridgeProxyScriptForTarget(string targetName)
        {
            // 'then' returns undefined so the proxy is not treated as a thenable when awaited;
            // each call is matched to its reply by a random callId and the listener removes itself
            // once answered.
            return
$$"""
Object.defineProperty(window, '{{targetName}}', {
	value: Object.freeze(new Proxy({}, {
		get(target, method) {
			if (method === 'then') return undefined;
			return (...args) => new Promise((resolve, reject) => {
				const callId = crypto.randomUUID();
				const handler = (e) => {
					const data = e.data;
					if (data.callId === callId) {
						window.chrome.webview.removeEventListener('message', handler);
						data.error ? reject(new Error(data.error)) : resolve(data.result);
					}
				};
				window.chrome.webview.addEventListener('message', handler);
				window.chrome.webview.postMessage(JSON.stringify({
					target: '{{targetName}}', method, callId, args
				}));
			});
		}
	})),
	writable: false,
	configurable: false
});
""";
        }
    
        /// <summary>
        /// Objects added after this runs get no proxy script, because the scripts are registered
        /// from the current keys only.
        /// </summary>
        internal async Task TrySetupBridgeAsync(Microsoft.Web.WebView2.Core.CoreWebView2 core, string? pendingNavigationUrl, Func<string, IReadOnlyDictionary<string, object>?, WebMessageDispatcher> webMessageDispatcherProvider, Action<string>? onDeepLinkRequested = null)
        {
            if (!this.IsJsBridgeEnabled)
            {
                return;
            }

            // Until a real page origin is known, messages are only accepted from a placeholder
            // origin that no page can have.
            string allowedOrigin = "https://null.invalid";
            // Non-absolute, empty or non-HTTP(S) URLs keep the placeholder origin.
            if (!string.IsNullOrEmpty(pendingNavigationUrl) && Uri.TryCreate(pendingNavigationUrl, UriKind.Absolute, out Uri? uri))
            {
                if (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp)
                {
                    allowedOrigin = $"{uri.Scheme}://{uri.Host}:{uri.Port}";
                }
            }

            // The dispatcher receives a read-only view of the same dictionary, not a copy.
            this.webMessageDispatcher = webMessageDispatcherProvider(allowedOrigin, new System.Collections.ObjectModel.ReadOnlyDictionary<string, object>(this.bridgeObjects));
            if (onDeepLinkRequested != null)
            {
                this.deepLinkHandler = onDeepLinkRequested;
                this.webMessageDispatcher.DeepLinkRequested += this.deepLinkHandler;
            }
            // Subscribed before the proxy scripts are added so replies can be handled as soon as a
            // document runs them.
            core.WebMessageReceived += this.webMessageDispatcher.HandleWebMessageReceived;

            // One proxy per exposed name, injected on every new document so the names survive
            // navigation.
            foreach (string target in this.bridgeObjects.Keys)
            {
                string? proxy = GetBridgeProxyScriptForTarget(target);
                await core.AddScriptToExecuteOnDocumentCreatedAsync(proxy);
            }
        }

        internal void UpdateAllowedOrigin(Uri pageUri)
        {
            // No-op when the bridge was never set up.
            this.webMessageDispatcher?.UpdateAllowedOrigin(pageUri);
        }

        /// <summary>
        /// Must receive the same core passed to setup, or the handler removal has no effect.
        /// </summary>
        internal void TearDownBridge(Microsoft.Web.WebView2.Core.CoreWebView2 core)
        {
            if (this.webMessageDispatcher != null)
            {
                if (this.deepLinkHandler != null)
                {
                    this.webMessageDispatcher.DeepLinkRequested -= this.deepLinkHandler;
                }
                // The dispatcher is left assigned, so a repeated teardown just repeats harmless
                // unsubscriptions.
                core.WebMessageReceived -= this.webMessageDispatcher.HandleWebMessageReceived;
            }
        }

        /// <summary>
        /// Validates that <paramref name="targetName"/> is a safe JavaScript identifier for
        /// <c>AddScriptToExecuteOnDocumentCreatedAsync</c>.
        /// Accepts only: Unicode letters, digits (not first), <c>_</c>, <c>$</c>.
        /// </summary>
        /// <exception cref="ArgumentException">The name contains characters that could cause JS code injection.</exception>
        private static void ValidateJsIdentifier(string targetName)
        {
            // Letter checks are Unicode-wide, so non-ASCII letters pass but quotes, dots and
            // spaces do not.
            static bool IsIdentifierStart(char c) => c == '$' || c == '_' || char.IsLetter(c);
            static bool IsIdentifierPart(char c) => c == '$' || c == '_' || char.IsLetterOrDigit(c);

            if (string.IsNullOrWhiteSpace(targetName))
            {
                throw new ArgumentException("targetName must be a non-empty JavaScript identifier.", nameof(targetName));
            }

            // Example: "_api1" passes; "1api" fails on the first char; "a-b" fails on '-'.
            if (!IsIdentifierStart(targetName[0]) || !targetName.Skip(1).All(IsIdentifierPart))
            {
                throw new ArgumentException($"targetName must be a valid JavaScript identifier, got: '{targetName}'", nameof(targetName));
            }
        }
    }
}
