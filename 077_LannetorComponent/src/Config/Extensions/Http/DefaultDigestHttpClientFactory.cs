/*
 * Creates named HttpClients whose message handlers are cached per name and rebuilt when the AAM
 * settings (username, password, URL) change. CreateClient asks CreateHandler for a handler,
 * applies the configured client actions and then records the current settings. On the next call,
 * CreateHandler compares those recorded values with the live settings, and clears the cache on any
 * difference. Handlers are built once per name through Lazy entries, from a
 * DefaultDigestHttpMessageHandlerBuilder, in their own DI scope.
 */
using System.Collections.Concurrent;
using Lannetor.Component.Config.Extensions.DependencyInjection;
using Lannetor.Component.Core.Settings.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Lannetor.Component.Config.Extensions.Http;

public class DefaultDigestHttpClientFactory : IDigestHttpClientFactory
{
    /// <summary>
    /// Creates a new <see cref="DefaultDigestHttpClientFactory"/>.
    /// </summary>
    /// <param name="serviceProvider">The <see cref="IServiceProvider"/>.</param>
    /// <param name="scopeFactory">The <see cref="IServiceScopeFactory"/>.</param>
    /// <param name="optionsMonitor">The <see cref="IOptions"/> for <see cref="HttpClientFactoryOptions"/>.</param>
    
   
    public DefaultDigestHttpClientFactory(
        IServiceProvider serviceProvider,
        IServiceScopeFactory scopeFactory,
        IOptionsMonitor<HttpClientFactoryOptions> optionsMonitor)
    {
        this.serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        this.scopeFactory = scopeFactory ?? throw new ArgumentNullException(nameof(scopeFactory));
        this.optionsMonitor = optionsMonitor ?? throw new ArgumentNullException(nameof(optionsMonitor));
        this.activeHandlers =
            new ConcurrentDictionary<string, Lazy<HttpMessageHandler>>(StringComparer.Ordinal);

        // ExecutionAndPublication makes a racing GetOrAdd build at most one handler per stored
        // entry; only the Lazy kept in the dictionary is ever evaluated.
        entryFactory = (name) =>
        {
            return new Lazy<HttpMessageHandler>(
                () => { return CreateHandlerEntry(name); },
                System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        };
    }
    
    private readonly ConcurrentDictionary<string, Lazy<HttpMessageHandler>> activeHandlers;
    private readonly Func<string, Lazy<HttpMessageHandler>> entryFactory;
    private readonly IOptionsMonitor<HttpClientFactoryOptions> optionsMonitor;
    private readonly IServiceScopeFactory scopeFactory;
    private readonly IServiceProvider serviceProvider;
    /// <summary>
    /// These three fields record the settings seen by the previous CreateClient and are compared in
    /// CreateHandler.
    /// </summary>
    private string? currentPassword;
    private string? currentUrl;
    private string? currentUsername;
    /// <summary>
    /// Null until the first CreateClient, which forces the cache reset check in CreateHandler to
    /// pass.
    /// </summary>
    private HttpMessageHandler? clientHandler;

    /// <inheritdoc />
    public HttpClient CreateClient(string name)
    {
        using var scope = serviceProvider.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<ISettingsService>();
        clientHandler = CreateHandler(name);
        // disposeHandler is false because the handler stays cached and is shared by later clients
        // of the same name.
        var client = new HttpClient(clientHandler, disposeHandler: false);

        var options = optionsMonitor.Get(name);
        foreach (var action in options.HttpClientActions)
        {
            action(client);
        }

        // Settings are recorded only after the handler is chosen, so the next call compares
        // against them; if settings are unavailable the previous values stay.
        if (service.TryGetAamSettings(out var currentAamSettings))
        {
            currentPassword = currentAamSettings?.Password;
            currentUsername = currentAamSettings?.Username;
            currentUrl = currentAamSettings?.Url;
        }
            
        return client;
    }
    
    private HttpMessageHandler CreateHandler(string name)
    {
        ArgumentNullException.ThrowIfNull(name);
       
        using var scope = scopeFactory.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<ISettingsService>();

        if (service.TryGetAamSettings(out var currentAamSettings))
        {
            // Example: recorded username "a", live username "b", so the condition holds and every
            // cached handler is dropped.
            if (currentUsername != currentAamSettings?.Username || currentAamSettings?.Password != currentPassword ||
                currentAamSettings?.Url != currentUrl ||
                clientHandler == null)
            {
                if (activeHandlers.ContainsKey(name))
                {
                    activeHandlers.TryRemove(name, out _);
                }
                // Clears handlers for all names, not just this one, so every name gets a fresh
                // handler on its next request.
                activeHandlers.Clear();
            }
        }
        
        return activeHandlers.GetOrAdd(name, entryFactory).Value;
    }
    
    private HttpMessageHandler CreateHandlerEntry(string name)
    {
        var services = serviceProvider;
        IServiceScope? scope = null;

        var options = optionsMonitor.Get(name);

        // With the handler scope enabled, the handler's services come from a new scope; on success
        // it is not disposed here.
        if (!options.SuppressHandlerScope)
        {
            // Clients and Handlers should be in different scopes.
            scope = scopeFactory.CreateScope();
            services = scope.ServiceProvider;
        }

        try
        {
            var builder = services.GetRequiredService<DefaultDigestHttpMessageHandlerBuilder>();
            // The name is set before the builder actions run, so they can read it.
            builder.Name = name;

            Action<HttpMessageHandlerBuilder> configure = b =>
            {
                foreach (var action in options.HttpMessageHandlerBuilderActions)
                {
                    action(b);
                }
            };
            configure(builder);
            return builder.Build();
        }
        catch
        {
            // If something fails while creating the handler, dispose the services.
            scope?.Dispose();
            throw;
        }
    }
}
