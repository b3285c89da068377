/*
 * Entity Framework Core context that exposes five entity sets (site settings, audio sessions, user
 * permissions, web pages and dismissed messages) and points them at a PostgreSQL database through
 * Npgsql; the repositories below take it by injection and query through these sets.
 */
using System.Diagnostics.CodeAnalysis;
using Lannetor.Component.Core.Data.AudioSessions.Entities;
using Lannetor.Component.Core.Data.DismissedMessages.Entities;
using Lannetor.Component.Core.Data.Settings.Entities;
using Lannetor.Component.Core.Data.UserPermissions.Entities;
using Lannetor.Component.Core.Data.WebPages.Entities;
using Lannetor.Component.Shared;
using Microsoft.EntityFrameworkCore;

namespace Lannetor.Component.Core.Data;

/// <summary>
/// Context for the entity framework database
/// </summary>
[ExcludeFromCodeCoverage]
public class ComponentDatabaseContext : DbContext
{
    public DbSet<AamSettings> AamSettings { get; set; }
    public DbSet<AudioSession> AudioSession { get; set; }
    public DbSet<UserPermission> UserPermission { get; set; }
    public DbSet<WebPage> WebPage { get; set; }
    public DbSet<DismissedMessage> DismissedMessage { get; set; }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // The connection string is built from the shared static configuration whenever a context
        // instance is configured, so that configuration must be filled before the first query.
        optionsBuilder.UseNpgsql(ComponentConfiguration.DatabaseConnectionSettings.ToConnectionString());
        // Keeps entity and parameter values out of EF Core log and exception messages.
        optionsBuilder.EnableSensitiveDataLogging(false);
    }
}
