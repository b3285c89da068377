namespace Lannetor.Component.Config.AcsSystemInfo.Dtos;

/// <summary>
/// Reply of the ACS server's SystemFacade/GetServerId.
/// </summary>
public class AcsServerIdDto
{
    public required string Id { get; init; }
}
