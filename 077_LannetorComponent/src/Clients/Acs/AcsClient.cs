namespace Lannetor.Component.Clients.Acs;

public sealed class AcsClient(HttpClient client) : BaseClient(client), IAcsClient
{
}
