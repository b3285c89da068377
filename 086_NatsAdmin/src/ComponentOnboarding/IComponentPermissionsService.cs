/*
 * Declares lookups that return separate publish and subscribe Permissions for a given ComponentId.
 */
using NatsAdmin.Common;
using NatsAdmin.NatsConfiguration.Model;

namespace NatsAdmin.ComponentOnboarding;

interface IComponentPermissionsService
{
    Permissions GetPublishPermissions(ComponentId componentId);
    Permissions GetSubscribePermissions(ComponentId componentId);
}
