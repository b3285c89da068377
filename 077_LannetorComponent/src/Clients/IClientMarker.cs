namespace Lannetor.Component.Clients;

/// <summary>
/// Marks the interfaces of the HTTP clients to the audio server and the ACS server.
/// </summary>
public interface IClientMarker
{
}
