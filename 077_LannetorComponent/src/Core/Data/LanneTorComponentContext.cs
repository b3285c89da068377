/*
 * Second Entity Framework Core context, holding the Legacy entity types and shortcuts in a local
 * SQLite file beneath the component data folder.
 */
using System.Diagnostics.CodeAnalysis;
using Lannetor.Component.Core.Data.AudioSessions.Entities;
using Lannetor.Component.Core.Data.Settings.Entities;
using Lannetor.Component.Core.Data.UserPermissions.Entities;
using Lannetor.Component.Core.Data.WebPages.Entities;
using Lannetor.Component.Core.Shortcuts.Entities;
using Lannetor.Component.Shared;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Data;

[ExcludeFromCodeCoverage]
public class LanneTorComponentContext : DbContext
{
    public DbSet<LegacyAamSettings> AamSettings { get; set; }
    public DbSet<LegacyWebPage> WebPage { get; set; }
    public DbSet<LegacyUserPermission> UserPermission { get; set; }
    public DbSet<LegacyAudioSession> AudioSessions { get; set; }
    public DbSet<BaseShortcut> Shortcuts { get; set; }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Paths are joined with backslashes, so with a data path of C:\X the file becomes
        // C:\X\Data\AudioManagerProComponent.db once the extension is added below.
        var dataDirectoryPath = $"{ComponentConfiguration.ComponentDataPath}\\Data";
        var path = $"{dataDirectoryPath}\\AudioManagerProComponent";

        // SQLite can create the database file but not a missing folder, so the folder is created
        // first; the call does nothing if it already exists.
        Directory.CreateDirectory(dataDirectoryPath);
        optionsBuilder.UseSqlite($"Data Source={path}.db");
        // Only Critical-level EF Core messages reach the console.
        optionsBuilder.LogTo(Console.WriteLine, LogLevel.Critical);
    }
}
