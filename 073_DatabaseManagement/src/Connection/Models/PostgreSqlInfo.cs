namespace DatabaseManagement.Connection.Models;

/// <summary>
///     Represents metadata for the PostgreSQL cluster TELVONEX uses.
/// </summary>
public class PostgreSqlInfo
{
    /// <summary>
    ///     Gets or sets the PostgreSQL user metadata.
    /// </summary>
    public PostgreSqlUserInfo UserInfo { get; set; } = new();

    /// <summary>
    ///     Gets or sets the PostgreSQL configuration metadata.
    /// </summary>
    public PostgreSqlConfiguration Configuration { get; set; } = new();

    /// <summary>
    ///     Gets or sets the maximum number of full-size PostgreSQL log files.
    /// </summary>
    public int MaxFullSizeLogFiles { get; set; } = 10;

    /// <summary>
    ///     Creates a deep copy of the current <see cref="PostgreSqlInfo" />.
    /// </summary>
    /// <returns>A copy of the current metadata.</returns>
    public PostgreSqlInfo Copy() => new()
    {
        Configuration = Configuration.Copy(),
        UserInfo = UserInfo.Copy(),
        MaxFullSizeLogFiles = MaxFullSizeLogFiles
    };
}
