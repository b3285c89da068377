/*
 * Stores the user permission rows, matched for changes and removal by NiceName. Each method holds
 * a static semaphore shared by all instances of this class while it uses the context; a
 * DbUpdateException is sent to telemetry, logged and reported as false, while any other exception
 * is rethrown after the semaphore is released.
 */
using System.Diagnostics.CodeAnalysis;
using Lannetor.Component.Core.Data.UserPermissions.Entities;
using Lannetor.Component.Telemetry;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Data.UserPermissions.Repository;

[ExcludeFromCodeCoverage]
public class UserPermissionRepository(
    ComponentDatabaseContext context,
    ILogger<UserPermissionRepository> logger,
    ITelemetryService telemetryService
) : IUserPermissionRepository
{
    private readonly ComponentDatabaseContext _dbContext = context;
    private readonly ILogger<UserPermissionRepository> _logger = logger;
    private readonly ITelemetryService _telemetryService = telemetryService;
    /// <summary>
    /// Static, so it serializes permission operations across all instances, but not against the
    /// other repositories' semaphores.
    /// </summary>
    private static readonly SemaphoreSlim DbAccessSemaphore = new(1, 1);

    public List<UserPermission> GetAllUserPermissions()
    {
        DbAccessSemaphore.Wait();
        List<UserPermission> userPermissions;
        try
        {
            // The collection expression materializes the query into a new list of untracked
            // entities; an empty table gives an empty list.
            userPermissions = [.. _dbContext.UserPermission.AsNoTracking()];
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
        return userPermissions;
    }

    public async Task<bool> AddUserPermissionsAsync(List<UserPermission> userPermissions)
    {
        await DbAccessSemaphore.WaitAsync();

        try
        {
            // All given rows are added and saved in one SaveChanges call.
            _dbContext.UserPermission.AddRange(userPermissions);
            await _dbContext.SaveChangesAsync();
        }
        catch (DbUpdateException exception)
        {
            _telemetryService.SendException(TelemetryCategory.Hosting, exception);
            _logger.LogError(exception, exception.Message);
            DbAccessSemaphore.Release();
            return false;
        }
        catch
        {
            DbAccessSemaphore.Release();
            throw;
        }

        DbAccessSemaphore.Release();
        return true;
    }

    public async Task<bool> UpdateUserPermissionAsync(List<UserPermission> userPermissions)
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            foreach (var userPermission in userPermissions)
            {
                // Each item costs one query; items whose NiceName has no stored row are skipped
                // silently, so the method still returns true when none match. Matches are tracked,
                // so the single save below writes only the copied fields that changed.
                var dataBaseUserPermission = _dbContext.UserPermission.FirstOrDefault(up => up.NiceName == userPermission.NiceName);
                if (dataBaseUserPermission != null)
                {
                    dataBaseUserPermission.LinkedWebPageKey = userPermission.LinkedWebPageKey;
                    dataBaseUserPermission.DefaultOperatorPermission = userPermission.DefaultOperatorPermission;
                    dataBaseUserPermission.DefaultViewerPermission = userPermission.DefaultViewerPermission;
                }
            }

            await _dbContext.SaveChangesAsync();
        }
        catch (DbUpdateException exception)
        {
            _telemetryService.SendException(TelemetryCategory.Hosting, exception);
            _logger.LogError(exception, "Failed to update user permissions");
            DbAccessSemaphore.Release();
            return false;
        }
        catch
        {
            DbAccessSemaphore.Release();
            throw;
        }

        DbAccessSemaphore.Release();
        return true;
    }

    public async Task<bool> RemoveUserPermissionAsync(string niceName)
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            var userPermission = _dbContext.UserPermission.FirstOrDefault(userPermission => userPermission.NiceName.Equals(niceName));
            // An unknown name returns false after releasing here; the return passes through no
            // catch, so the semaphore is released only once.
            if (userPermission == null)
            {
                DbAccessSemaphore.Release();
                return false;
            }

            _dbContext.UserPermission.Remove(userPermission);
            // Saved synchronously inside the async method; a DbUpdateException becomes false
            // below.
            _dbContext.SaveChanges();
        }
        catch (DbUpdateException exception)
        {
            _telemetryService.SendException(TelemetryCategory.Hosting, exception);
            _logger.LogError(exception, "Failed to remove user permission");
            DbAccessSemaphore.Release();
            return false;
        }
        catch
        {
            DbAccessSemaphore.Release();
            throw;
        }

        DbAccessSemaphore.Release();
        return true;
    }
}
