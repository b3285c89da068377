using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DatabaseManagement.Connection;

/// <summary>
/// Admin operations run over one connection, optionally inside a transaction, as set up by
/// IDatabaseAdministration.
/// </summary>
public interface IDatabaseAdministrationSession
{
    Task<bool> UserExistsAsync(string user, CancellationToken ct);
    Task CreateUserAsync(string user, string password, CancellationToken ct);
    Task DropUserAsync(string user, CancellationToken ct);
    Task DropOwnedByUserAsync(string user, CancellationToken ct);

    /// <summary>
    /// Lists databases for the root user whose names match searchPattern.
    /// </summary>
    Task<IList<string>> GetDatabasesAsync(string rootUser, string searchPattern, CancellationToken ct);
    Task<IList<string>> GetAllConnectableDatabasesAsync(CancellationToken ct);
    Task<IList<string>> GetTablespacesAsync(string rootUser, string searchPattern, CancellationToken ct);

    /// <summary>
    /// Creates a database owned by user, placed in tablespace when given, otherwise in the server
    /// default.
    /// </summary>
    Task CreateDatabaseAsync(string name, string user, CancellationToken ct, string? tablespace = null);
    /// <summary>
    /// Drops the public schema of the database this session is connected to.
    /// </summary>
    Task DropPublicSchemaAsync(CancellationToken ct);
    Task<bool> DatabaseExistsAsync(string name, CancellationToken ct);
    Task RenameDatabaseAsync(string name, string newName, CancellationToken ct);
    Task SetDatabaseTablespaceAsync(string name, string tablespace, CancellationToken ct);
    Task DropDatabaseAsync(string name, CancellationToken ct);

    /// <summary>
    /// The directory at path must already exist on the server host, and the server must be able to
    /// write to it.
    /// </summary>
    Task CreateTablespaceAsync(string name, string user, DirectoryInfo path, CancellationToken ct);
    Task<bool> TablespaceExistsAsync(string name, CancellationToken ct);
    Task<string> GetClusterDefaultTablespaceAsync(CancellationToken ct);
    Task<string> GetTablespaceLocationAsync(string name, CancellationToken ct);
    Task RenameTablespaceAsync(string name, string newName, CancellationToken ct);
    Task DropTablespaceAsync(string name, CancellationToken ct);
}
