/*
 * Validates the signature of a component file at a path on a server.
 */
namespace Client.Configuration.Server.Components;

public interface IComponentFileSignature
{
    Task<ComponentSignatureValidationResult> ValidateComponentSignatureAsync(Guid serverId, string componentPath, CancellationToken ct);
}
