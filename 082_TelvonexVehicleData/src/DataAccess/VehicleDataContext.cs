/*
 * Entity Framework Core context over SQLite for groups, devices and license plates, using either
 * the constant connection string or one passed in, which OnConfiguring applies. The model loads
 * related collections automatically and sets how deletes spread between groups, devices and
 * plates.
 */
namespace Telvonex.Vehicle.Data.DataAccess;

using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.DataAccess.Model;
using Microsoft.EntityFrameworkCore;

public class VehicleDataContext : DbContext
{
    private readonly string connectionString;

    public VehicleDataContext()
    {
        connectionString = StringConstants.DatabaseConnectionString;
    }

    public VehicleDataContext(string connectionString)
    {
        this.connectionString = connectionString;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // for sqlite
        optionsBuilder.UseSqlite(this.connectionString);
        // Only messages at Critical level reach the console, so ordinary SQL logging stays silent.
        optionsBuilder.LogTo(Console.WriteLine, Microsoft.Extensions.Logging.LogLevel.Critical);
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {

        // Unique indexes
        builder.Entity<DeviceEntity>().HasIndex(c => c.DeviceId).IsUnique();

        builder.Entity<GroupEntity>().HasIndex(g => g.Id).IsUnique();

        // With AutoInclude, every query on Groups loads devices and plates without an explicit
        // Include, and device queries load their group and plates likewise.
        builder.Entity<GroupEntity>().Navigation(g => g.Devices).AutoInclude(true);

        builder.Entity<GroupEntity>().Navigation(g => g.LicensePlates).AutoInclude(true);

        builder.Entity<DeviceEntity>().Navigation(g => g.Group).AutoInclude(true);

        builder.Entity<DeviceEntity>().Navigation(g => g.LicensePlates).AutoInclude(true);

        // Deleting a group clears GroupId on its devices instead of deleting them.
        builder.Entity<GroupEntity>()
            .HasMany(g => g.Devices)
            .WithOne(c => c.Group)
            .HasForeignKey(c => c.GroupId)
            .OnDelete(DeleteBehavior.SetNull);

        // Deleting a group, or a device below, also deletes the license plates that reference it.
        builder.Entity<GroupEntity>()
            .HasMany(g => g.LicensePlates)
            .WithOne(c => c.Group)
            .HasForeignKey(c => c.GroupId)
            .OnDelete(DeleteBehavior.Cascade);

        builder.Entity<DeviceEntity>()
            .HasMany(g => g.LicensePlates)
            .WithOne(c => c.Device)
            .HasForeignKey(c => c.DeviceId)
            .OnDelete(DeleteBehavior.Cascade);

    }

    public virtual DbSet<GroupEntity> Groups { get; set; } = null!;

    public virtual DbSet<DeviceEntity> Devices { get; set; } = null!;

    public virtual DbSet<LicensePlateEntity> LicensePlates { get; set; } = null!;
}
