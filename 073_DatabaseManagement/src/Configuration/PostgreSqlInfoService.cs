using DatabaseManagement.Connection.Models;
using DatabaseManagement.Wrappers;
using Newtonsoft.Json;
using Telvonex.Core.DependencyInjection;

namespace DatabaseManagement.Configuration;

/// <summary>
/// Keeps PostgreSqlInfo.json in the PostgreSQL data folder; single instance so one lock guards the
/// file in the process.
/// </summary>
[SingleInstance]
public class PostgreSqlInfoService : IPostgreSqlInfoService
{
    public const string FileName = "PostgreSqlInfo.json";

    private readonly IPostgreSqlDataLocationProvider postgreSqlDataLocationProvider;
    private readonly IFileWrapper fileWrapper;
    private readonly IPostgreSqlInfoCache postgreSqlInfoCache;
    private readonly object fileLock = new object();

    public PostgreSqlInfoService(IPostgreSqlDataLocationProvider postgreSqlDataLocationProvider, IFileWrapper fileWrapper, IPostgreSqlInfoCache postgreSqlInfoCache)
    {
        this.postgreSqlDataLocationProvider = postgreSqlDataLocationProvider;
        this.fileWrapper = fileWrapper;
        this.postgreSqlInfoCache = postgreSqlInfoCache;
    }

    private string FilePath => Path.Combine(postgreSqlDataLocationProvider.PostgreSqlDataPath, FileName);

    public PostgreSqlInfo Get()
    {
        lock (fileLock)
        {
            return (postgreSqlInfoCache.CachedPostgreSqlInfo ??= Read()).Copy();
        }
    }

    public void AddUser(User user)
    {
        Change(info =>
        {
            info.UserInfo.Users ??= new List<User>();
            if (info.UserInfo.Users.Any(x => x.Username.Equals(user.Username, StringComparison.Ordinal)))
                return false;
            info.UserInfo.Users.Add(user);
            return true;
        });
    }

    public void RemoveUser(User user)
    {
        Change(info => info.UserInfo.Users?.FirstOrDefault(x => x.Username.Equals(user.Username, StringComparison.Ordinal)) is { } toRemove
                        && info.UserInfo.Users.Remove(toRemove));
    }

    public void UpdatePort(int newPort)
    {
        Change(info =>
        {
            info.Configuration.Port = newPort;
            return true;
        });
    }

    private void Change(Func<PostgreSqlInfo, bool> change)
    {
        lock (fileLock)
        {
            var info = Read();
            if (!change(info))
                return;
            fileWrapper.WriteAllText(FilePath, JsonConvert.SerializeObject(info, Formatting.Indented));
            postgreSqlInfoCache.CachedPostgreSqlInfo = info;
        }
    }

    private PostgreSqlInfo Read()
    {
        return JsonConvert.DeserializeObject<PostgreSqlInfo>(fileWrapper.ReadAllText(FilePath))
               ?? throw new InvalidDataException($"{FilePath} holds no PostgreSQL information");
    }
}
