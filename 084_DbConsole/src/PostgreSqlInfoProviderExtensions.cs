/*
 * Turns any exception thrown by the provider's Get into null, so callers can treat unavailable
 * PostgreSQL info as simply absent.
 */
using Telvonex.Core.Contracts;

using DatabaseManagement;
using DatabaseManagement.Connection.Models;

namespace DbConsole;

internal static class PostgreSqlInfoProviderExtensions
{
    public static PostgreSqlInfo? GetOrDefault(this IPostgreSqlInfoProvider postgreSqlInfoProvider)
    {
        try
        {
            return postgreSqlInfoProvider.Get();
        }
        catch
        {
            return null;
        }
    }
}
