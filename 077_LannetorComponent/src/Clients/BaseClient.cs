using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Lannetor.Component.Clients.Exceptions;

namespace Lannetor.Component.Clients;

/// <summary>
/// JSON over the typed HttpClient the factory hands in: the body is sent as JSON (camelCase, enums
/// as names) and a reply is read back the same way. The status is left to the caller.
/// </summary>
public abstract class BaseClient
{
    protected static readonly JsonSerializerOptions JsonOptions = CreateJsonOptions();

    protected readonly HttpClient client;

    protected BaseClient(HttpClient client)
    {
        this.client = client;
    }

    public async Task<HttpResponseMessage> SendRequestAsync(HttpMethod httpMethod, string requestUri, CancellationToken ct, object? content = null)
    {
        using var request = new HttpRequestMessage(httpMethod, requestUri);
        if (content is not null)
        {
            request.Content = JsonContent.Create(content, content.GetType(), options: JsonOptions);
        }

        return await client.SendAsync(request, ct);
    }

    /// <summary>
    /// As SendRequestAsync, but null when the server can't be reached or answers with an error.
    /// </summary>
    public async Task<HttpResponseMessage?> TrySendRequestAsync(HttpMethod httpMethod, string requestUri, CancellationToken ct, object? content = null)
    {
        try
        {
            var response = await SendRequestAsync(httpMethod, requestUri, ct, content);
            return response.IsSuccessStatusCode ? response : null;
        }
        catch (HttpRequestException)
        {
            return null;
        }
    }

    public async Task<T> DeserializeResponseAsync<T>(HttpResponseMessage response, CancellationToken ct)
    {
        var text = await response.Content.ReadAsStringAsync(ct);
        try
        {
            return JsonSerializer.Deserialize<T>(text, JsonOptions)
                ?? throw new ClientException($"Empty reply from {response.RequestMessage?.RequestUri}");
        }
        catch (JsonException ex)
        {
            throw new ClientException($"Unreadable reply from {response.RequestMessage?.RequestUri}", ex);
        }
    }

    private static JsonSerializerOptions CreateJsonOptions()
    {
        var options = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        options.Converters.Add(new JsonStringEnumConverter());
        return options;
    }
}
