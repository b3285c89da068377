/*
 * Configures the server language and exposes a nullable language code.
 */
namespace Lannetor.Component.Core.Language.Services;

public interface ILanguageService
{
    public Task ConfigureServerLanguageAsync(CancellationToken ct);

    public string? GetLanguageCode();
}
