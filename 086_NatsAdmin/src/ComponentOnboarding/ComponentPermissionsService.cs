/*
 * Computes the NATS publish and subscribe allow and deny subject lists for a component. By default
 * it allows the internal, legacy components and inbox subjects and denies the administration and
 * system subjects. The components in two lookup maps get custom sets instead. A component without
 * a custom subscribe entry also gets an "external.<id>.>" subject if its id passes the domain
 * check; otherwise it gets only the defaults and an info log. All custom sets are built once in
 * static initializers, so an invalid NatsAdmin id throws during type initialization.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Logging;
using NatsAdmin.Common;
using NatsAdmin.NatsConfiguration.Model;

namespace NatsAdmin.ComponentOnboarding;

internal class ComponentPermissionsService : IComponentPermissionsService
{
    private static readonly ImmutableArray<string> DefaultAllowList =
    [
        NatsSubjectPermission.BaseForAllComponents,
        NatsSubjectPermission.LegacyBaseForAllComponents,
        NatsSubjectPermission.BaseForInbox
    ];

    private static readonly ImmutableArray<string> DefaultDenyList =
    [
        NatsSubjectPermission.BaseForNatsAdmin,
        NatsSubjectPermission.BaseForSystem
    ];

    private static readonly Permissions DefaultPublishPermissions = new(DefaultAllowList, DefaultDenyList);

    private static Permissions AcsServerPublishPermissions
    {
        get
        {
            // Keeps the default allow list but denies only the system subjects, so AcsServer may
            // publish under the administration base. The value is rebuilt on each access, but only
            // the map initializer reads it.
            return DefaultPublishPermissions with
            {
                Deny = ImmutableList.Create(NatsSubjectPermission.BaseForSystem)
            };
        }
    }

    /// <summary>
    /// Default allow list plus "$SYS.&gt;", with nothing denied.
    /// </summary>
    private static Permissions NatsAdminPublishPermissions { get; } =
        new(
            DefaultAllowList.Add(NatsSubjectPermission.BaseForSystem),
            ImmutableArray<string>.Empty);

    /// <summary>
    /// Default allow list plus "$SYS.&gt;" and NatsAdmin's own external subscribe channel, with
    /// nothing denied.
    /// </summary>
    private static Permissions NatsAdminSubscribePermissions { get; } =
        new(
            DefaultAllowList.AddRange(NatsSubjectPermission.BaseForSystem,
                CreateExternalSubscribeChannelForCustomComponentPermissions(ComponentId.NatsAdmin)),
            ImmutableArray<string>.Empty);

    /// <summary>
    /// Same as the defaults; unlike the fallback path, no external channel is added.
    /// </summary>
    private static Permissions AcsServerSubscribePermissions { get; } = new(DefaultAllowList, DefaultDenyList);

    /// <summary>
    /// Default deny list, with the allow list widened to "external.&gt;" so every external subject
    /// can be published.
    /// </summary>
    private static Permissions VmsApiPublishPermissions { get; } =
            DefaultPublishPermissions with
            {
                Allow = DefaultAllowList.Add(NatsSubjectPermission.ExternalPublishChannel)
            };

    /// <summary>
    /// Static initializers run in declaration order, so both maps must stay below the properties
    /// they read; moved above them, they would capture uninitialized values.
    /// </summary>
    private static readonly ImmutableDictionary<ComponentId, Permissions> CustomComponentPublishPermissionsMap =
        ImmutableDictionary.Create<ComponentId, Permissions>()
            .Add(ComponentId.NatsAdmin, NatsAdminPublishPermissions)
            .Add(ComponentId.AcsServer, AcsServerPublishPermissions)
            .Add(ComponentId.VmsApi, VmsApiPublishPermissions);

    private static readonly ImmutableDictionary<ComponentId, Permissions> CustomComponentSubscribePermissionsMap =
        ImmutableDictionary.Create<ComponentId, Permissions>()
            .Add(ComponentId.NatsAdmin, NatsAdminSubscribePermissions)
            .Add(ComponentId.AcsServer, AcsServerSubscribePermissions);

    private ILogger<ComponentPermissionsService> logger;

    public ComponentPermissionsService(ILogger<ComponentPermissionsService> logger)
    {
        this.logger = logger;
    }

    public Permissions GetPublishPermissions(ComponentId componentId)
    {
        // Components with no entry, for example any id other than the three listed, get the
        // default publish permissions.
        return CustomComponentPublishPermissionsMap.GetValueOrDefault(componentId, DefaultPublishPermissions);
    }

    public Permissions GetSubscribePermissions(ComponentId componentId)
    {
        // VmsApi has a custom publish entry but no subscribe entry, so it takes the default path
        // with its external channel.
        return CustomComponentSubscribePermissionsMap.TryGetValue(componentId, out var permissions)
            ? permissions
            : GetDefaultSubscribePermissions(componentId);
    }

    private Permissions GetDefaultSubscribePermissions(ComponentId componentId)
    {
        var allowList = DefaultAllowList;

        if (TryCreateExternalComponentSubscribeChannel(componentId, out var externalSubscribeChannel))
        {
            // Add returns a new array, so the shared DefaultAllowList is not modified.
            allowList = allowList.Add(externalSubscribeChannel);
        }
        else
        {
            logger.LogInformation("Could not create external channel for component with invalid id '{Id}'",
                componentId.Id);
        }

        return new Permissions(allowList, DefaultDenyList);
    }

    private static string CreateExternalSubscribeChannelForCustomComponentPermissions(ComponentId componentId)
    {
        if (!TryCreateExternalComponentSubscribeChannel(componentId, out var externalSubscribeChannel))
            throw new ArgumentException($"Domain for component id '{componentId.Id}' is invalid for creating an external channel", nameof(componentId));

        return externalSubscribeChannel;
    }

    private static bool TryCreateExternalComponentSubscribeChannel(ComponentId componentId, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string? channel)
    {
        var domain = componentId.Id;

        // The domain must match ^[a-z0-9_-]+$. For example, "cam-01" yields "external.cam-01.>",
        // while "Cam.01" is rejected because of the capital letter and the dot.
        if (SubjectValidator.ValidateDomain(domain))
        {
            channel = NatsSubjectPermission.GetExternalSubscribeChannel(domain);
            return true;
        }

        channel = null;
        return false;
    }
}
