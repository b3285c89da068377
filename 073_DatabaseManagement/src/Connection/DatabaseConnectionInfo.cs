using DatabaseManagement.Connection.Models;

namespace DatabaseManagement.Connection;

/// <summary>
/// Connection information for one database of the local cluster, as the superuser recorded in
/// PostgreSqlInfo.json; made per database name through Func&lt;string, IDatabaseConnectionInfo&gt;.
/// </summary>
internal class DatabaseConnectionInfo : DatabaseConnectionInfoBase
{
    private readonly PostgreSqlInfo postgreSqlInfo;

    public DatabaseConnectionInfo(string database, IPostgreSqlInfoProvider postgreSqlInfoProvider)
        : this(database, postgreSqlInfoProvider.Get())
    {
    }

    private DatabaseConnectionInfo(string database, PostgreSqlInfo postgreSqlInfo)
    {
        Database = database;
        this.postgreSqlInfo = postgreSqlInfo;
    }

    public override string Database { get; set; }

    private Superuser Superuser => postgreSqlInfo.UserInfo.Superuser;

    public override string GetConnectionString() =>
        GetConnectionString(postgreSqlInfo.Configuration.Host, postgreSqlInfo.Configuration.Port, Superuser.Username, Superuser.Password, Database);

    public override string GetConnectionUri(string passwordFileName) =>
        GetConnectionUri(postgreSqlInfo.Configuration.Host, postgreSqlInfo.Configuration.Port, Superuser.Username, passwordFileName, Database);

    public override string GetPostgreSqlPasswordFileContent() => GetPostgreSqlPasswordFileContent(Superuser.Password);

    public override IDatabaseConnectionInfo CopyForDatabase(string database) => new DatabaseConnectionInfo(database, postgreSqlInfo);
}
