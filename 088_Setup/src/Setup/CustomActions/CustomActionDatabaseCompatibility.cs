/*
 * Decides whether the installed server database stays usable after the upgrade by comparing
 * migration lists. It writes "valid", "incompatible" or "downgrade" to DATABASECOMPATIBILITY. The
 * installed list comes from Server.DatabaseMigrations.json in INSTALLFOLDER\Core\Server
 * <PREVIOUSINSTALLEDVERSION>, and the new list from the same file embedded in this assembly. Both
 * map a database context name to its ordered migration names. Only contexts present in both are
 * compared, and the first non-valid result decides. A missing installed file counts as valid,
 * while a missing embedded resource or a non-fatal exception fails the action.
 */
namespace Setup.CustomActions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Newtonsoft.Json;
    using WixToolset.Dtf.WindowsInstaller;

    public static class CustomActionDatabaseCompatibility
    {
        private const string DatabaseMigrationsJsonFileName = "Server.DatabaseMigrations.json";

        [CustomAction]
        public static ActionResult CheckDatabaseCompatibleUpgrade(Session session)
        {
            try
            {
                var previousProductVersion = session["PREVIOUSINSTALLEDVERSION"];
                var previousMigrationLocations = Path.Combine(session["INSTALLFOLDER"], "Core", $"Server {previousProductVersion}", DatabaseMigrationsJsonFileName);

                session.Log("Trying to read currently installed version's migrations from " + previousMigrationLocations);

                // Without the installed file there is nothing to compare, so the upgrade is
                // allowed.
                if (!File.Exists(previousMigrationLocations))
                {
                    session.Log("File does not exist ->> Cannot perform validation, assuming old installed version");
                    session["DATABASECOMPATIBILITY"] = Result.Valid.ToString().ToLowerInvariant();
                    return ActionResult.Success;
                }

                var sourceMigrations = File.ReadAllText(previousMigrationLocations).DeserializeMigrations();

                session.Log("Loaded file, found the following migrations:");
                // Logs each context as its name, its migration count and its comma-separated
                // migrations.
                session.Log(string.Join(Environment.NewLine, sourceMigrations.Select(
                    x => $"{x.Key} ({x.Value.Length}):{Environment.NewLine}{string.Join(", ", x.Value)}")));

                if (!TryLoadEmbeddedDatabaseMigrations(out var targetMigrations))
                {
                    session.Log("ERROR: Failed to load embedded database migrations");
                    return ActionResult.Failure;
                }

                // Contexts found on only one side are skipped. ToArray runs ValidateMigrations for
                // every shared context, so each one is logged before FirstOrDefault picks the
                // first non-valid result. When all are valid, or none are shared, FirstOrDefault
                // gives null and the ?? yields Valid.
                var result = targetMigrations.Keys
                    .Where(databaseContext => sourceMigrations.ContainsKey(databaseContext))
                    .Select(databaseContext => ValidateMigrations(
                        session,
                        databaseContext,
                        sourceMigrations[databaseContext],
                        targetMigrations[databaseContext]))
                    .Cast<Result?>()
                    .ToArray()
                    .FirstOrDefault(result => result != Result.Valid) ?? Result.Valid;

                session["DATABASECOMPATIBILITY"] = result.ToString().ToLowerInvariant();

                return ActionResult.Success;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log($"ERROR: {ex}");
                return ActionResult.Failure;
            }
        }

        private static bool TryLoadEmbeddedDatabaseMigrations(out Dictionary<string, string[]> migrations)
        {
            // The manifest resource name is the assembly name followed by
            // ".Server.DatabaseMigrations.json".
            if (!TryReadEmbeddedResource(Assembly.GetExecutingAssembly(), DatabaseMigrationsJsonFileName, out var embeddedMigrationJson))
            {
                migrations = null;
                return false;
            }

            migrations = embeddedMigrationJson.DeserializeMigrations();
            return true;
        }

        private static bool TryReadEmbeddedResource(this Assembly assembly, string resourceName, out string resourceContent)
        {
            // GetManifestResourceStream returns null when no resource has that name; this is
            // reported as false rather than thrown.
            using (var resourceStream = assembly.GetManifestResourceStream($"{assembly.GetName().Name}.{resourceName}"))
            {
                if (resourceStream == null)
                {
                    resourceContent = null;
                    return false;
                }

                using (var resourceReader = new StreamReader(resourceStream))
                {
                    resourceContent = resourceReader.ReadToEnd();
                    return true;
                }
            }
        }

        private static Dictionary<string, string[]> DeserializeMigrations(this string migrationsJson)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, string[]>>(migrationsJson);
        }

        /// <summary>
        /// sourceMigrations is the installed list and targetMigrations the embedded one. The
        /// sequence checks compare names case-insensitively, and the rules are tried in order.
        /// Identical lists are valid. Installed [A, B] with embedded [A, B, C] is a valid upgrade
        /// because the installed list is a prefix. Installed [A, B, C] with embedded [A, B] is a
        /// Downgrade.
        /// </summary>
        private static Result ValidateMigrations(
            Session session,
            string databaseContext,
            ICollection<string> sourceMigrations,
            ICollection<string> targetMigrations)
        {
            if (sourceMigrations.SequenceEqual(targetMigrations, StringComparer.InvariantCultureIgnoreCase))
            {
                session.Log($"[{databaseContext}] Database migration validation succeeded (up-to-date) ->> Database is compatible".Escape());
                return Result.Valid;
            }

            if (targetMigrations.Count > sourceMigrations.Count &&
                sourceMigrations.SequenceEqual(targetMigrations.Take(sourceMigrations.Count), StringComparer.InvariantCultureIgnoreCase))
            {
                session.Log($"[{databaseContext}] Database migration validation succeeded (need upgrade) ->> Database is compatible".Escape());
                return Result.Valid;
            }

            if (sourceMigrations.Count > targetMigrations.Count &&
                targetMigrations.SequenceEqual(sourceMigrations.Take(targetMigrations.Count), StringComparer.InvariantCultureIgnoreCase))
            {
                session.Log($"FAILURE: [{databaseContext}] Database migration validation failed (would require downgrade) ->> Database is incompatible".Escape());
                return Result.Downgrade;
            }

            // Valid when the embedded list holds every installed migration in the same relative
            // order, with extra ones in between. For installed [A, B, D] and embedded [A, B, C,
            // D], both intersections give [A, B, D]. Installed [A, C] against embedded [A, B]
            // intersects to [A] and falls through to Incompatible.
            if (sourceMigrations.Intersect(targetMigrations).SequenceEqual(sourceMigrations, StringComparer.InvariantCultureIgnoreCase) &&
                targetMigrations.Intersect(sourceMigrations).SequenceEqual(sourceMigrations, StringComparer.InvariantCultureIgnoreCase))
            {
                session.Log($"[{databaseContext}] Database migration validation succeeded (major version track upgrade) ->> Database is compatible".Escape());
                return Result.Valid;
            }

            session.Log($"FAILURE: [{databaseContext}] Database migration validation failed (different set of migrations) ->> Database is incompatible".Escape());
            return Result.Incompatible;
        }

        /// <summary>
        /// Rewrites [ and ] as [\[] and [\]], the Windows Installer formatted-text escapes, so
        /// brackets in the log text are kept literally and not read as references. For example,
        /// "[Main]" becomes "[\[]Main[\]]".
        /// </summary>
        private static string Escape(this string message)
        {
            return string.Join(
                string.Empty,
                message
                    .Select(
                        ch =>
                        {
                            switch (ch)
                            {
                                case '[': return "[\\[]";
                                case ']': return "[\\]]";
                                default: return ch.ToString(CultureInfo.InvariantCulture);
                            }
                        })
                    .ToArray());
        }

        /// <summary>
        /// The names are lower-cased when written to DATABASECOMPATIBILITY.
        /// </summary>
        private enum Result
        {
            Valid,
            Incompatible,
            Downgrade,
        }
    }
}
