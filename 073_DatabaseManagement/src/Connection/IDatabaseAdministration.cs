/*
 * Declares entry points that run a caller-supplied async scope against an
 * IDatabaseAdministrationSession for a named database, which defaults to template1. Each shape
 * comes in a plain form and a result-returning form, and each form has a transactional twin with
 * the same parameters. A separate member takes a database name and acts on its connections.
 */
using System;
using Npgsql;
using System.Threading;
using System.Threading.Tasks;

using DatabaseManagement.Connection;

namespace DatabaseManagement.Administration;

public interface IDatabaseAdministration
{
    /// <summary>
    /// The token comes before the database name, so a caller passing the database positionally must
    /// also pass a token first.
    /// </summary>
    Task ConnectionAsync(Func<IDatabaseAdministrationSession, Task> scope, CancellationToken ct = default, string database = "template1");
    Task<T> ConnectionAsync<T>(Func<IDatabaseAdministrationSession, Task<T>> scope, CancellationToken ct = default, string database = "template1");
    Task TransactionalConnectionAsync(Func<IDatabaseAdministrationSession, Task> scope, CancellationToken ct = default, string database = "template1");
    Task<T> TransactionalConnectionAsync<T>(Func<IDatabaseAdministrationSession, Task<T>> scope, CancellationToken ct = default, string database = "template1");
    Task KillAllConnectionsAsync(string database, CancellationToken ct = default);
    /// <summary>
    /// Opens a session with connection information given by the user, on its database.
    /// </summary>
    Task<T> ConnectionAsync<T>(ICustomDatabaseConnectionInfo connectionInfo, Func<IDatabaseAdministrationSession, Task<T>> scope, CancellationToken ct = default);
}
