/*
 * Builds a database backup file name from the given name, a millisecond-resolution local
 * timestamp, and the .dbbackup extension.
 */
using System;
using Telvonex.Core.Text;

namespace DatabaseManagement.Backup
{
    public static class BackupFileNameGenerator
    {
        public static string Generate(string databaseName)
        {
            // Invariant culture keeps the digits independent of locale, but two calls in the same
            // millisecond return the same name.
            return Txt.I($"{databaseName}_{DateTime.Now.ToString("yyyyMMddHHmmssfff", System.Globalization.CultureInfo.InvariantCulture)}.dbbackup");
        }
    }
}
