namespace NatsAdmin.Common;

/// <summary>
/// These are fixed component identifiers, compared by value because this is a record struct.
/// </summary>
internal readonly record struct ComponentId(string Id)
{
    /// <summary>
    /// Gets the component id for NatsAdmin.
    /// </summary>
    public static readonly ComponentId NatsAdmin = new("telvonex_natsadmin");

    /// <summary>
    /// Gets the component id for AcsServer.
    /// </summary>
    public static readonly ComponentId AcsServer = new("AcsServer");

    /// <summary>
    /// Gets the component id for VmsApi.
    /// </summary>
    public static readonly ComponentId VmsApi = new("telvonex_vmsapi");
}
