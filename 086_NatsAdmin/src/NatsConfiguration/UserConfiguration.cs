/*
 * Keeps an in-memory user list loaded through a serializer, lets callers read, add, update and
 * remove users, and writes the list back only when something changed. The constructor deserializes
 * and validates the content, and falls back to an empty configuration on any load exception or
 * failed check. All reads and writes of the loaded root go through one lock. The mutating methods
 * set a dirty flag that SaveChanges checks before serializing and clears after a successful write.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Logging;
using NatsAdmin.Common.Serialization;
using NatsAdmin.NatsConfiguration.Model;
using NatsAdmin.NatsConfiguration.UserConfigurationFile.Model;
using User = NatsAdmin.NatsConfiguration.Model.User;
using Permissions = NatsAdmin.NatsConfiguration.Model.Permissions;

namespace NatsAdmin.NatsConfiguration;

internal class UserConfiguration : IUserConfiguration
{
    private readonly UserConfigurationRoot userConfigurationRoot;
    private readonly ILogger<UserConfiguration> logger;
    private readonly ISerializer<UserConfigurationRoot> serializer;

    /// <summary>
    /// Set by any add, update or remove that alters the list, and cleared only after the serializer
    /// succeeds. A failed save leaves it set, so a later SaveChanges tries again.
    /// </summary>
    internal bool IsChanged { get; private set; }

    public IEnumerable<User> Users
    {
        get
        {
            lock (rootAccessLock)
            {
                // ToList materializes the projection while the lock is held; a deferred Select
                // would be enumerated after the lock is released. Null allow or deny lists in the
                // file model become empty immutable arrays, so callers get copies rather than the
                // stored lists.
                return userConfigurationRoot.Accounts.AccountForComponents.Users.Select(user => new User(
                    user.Username,
                    new Permissions(
                        ImmutableArray.CreateRange(user.Permissions.Publish.Allow ?? Enumerable.Empty<string>()), 
                        ImmutableArray.CreateRange(user.Permissions.Publish.Deny ?? Enumerable.Empty<string>())),
                    new Permissions(
                        ImmutableArray.CreateRange(user.Permissions.Subscribe.Allow ?? Enumerable.Empty<string>()),
                        ImmutableArray.CreateRange(user.Permissions.Subscribe.Deny ?? Enumerable.Empty<string>())))).ToList();
            }
        }
    }

    /// <summary>
    /// Guards the loaded root and the dirty flag in every public member.
    /// </summary>
    private readonly object rootAccessLock = new();

    public UserConfiguration(ILogger<UserConfiguration> logger, ISerializer<UserConfigurationRoot> serializer)
    {
        this.logger = logger;
        this.serializer = serializer;

        // A throwing deserializer and content that fails validation both end in the same empty
        // configuration. IsChanged stays false, so the fallback is written only after a later
        // change is saved.
        try
        {
            userConfigurationRoot = serializer.Deserialize();
            if (!ValidateUserConfigurationFileContent(userConfigurationRoot))
            {
                logger.LogWarning("User configuration file content validation failed. Using an empty user configuration instead.");
                userConfigurationRoot = GenerateEmptyUserConfiguration();
            }
        }
        catch (Exception exc)
        {
            logger.LogWarning(exc, "Could not load a user configuration file. Using an empty user configuration instead.");
            userConfigurationRoot = GenerateEmptyUserConfiguration();
        }
    }

    public void AddOrUpdateUser(User user)
    {
        AddOrUpdateUser(user.Username, user.PublishPermissions, user.SubscribePermissions);
    }

    public void AddOrUpdateUser(string username, Permissions publishPermissions, Permissions subscribePermissions)
    {
        lock (rootAccessLock)
        {
            var users = userConfigurationRoot.Accounts.AccountForComponents.Users;
            // Usernames match with ordinal, case-sensitive string equality, and only the first
            // match is updated; for example "Alice" and "alice" are treated as two users.
            var existingUser = users.FirstOrDefault(user => user.Username == username);
            if (existingUser is not null)
            {
                var existingPermissions = existingUser.Permissions;
                var permissionsChanged = UpdatePermissions(existingPermissions, publishPermissions, subscribePermissions);

                // Resubmitting identical permissions leaves IsChanged as it was, so a later save
                // can still be skipped.
                if (permissionsChanged) 
                {
                    IsChanged = true;
                    logger.LogInformation("Updated permissions for existing user {Username}.", username);
                }
                else
                {
                    logger.LogDebug("User {Username} with same permissions already exists in user configuration.", username);
                }
            }
            else
            {
                // The spreads copy the caller's allow and deny entries into new lists, so the
                // stored user does not share storage with the passed Permissions.
                users.Add(new UserConfigurationFile.Model.User(username, new UserConfigurationFile.Model.Permissions(
                    new Publish() { Allow = [.. publishPermissions.Allow], Deny = [.. publishPermissions.Deny] },
                    new Subscribe() { Allow = [.. subscribePermissions.Allow], Deny = [.. subscribePermissions.Deny] })));

                logger.LogInformation("Added user {Username} to user configuration.", username);

                IsChanged = true;
            }
        }        
    }

    public void RemoveUser(string username)
    {
        lock (rootAccessLock)
        {
            var users = userConfigurationRoot.Accounts.AccountForComponents.Users;
            // Only the first user with the name is removed before returning; an unknown name
            // changes nothing and logs nothing.
            for (var i = 0; i < users.Count; ++i)
            {
                if (users[i].Username == username)
                {
                    users.RemoveAt(i);

                    logger.LogInformation("Removed user {Username} from user configuration.", username);

                    IsChanged = true;

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Returns the number of users held in memory, whether or not a write happened. A serializer
    /// exception is wrapped in UserConfigurationException, and IsChanged is left set.
    /// </summary>
    public int SaveChanges()
    {
        lock (rootAccessLock)
        {
            if (!IsChanged)
            {
                logger.LogDebug("Skipped saving user configuration as it has no changes.");
                return userConfigurationRoot.Accounts.AccountForComponents.Users.Count;
            }

            logger.LogDebug("Saving user configuration ...");

            try
            {
                serializer.Serialize(userConfigurationRoot);
            }
            catch (Exception ex)
            {
                throw new UserConfigurationException("Failed to save the user configuration.", ex);
            }

            IsChanged = false;

            logger.LogInformation("Finished saving user configuration.");

            return userConfigurationRoot.Accounts.AccountForComponents.Users.Count;
        }
    }

    private static bool UpdatePermissions(UserConfigurationFile.Model.Permissions existingPermissions, Permissions newPublishPermissions, Permissions newSubscribePermissions)
    {
        // Null lists from the file are compared as empty ones.
        var existingPublishPermissions = new Permissions(
            [.. existingPermissions.Publish.Allow ?? Enumerable.Empty<string>()],
            [.. existingPermissions.Publish.Deny ?? Enumerable.Empty<string>()]);

        var existingSubscribePermissions = new Permissions(
            [.. existingPermissions.Subscribe.Allow ?? Enumerable.Empty<string>()],
            [.. existingPermissions.Subscribe.Deny ?? Enumerable.Empty<string>()]);

        if (existingPublishPermissions.Equals(newPublishPermissions) && existingSubscribePermissions.Equals(newSubscribePermissions))
        {
            return false;
        }

        // All four lists are replaced with fresh copies, even when only one of the two directions
        // differs.
        existingPermissions.Publish.Allow = newPublishPermissions.Allow.ToList();
        existingPermissions.Publish.Deny = newPublishPermissions.Deny.ToList();
        existingPermissions.Subscribe.Allow = newSubscribePermissions.Allow.ToList();
        existingPermissions.Subscribe.Deny = newSubscribePermissions.Deny.ToList();

        return true;
    }

    private static bool ValidateUserConfigurationFileContent(UserConfigurationRoot userConfigurationRoot)
    {
        // Null-conditional access makes a null root, missing accounts or a missing components
        // account fail the check, as does a null or empty system account name.
        return userConfigurationRoot?.Accounts?.AccountForComponents != null && !string.IsNullOrEmpty(userConfigurationRoot.SystemAccount);
    }

    private static UserConfigurationRoot GenerateEmptyUserConfiguration()
    {
        // The empty fallback names the components account as system account (the root's default).
        return new UserConfigurationRoot(new Accounts(new Account([])));
    }
}
