/*
 * Fetches the server language DTO; the result is nullable.
 */
using Lannetor.Component.Core.Language.Dtos;

namespace Lannetor.Component.Core.Language.Clients;

public interface ILanguageClient
{
    Task<ServerLanguageDto?> GetServerLanguageCodeAsync(CancellationToken ct);
}
