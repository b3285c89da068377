using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Core.AcsActions.Dto;
using Lannetor.Component.Core.AcsActions.Exceptions;

namespace Lannetor.Component.Core.AcsActions.Clients;

public interface IAcsActionClient
{
    Task<GetActionsResponseDto> GetActionsAsync(CancellationToken ct);

    Task<bool> AddActionAsync(AddOrUpdateActionRequestDto addOrUpdateAction, CancellationToken ct);

    Task<bool> UpdateActionAsync(AddOrUpdateActionRequestDto addOrUpdateAction, CancellationToken ct);

    Task<bool> RemoveActionAsync(RemoveActionRequestDto action, CancellationToken ct);
}
