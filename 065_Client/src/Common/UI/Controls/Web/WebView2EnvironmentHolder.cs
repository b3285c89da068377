using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using CA.Core.Localization;
using Client.Common.UI.Controls.Web.Private;
using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Provides the shared WebView2 environment for all <see cref="WebView2View"/> instances and recovers it after failures.
/// </summary>
[SingleInstance]
internal sealed class WebView2EnvironmentHolder : IWebView2EnvironmentHolder
{
    /// <summary>Port for remote debugging when DisableWebSecurity is on.</summary>
    private const int WebDebuggingPort = 9045;

    /// <summary>Maximum number of environments created in a session; failing recoveries give up afterwards.</summary>
    private const int MaxEnvironmentCreations = 3;

    /// <summary>
    /// RunContinuationsAsynchronously keeps awaiting views from running inside TrySetResult on the
    /// caller's stack.
    /// </summary>
    private readonly TaskCompletionSource<CoreWebView2Environment?> firstEnvironmentSource = new (TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly ILocalizationService localizationService;
    private readonly ILocations locations;
    private readonly IDispatcherService dispatcherService;
    private readonly IWebView2EnvironmentFactory environmentFactory;
    private readonly BrowserTeardown teardown = new ();

    private CoreWebView2EnvironmentOptions? environmentOptions;
    private Task<CoreWebView2Environment?> environmentTask;
    private CoreWebView2Environment? currentEnvironment;
    private IKeepAliveBrowser? keepAliveBrowser;
    private CoreWebView2Environment? keepAliveEnvironment;
    private int keepAliveGeneration;
    private bool isKeepAliveStopped;
    private FileStream? browserCacheLock;
    private string? userDataFolder;
    private bool isEnvironmentStale;
    private bool isRecoveryGivenUp;
    private int environmentCreationCount;
    private volatile bool isStopped;

    /// <summary>
    /// Initializes a new instance of the <see cref="WebView2EnvironmentHolder"/> class.
    /// </summary>
    /// <param name="localizationService">Provides the language for the browser's user interface.</param>
    /// <param name="locations">Provides the folder for the browser's cache.</param>
    /// <param name="dispatcherService">Provides the UI thread for the WebView2 calls.</param>
    /// <param name="environmentFactory">Creates and belongs to the WebView2 environments.</param>
    public WebView2EnvironmentHolder(ILocalizationService localizationService, ILocations locations, IDispatcherService dispatcherService, IWebView2EnvironmentFactory environmentFactory)
    {
        this.localizationService = localizationService;
        this.locations = locations;
        this.dispatcherService = dispatcherService;
        this.environmentFactory = environmentFactory;
        // Views that ask before InitializeAsync finishes wait on the first-environment task
        // instead of getting null.
        environmentTask = firstEnvironmentSource.Task;
    }

    /// <summary>
    /// Occurs when the current environment is discarded and a replacement is created in its place.
    /// </summary>
    public event EventHandler<WebView2EnvironmentInvalidatedEventArgs>? EnvironmentInvalidated;

    /// <summary>
    /// Gets a value indicating whether an environment can still be created, so web pages can recover by themselves.
    /// When <see langword="false"/>, pages stay unavailable until the client is restarted.
    /// </summary>
    public bool CanProvideEnvironment => !isRecoveryGivenUp && !isStopped;

    /// <summary>
    /// Verifies the settings folder and creates the first environment. Starts the shared WebView2 environment.
    /// </summary>
    public async Task InitializeAsync()
    {
        VerifyUiThread();

        // Without a cache folder no environment can ever be made, so recovery is given up and
        // waiting views get null.
        if (!VerifyUserDataFolder(out userDataFolder))
        {
            isRecoveryGivenUp = true;
            Log.Error("The embedded web browser has nowhere to keep its cache. Web pages stay unavailable until the client is restarted.");
            firstEnvironmentSource.TrySetResult(null);
            return;
        }

        // The cache is deleted before the first environment opens it, while no browser process
        // holds its files.
        if (DevelopmentFeatures.ClearBrowserCacheOnStartup && Directory.Exists(userDataFolder))
        {
            try
            {
                Directory.Delete(userDataFolder, true);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Unable to clear browser cache: {ex}");
            }
        }

        // Also fails when the runtime is missing; the null result releases views waiting on the
        // first environment.
        if (!TryBeginEnvironmentCreation())
        {
            firstEnvironmentSource.TrySetResult(null);
            return;
        }

        CoreWebView2Environment? environment = await CreateEnvironmentAsync();
        firstEnvironmentSource.TrySetResult(environment);
    }

    /// <summary>
    /// Gets the current WebView2 environment. Returns <see langword="null"/> when no environment can be provided.
    /// </summary>
    /// <returns>The WebView2 environment, or <see langword="null"/> when it cannot be provided.</returns>
    public Task<CoreWebView2Environment?> GetEnvironmentAsync()
    {
        VerifyUiThread();

        // A stale flag turns the next request into a rebuild, so recreation happens lazily when a
        // page asks, not at invalidation.
        if (isEnvironmentStale)
        {
            if (isStopped || !TryBeginEnvironmentCreation())
            {
                return Task.FromResult<CoreWebView2Environment?>(null);
            }

            // Cleared before creation starts so further calls share this task;
            // CreateEnvironmentAsync sets it again on failure.
            isEnvironmentStale = false;
            environmentTask = CreateEnvironmentAsync();
        }

        return environmentTask;
    }

    /// <summary>
    /// Discards the current WebView2 environment. It should be called when the current environment is unusable.
    /// </summary>
    /// <param name="staleEnvironment">The unusable WebView2 environment.</param>
    public void InvalidateEnvironment(CoreWebView2Environment? staleEnvironment)
    {
        VerifyUiThread();

        // Ignores repeat or late reports so a single failure spends at most one rebuild.
        if (staleEnvironment is null || isEnvironmentStale || isStopped || isRecoveryGivenUp)
        {
            return;
        }

        // A view holding an older environment must not discard the replacement already in use.
        if (!ReferenceEquals(currentEnvironment, staleEnvironment))
        {
            return;
        }

        Log.Warn("Discarding an unusable embedded web browser environment.");
        // The keep-alive browser belongs to the bad environment and would keep its process
        // running.
        ReleaseKeepAliveBrowser();
        isEnvironmentStale = true;
        currentEnvironment = null;
        EnvironmentInvalidated?.Invoke(this, new (staleEnvironment));
    }

    /// <summary>
    /// Records that the environment has created a browser successfully. Resets the retry limit when a recovery succeeded.
    /// </summary>
    /// <param name="provenEnvironment">The environment that created a working browser.</param>
    public void NotifyEnvironmentIsWorking(CoreWebView2Environment? provenEnvironment)
    {
        VerifyUiThread();

        if (provenEnvironment is null)
        {
            return;
        }

        if (!ReferenceEquals(currentEnvironment, provenEnvironment))
        {
            return;
        }

        // Keeps a browser process of an environment that works: without it, a view without a page ends the process.
        KeepBrowserProcessAliveAsync(provenEnvironment);

        // A count of 1 means the first environment, so there is no recovery to reset.
        if (environmentCreationCount <= 1)
        {
            return;
        }

        Log.Info("The replacement embedded web browser environment works. Recovery limit reset.");
        // Set to 1, not 0, because this working environment itself counts; two more rebuilds
        // remain of the 3.
        environmentCreationCount = 1;
    }

    /// <summary>
    /// Stops keeping an embedded web browser process running. New environments create no keep-alive browsers either.
    /// </summary>
    public void CloseKeepAliveBrowser()
    {
        VerifyUiThread();

        isKeepAliveStopped = true;
        ReleaseKeepAliveBrowser();
    }

    /// <summary>
    /// Clears the sign-ins of the embedded web browser. It should be called when the user logs out of the client.
    /// </summary>
    public async Task ClearBrowserSignInsAsync()
    {
        VerifyUiThread();

        // Copied locally since the field can be released while awaiting.
        IKeepAliveBrowser? keepAliveBrowser = this.keepAliveBrowser;
        if (keepAliveBrowser is null)
        {
            ReleaseKeepAliveBrowser();
            return;
        }

        // A vanished browser process shows up as COMException, directly or wrapped, and is only
        // logged.
        try
        {
            await keepAliveBrowser.ClearSignInsAsync();
            Log.Info("Cleared the sign-ins and cookies of the embedded web browser at log out.");
        }
        catch (COMException ex)
        {
            Log.Warn($"Could not clear the sign-ins of the embedded web browser at log out, as its process is gone: {ex.Message}");
        }
        catch (InvalidOperationException ex) when (ex.InnerException is COMException)
        {
            Log.Warn($"Could not clear the sign-ins of the embedded web browser at log out, as its process is gone: {ex.Message}");
        }
    }

    /// <summary>
    /// Releases the browser cache folder of this client instance.
    /// </summary>
    public async Task StopAsync()
    {
        // Set first so no keep-alive browser or rebuild starts while the lock is released.
        isStopped = true;

        if (browserCacheLock is not null)
        {
            browserCacheLock.Dispose();
        }
    }

    /// <summary>
    /// Verifies whether creating a new environment is still allowed.
    /// </summary>
    /// <returns><see langword="true"/> when a new environment may be created; otherwise, <see langword="false"/>.</returns>
    private bool TryBeginEnvironmentCreation()
    {
        if (isRecoveryGivenUp)
        {
            return false;
        }

        // A missing runtime cannot recover by retrying, so it gives up at once.
        if (!environmentFactory.IsRuntimeAvailable)
        {
            isRecoveryGivenUp = true;
            Log.Error("The embedded web browser runtime is missing from the client installation. Web pages stay unavailable until the client is repaired or reinstalled.");
            return false;
        }

        // Example: after the first environment and two rebuilds the count is 3, so a fourth is
        // refused.
        if (environmentCreationCount >= MaxEnvironmentCreations)
        {
            isRecoveryGivenUp = true;
            Log.Error($"The embedded web browser is unusable and the recovery limit " +
                $"({MaxEnvironmentCreations} environments) is spent. " +
                $"Web pages stay unavailable until the client is restarted.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Creates a WebView2 shared environment.
    /// </summary>
    /// <returns>Task to track creation of the CoreWebView2Environment. The result is <see langword="null"/> on fail.</returns>
    private async Task<CoreWebView2Environment?> CreateEnvironmentAsync()
    {
        // Cleared first so reports about the old environment no longer match during creation.
        currentEnvironment = null;
        environmentCreationCount++;

        if (environmentCreationCount > 1)
        {
            Log.Info($"Replacing the embedded web browser environment " +
                $"({environmentCreationCount} of {MaxEnvironmentCreations} used).");
        }

        try
        {
            // Options are built once and reused by every rebuild.
            environmentOptions ??= CreateEnvironmentOptions();
            currentEnvironment = await environmentFactory.CreateAsync(userDataFolder!, environmentOptions);
            return currentEnvironment;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // A failed creation marks itself stale so the next request retries, within the limit.
            isEnvironmentStale = true;
            Log.Error($"Failed to initialize the embedded web browser! {ex}");
            return null;
        }
    }

    /// <summary>
    /// Creates the environment options with application-specific language and policy settings.
    /// </summary>
    /// <returns>The environment options to use with the shared environment.</returns>
    private CoreWebView2EnvironmentOptions CreateEnvironmentOptions()
    {
        var environmentOptions = new CoreWebView2EnvironmentOptions
        {
            Language = localizationService.GetLanguageCodeSetting(),
            AreBrowserExtensionsEnabled = false,
            EnableTrackingPrevention = false
        };

        if (DevelopmentFeatures.DisableWebSecurity)
        {
            // Appended with a leading space so earlier arguments stay separate.
            environmentOptions.AdditionalBrowserArguments += $" --remote-debugging-port={WebDebuggingPort}";
        }

        return environmentOptions;
    }

    /// <summary>
    /// Verifies the settings folder and creates a cache folder for this client instance.
    /// </summary>
    /// <returns><see langword="true"/> when the cache folder exists; otherwise, <see langword="false"/>.</returns>
    private bool VerifyUserDataFolder(out string verifiedUserDataFolder)
    {
        verifiedUserDataFolder = string.Empty;

        string winUserLocalSettingsFolderPath = locations.CurrentWinUserLocalSettingsFolderPath;
        if (!Directory.Exists(winUserLocalSettingsFolderPath))
        {
            Log.Info("WebView2 user-data directory is missing, trying to create...");
            try
            {
                // Returns false when the folder cannot be made, so the caller gives up recovery.
                if (!Directory.CreateDirectory(winUserLocalSettingsFolderPath).Exists)
                {
                    Log.Warn("Failed to create WebView2 user-data directory, browser will likely be unstable");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Warn($"Failed to create WebView2 user-data directory, browser will likely be unstable: {ex.Message}");
                return false;
            }
        }

        if (DevelopmentFeatures.SingleInstance)
        {
            verifiedUserDataFolder = Path.Combine(winUserLocalSettingsFolderPath, "ACSBrowserCache");
        }
        else
        {
            string cachePath = Path.Combine(winUserLocalSettingsFolderPath, "ACSBrowserCacheMultiInstance");
            verifiedUserDataFolder = GetUnusedUserDataFolder(cachePath);
        }

        return true;
    }

    /// <summary>
    /// Finds a cache folder in the cache directory which is not currently reserved by another client instance.
    /// </summary>
    /// <param name="cachePath">The cache directory to search in.</param>
    /// <returns>The path for the first unused cache folder.</returns>
    private string GetUnusedUserDataFolder(string cachePath)
    {
        // Each slot pairs lock file instanceN.lock with folder cache_instanceN, so instances reuse
        // caches without sharing one.
        int storageLockAttempts = 50;

        for (int i = 1; i <= storageLockAttempts; i++)
        {
            try
            {
                string locksFolderPath = Path.Combine(cachePath, ".locks");
                Directory.CreateDirectory(locksFolderPath);

                string storageLockFile = string.Format(CultureInfo.InvariantCulture, "instance{0}.lock", i);
                string storageLockPath = Path.Combine(locksFolderPath, storageLockFile);
                // FileShare.None makes the open fail with IOException while another instance holds
                // this slot; the open stream is the reservation until StopAsync.
                browserCacheLock = new FileStream(storageLockPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);

                string cacheFolder = string.Format(CultureInfo.InvariantCulture, "cache_instance{0}", i);
                return Path.Combine(cachePath, cacheFolder);
            }
            catch (IOException)
            {
                continue; // File already in use, try the next one.
            }
        }

        // All locks are in use: fall back to a cache folder named after the process id.
        int processId = System.Diagnostics.Process.GetCurrentProcess().Id;
        // This fallback holds no lock, so its folder is not reserved against later instances.
        string suffix = string.Format(CultureInfo.InvariantCulture, "cache_instance{0}", processId);
        return Path.Combine(cachePath, suffix);
    }

    /// <summary>
    /// Creates and keeps a browser process running with invisible content, so the embedded web browser stays alive when views without web pages close.
    /// </summary>
    /// <param name="environment">The environment whose browser process should be kept running.</param>
    private async Task KeepBrowserProcessAliveAsync(CoreWebView2Environment environment)
    {
        // Skips when stopped or when this environment already has a keep-alive browser or one
        // being created.
        if (isKeepAliveStopped || isStopped || ReferenceEquals(keepAliveEnvironment, environment))
        {
            return;
        }

        ReleaseKeepAliveBrowser();
        keepAliveEnvironment = environment;
        // The generation detects a release during the await: ReleaseKeepAliveBrowser increments
        // it.
        int generation = keepAliveGeneration;

        IKeepAliveBrowser? keepAliveBrowser;
        try
        {
            keepAliveBrowser = await environmentFactory.CreateKeepAliveBrowserAsync(environment);
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Error($"Failed to create the browser that keeps the embedded web browser running. " +
                $"Web pages that need credentials ask for them again after every view without a web page. {ex}");

            // Only clears the environment if no newer release or creation has taken over the
            // field.
            if (generation == keepAliveGeneration)
            {
                keepAliveEnvironment = null;
            }

            return;
        }

        // The browser arrived after a release or stop, so it is closed rather than kept.
        if (isKeepAliveStopped || isStopped || generation != keepAliveGeneration)
        {
            teardown.TryRun(keepAliveBrowser.Dispose, "closing a keep-alive web browser that is no longer needed");
            return;
        }

        this.keepAliveBrowser = keepAliveBrowser;
        keepAliveBrowser.BrowserProcessExited += OnKeepAliveBrowserProcessExited;
        Log.Info("The embedded web browser is kept running for the rest of the session.");
    }

    /// <summary>
    /// Releases the keep-alive browser of a browser process that exited. The next web page creates a new one.
    /// </summary>
    private void OnKeepAliveBrowserProcessExited(object? sender, EventArgs e)
    {
        // Events from an earlier, already replaced browser are ignored.
        if (!ReferenceEquals(sender, keepAliveBrowser))
        {
            return;
        }

        Log.Warn("The embedded web browser exited. A new keep-alive browser is created with the next web page.");
        ReleaseKeepAliveBrowser();
    }

    /// <summary>
    /// Releases the keep-alive browser, so its browser process can end.
    /// </summary>
    private void ReleaseKeepAliveBrowser()
    {
        // Incremented even with no browser, so any creation in progress is discarded on
        // completion.
        keepAliveGeneration++;

        IKeepAliveBrowser? keepAliveBrowser = this.keepAliveBrowser;
        this.keepAliveBrowser = null;
        keepAliveEnvironment = null;

        if (keepAliveBrowser is null)
        {
            return;
        }

        // Unsubscribed before disposing so the exit caused by closing is not handled again.
        keepAliveBrowser.BrowserProcessExited -= OnKeepAliveBrowserProcessExited;
        teardown.TryRun(keepAliveBrowser.Dispose, "closing the keep-alive web browser");
    }

    /// <summary>
    /// Throws off the UI thread; WebView2 objects and the unsynchronized fields here are used only
    /// from it.
    /// </summary>
    private void VerifyUiThread()
    {
        if (!dispatcherService.CheckAccess())
        {
            throw new InvalidOperationException("The shared WebView2 environment can only be used from the UI thread.");
        }
    }
}
