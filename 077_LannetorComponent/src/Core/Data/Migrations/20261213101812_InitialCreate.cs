using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace Lannetor.Component.Core.Data.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "aam_settings",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    url = table.Column<string>(type: "character varying(1024)", maxLength: 1024, nullable: false),
                    certificate_thumbprint = table.Column<string>(type: "character varying(1024)", maxLength: 1024, nullable: true),
                    api_username = table.Column<string>(type: "character varying(1024)", maxLength: 1024, nullable: false),
                    api_password = table.Column<string>(type: "character varying(1024)", maxLength: 1024, nullable: false),
                    established_connection = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    aam_site_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_aam_settings", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "audio_session",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    custom_action_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_audio_session", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "dismissed_messages",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    message_id = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: false),
                    user_id = table.Column<Guid>(type: "uuid", nullable: false),
                    dismissed = table.Column<bool>(type: "boolean", nullable: false),
                    dismissed_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_dismissed_messages", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "user_permission",
                columns: table => new
                {
                    permission_id = table.Column<string>(type: "text", nullable: false),
                    nice_name = table.Column<string>(type: "text", nullable: false),
                    linked_web_page_key = table.Column<string>(type: "text", nullable: true),
                    default_operator_permission = table.Column<bool>(type: "boolean", nullable: true),
                    default_viewer_permission = table.Column<bool>(type: "boolean", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_user_permission", x => x.permission_id);
                });

            migrationBuilder.CreateTable(
                name: "web_page",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: false),
                    key = table.Column<string>(type: "text", nullable: false),
                    aam_key = table.Column<string>(type: "text", nullable: false),
                    uri = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_web_page", x => x.id);
                });

            migrationBuilder.CreateIndex(
                name: "IX_user_permission_nice_name",
                table: "user_permission",
                column: "nice_name",
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "aam_settings");

            migrationBuilder.DropTable(
                name: "audio_session");

            migrationBuilder.DropTable(
                name: "dismissed_messages");

            migrationBuilder.DropTable(
                name: "user_permission");

            migrationBuilder.DropTable(
                name: "web_page");
        }
    }
}
