namespace DatabaseManagement.Connection.Models;

/// <summary>
///     Represents metadata for a PostgreSQL user.
/// </summary>
public class User
{
    /// <summary>
    ///     Gets or sets the name of the user.
    /// </summary>
    public string Username { get; set; } = null!;

    /// <summary>
    ///     Gets or sets the password of the user.
    /// </summary>
    public string Password { get; set; } = null!;

    /// <summary>
    ///     Creates a deep copy of the current <see cref="User" />.
    /// </summary>
    /// <typeparam name="T">The type of user that should be created as the copy.</typeparam>
    /// <returns>A copy of the current user.</returns>
    public T Copy<T>() where T : User, new() => new()
    {
        // new() builds the requested subtype, so Copy<Superuser> keeps the Superuser type. Only
        // the fields declared on User are copied, so any fields a subtype adds are lost.
        Username = Username,
        Password = Password
    };
}

/// <summary>
///     Represents TELVONEX's highly privileged database user.
/// </summary>
public class Superuser : User
{
}

/// <summary>
///     Represents the PostgreSQL cluster users.
/// </summary>
public class PostgreSqlUserInfo
{
    /// <summary>
    ///     Gets or sets the TELVONEX superuser.
    /// </summary>
    public Superuser? Superuser { get; set; }

    /// <summary>
    ///     Gets or sets the non-superuser PostgreSQL users managed by TELVONEX.
    /// </summary>
    /// <value>The non-superuser database users, or <see langword="null" /> when no users are managed.</value>
    public IList<User>? Users { get; set; }

    /// <summary>
    ///     Creates a deep copy of the current <see cref="PostgreSqlUserInfo" />.
    /// </summary>
    /// <returns>A copy of the current metadata.</returns>
    public PostgreSqlUserInfo Copy() => new()
    {
        Superuser = Superuser?.Copy<Superuser>(),
        Users = Users?.Select(x => x.Copy<User>()).ToList()
    };
}
