/*
 * Declares the asynchronous operations available within one administration session. These cover
 * checking, creating and dropping users; listing, creating, renaming, moving and dropping
 * databases; managing tablespaces; and reading superusers and server directory and log settings.
 * Nearly every member takes a cancellation token that defaults to none. The existence checks
 * return bool, so callers can branch before a create, rename or drop.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DatabaseManagement.Connection;

public interface IDatabaseAdministrationSession
{
    Task<bool> UserExistsAsync(string user, CancellationToken ct = default);
    Task CreateUserAsync(string user, string password, CancellationToken ct = default);
    Task DropUserAsync(string user, CancellationToken ct = default);
    Task DropOwnedByUserAsync(string user, CancellationToken ct = default);

    /// <summary>
    /// Takes a root user and a search pattern, while GetAllConnectableDatabasesAsync takes no
    /// filter at all.
    /// </summary>
    Task<IList<string>> GetDatabasesAsync(string rootUser, string searchPattern, CancellationToken ct = default);
    Task<IList<string>> GetAllConnectableDatabasesAsync(CancellationToken ct = default);
    Task<IList<string>> GetTablespacesAsync(string rootUser, string searchPattern, CancellationToken ct = default);

    /// <summary>
    /// Unlike its neighbours, the token here has no default and sits before the optional
    /// tablespace, so callers must pass one. A null tablespace is the default.
    /// </summary>
    Task CreateDatabaseAsync(string name, string user, CancellationToken ct, string? tablespace = null);
    Task DropPublicSchemaAsync(CancellationToken ct = default);
    Task<bool> DatabaseExistsAsync(string name, CancellationToken ct = default);
    Task RenameDatabaseAsync(string name, string newName, CancellationToken ct = default);
    Task SetDatabaseTablespaceAsync(string name, string tablespace, CancellationToken ct = default);
    Task DropDatabaseAsync(string name, CancellationToken ct = default);

    /// <summary>
    /// The tablespace location is passed as a DirectoryInfo, not a string path.
    /// </summary>
    Task CreateTablespaceAsync(string name, string user, DirectoryInfo path, CancellationToken ct = default);
    Task<bool> TablespaceExistsAsync(string name, CancellationToken ct = default);
    Task<string> GetClusterDefaultTablespaceAsync(CancellationToken ct = default);
    Task<string> GetTablespaceLocationAsync(string name, CancellationToken ct = default);
    Task RenameTablespaceAsync(string name, string newName, CancellationToken ct = default);
    Task DropTablespaceAsync(string name, CancellationToken ct = default);

    Task<IList<string>> GetAllSuperusersAsync(CancellationToken ct = default);

    /// <summary>
    /// Server settings: data_directory, log_directory, and log_rotation_size in bytes.
    /// </summary>
    Task<string> GetDataDirectorySettingAsync(CancellationToken ct = default);
    Task<string> GetLogDirectorySettingAsync(CancellationToken ct = default);
    /// <summary>
    /// Unlike the two directory settings, this value comes back as a number rather than a string.
    /// </summary>
    Task<long> GetLogRotationSizeSettingInBytesAsync(CancellationToken ct = default);
}
