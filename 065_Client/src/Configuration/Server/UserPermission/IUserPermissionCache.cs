namespace Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common.UserHandling;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Client.Configuration.Server.UserPermission.Data;
using System;
using System.Collections.ObjectModel;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission.EventArgsTypes;

/// <summary>
/// Caches the permissions and identity of the signed-in user.
/// </summary>
public interface IUserPermissionCache : IBaseCache
{
    /// <summary>
    /// An event indicating that the Cache was flushed
    /// </summary>
    public event EventHandler<EventArgs> FlushPerformed;

    /// <summary>
    /// Raised when permissions change, apart from a flush.
    /// </summary>
    public event EventHandler<PermissionsChangedEventArgs> PermissionsChanged;

    /// <summary>
    /// Null until permissions are loaded.
    /// </summary>
    TotalUserPermissionsDto? Permissions { get; }

    /// <summary>
    /// These stay null while no user has been resolved.
    /// </summary>
    string? UserSid { get; }
    string? UserName { get; }
    string? Domain { get; }
    string? LongName { get; }

    /// <summary>
    /// Gets or sets the curreneltly viewed TrustedIdentity.
    ///
    /// Call ResetState before setting this, and SaveState after getting this, to
    /// ensure that individual roles in the composite state of this Identity will be set.
    /// </summary>
    TrustedIdentity? TrustedUserIdentity { get; set; }

    /// <summary>
    /// Gets or sets the collection of trusted group identities. Call ResetState before setting this, and SaveState after getting this, to
    /// ensure that individual roles in the composite state of the Identity.CompositeState property will be set.
    /// </summary>
    ObservableCollection<TrustedIdentity> TrustedGroupIdentities { get; }

    /// <summary>
    /// Checks whether the client user is an TelvonexAdmin.
    /// </summary>
    bool IsAdminBasedOn(int authorizationRuleId);

    /// <summary>
    /// Flushes the cache now and completes when the permissions are read again.
    /// </summary>
    System.Threading.Tasks.Task FlushNowAsync(System.Threading.CancellationToken ct);
}
