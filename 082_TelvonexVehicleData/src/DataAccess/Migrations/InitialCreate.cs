using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Telvonex.Vehicle.Data.DataAccess.Migrations;

/// <summary>
/// The tables of VehicleDataContext: groups, their devices and the plates of both.
/// </summary>
[DbContext(typeof(VehicleDataContext))]
[Migration("20240101000000_InitialCreate")]
public class InitialCreate : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.CreateTable(
            name: "GroupEntity",
            columns: table => new
            {
                Id = table.Column<long>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
                Name = table.Column<string>(type: "TEXT", nullable: false),
                AllowListName = table.Column<string>(type: "TEXT", nullable: false),
                CustomListName = table.Column<string>(type: "TEXT", nullable: false),
                BlockListName = table.Column<string>(type: "TEXT", nullable: false),
                Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                Updated = table.Column<DateTime>(type: "TEXT", nullable: true)
            },
            constraints: table => table.PrimaryKey("PK_GroupEntity", x => x.Id));

        migrationBuilder.CreateTable(
            name: "DeviceEntity",
            columns: table => new
            {
                Id = table.Column<long>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
                DeviceId = table.Column<string>(type: "TEXT", nullable: false),
                DeviceName = table.Column<string>(type: "TEXT", nullable: false),
                MacAddress = table.Column<string>(type: "TEXT", nullable: false),
                AllowListName = table.Column<string>(type: "TEXT", nullable: true),
                CustomListName = table.Column<string>(type: "TEXT", nullable: true),
                BlockListName = table.Column<string>(type: "TEXT", nullable: true),
                GroupId = table.Column<long>(type: "INTEGER", nullable: true),
                Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                Updated = table.Column<DateTime>(type: "TEXT", nullable: true)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_DeviceEntity", x => x.Id);
                table.ForeignKey("FK_DeviceEntity_GroupEntity_GroupId", x => x.GroupId, "GroupEntity", "Id", onDelete: ReferentialAction.SetNull);
            });

        migrationBuilder.CreateTable(
            name: "LicensePlateEntity",
            columns: table => new
            {
                Id = table.Column<long>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
                LicensePlate = table.Column<string>(type: "TEXT", nullable: false),
                Description = table.Column<string>(type: "TEXT", nullable: false),
                ListType = table.Column<int>(type: "INTEGER", nullable: false),
                GroupId = table.Column<long>(type: "INTEGER", nullable: true),
                DeviceId = table.Column<long>(type: "INTEGER", nullable: true),
                Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                Updated = table.Column<DateTime>(type: "TEXT", nullable: true)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_LicensePlateEntity", x => x.Id);
                table.ForeignKey("FK_LicensePlateEntity_DeviceEntity_DeviceId", x => x.DeviceId, "DeviceEntity", "Id", onDelete: ReferentialAction.Cascade);
                table.ForeignKey("FK_LicensePlateEntity_GroupEntity_GroupId", x => x.GroupId, "GroupEntity", "Id", onDelete: ReferentialAction.Cascade);
            });

        migrationBuilder.CreateIndex("IX_DeviceEntity_DeviceId", "DeviceEntity", "DeviceId", unique: true);
        migrationBuilder.CreateIndex("IX_DeviceEntity_GroupId", "DeviceEntity", "GroupId");
        migrationBuilder.CreateIndex("IX_GroupEntity_Id", "GroupEntity", "Id", unique: true);
        migrationBuilder.CreateIndex("IX_LicensePlateEntity_DeviceId", "LicensePlateEntity", "DeviceId");
        migrationBuilder.CreateIndex("IX_LicensePlateEntity_GroupId", "LicensePlateEntity", "GroupId");
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropTable("LicensePlateEntity");
        migrationBuilder.DropTable("DeviceEntity");
        migrationBuilder.DropTable("GroupEntity");
    }
}
