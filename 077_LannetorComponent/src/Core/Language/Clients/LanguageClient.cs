/*
 * Fetches the server's language setting by sending a GET to LanguageFacade/GetServerLanguage
 * through the shared ACS client, then deserializing the reply into a nullable ServerLanguageDto.
 */
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Core.Language.Dtos;
using System.Net.Http;
namespace Lannetor.Component.Core.Language.Clients;

public class LanguageClient : ILanguageClient
{
    private readonly IAcsClient acsClient;

    public LanguageClient(IAcsClient acsClient)
    {
        this.acsClient = acsClient;
    }

    public async Task<ServerLanguageDto?> GetServerLanguageCodeAsync(CancellationToken ct)
    {
        var response = await acsClient.SendRequestAsync(HttpMethod.Get, "LanguageFacade/GetServerLanguage", ct);
        return await acsClient.DeserializeResponseAsync<ServerLanguageDto>(response, ct);
    }
}
