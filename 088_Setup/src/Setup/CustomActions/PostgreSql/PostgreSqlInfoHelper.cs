/*
 * Stores PostgreSqlInfo as indented JSON text and reads it back with Newtonsoft.Json; Write
 * replaces any existing file content, and both methods let file and JSON errors propagate.
 */
using System.IO;
using DatabaseManagement.Connection.Models;
using Newtonsoft.Json;

namespace Setup.CustomActions.PostgreSql
{
    internal static class PostgreSqlInfoHelper
    { 
        public static void Write(PostgreSqlInfo postgreSqlInfo, string postgreSqlInfoFilePath)
        {
            File.WriteAllText(postgreSqlInfoFilePath, JsonConvert.SerializeObject(postgreSqlInfo, Formatting.Indented));
        } 

        public static PostgreSqlInfo Read(string postgreSqlInfoFilePath)
        {
            return JsonConvert.DeserializeObject<PostgreSqlInfo>(File.ReadAllText(postgreSqlInfoFilePath));
        }
    }
}
