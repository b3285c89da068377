using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using DatabaseManagement.Configuration;
using DatabaseManagement.Connection.Models;

namespace Setup.CustomActions.PostgreSql
{
    /// <summary>
    /// Writes a PostgreSqlConfiguration as postgresql.conf lines, one "name = value" per property marked with
    /// PostgreSqlConfigurationAttribute; null values are left out, numbers stand bare, other values quoted.
    /// </summary>
    internal static class PostgreSqlConfigurationSerializer
    {
        public static string Serialize(PostgreSqlConfiguration configuration)
        {
            var text = new StringBuilder();
            foreach (var property in configuration.GetType().GetProperties())
            {
                var attribute = property.GetCustomAttribute<PostgreSqlConfigurationAttribute>();
                var value = attribute == null ? null : property.GetValue(configuration);
                if (value == null)
                    continue;

                var formatted = value is int || value is long
                    ? Convert.ToString(value, CultureInfo.InvariantCulture)
                    : "'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
                text.Append(attribute.FieldName).Append(" = ").Append(formatted).Append('\n');
            }

            return text.ToString();
        }
    }
}
