/*
 * Declares an editable set of Users: add or update by User or by name with permissions, remove by
 * name, then SaveChanges returning an int.
 */
using System.Collections.Generic;
using NatsAdmin.NatsConfiguration.Model;

namespace NatsAdmin.NatsConfiguration
{
    interface IUserConfiguration
    {
        IEnumerable<User> Users { get; }

        void AddOrUpdateUser(User user);
        void AddOrUpdateUser(
            string username,
            Permissions publishPermissions,
            Permissions subscribePermissions);

        void RemoveUser(string username);

        int SaveChanges();
    }
}
