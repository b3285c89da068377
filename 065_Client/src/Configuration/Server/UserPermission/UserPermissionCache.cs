/*
 * Holds one server's view of the current user: name, domain, SID, total permissions, and the
 * trusted user and group rules that grant access. As a BaseCache, once started it subscribes to
 * flush-request messages for its own server and forwards them to RequestFlush. Each flush fetches
 * the principal identity through IUserFacade and applies it on the UI thread. Permissions start as
 * NoPermissions and are replaced under a lock, raising PermissionsChanged only when the new value
 * differs. Property setters raise PropertyChanged for bindings, and FlushPerformed is raised from
 * the post-flush hook.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission.Data;
using Client.Configuration.Server.UserPermission.EventArgsTypes;
using WindowsClientApi.Common.UserHandling;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Configuration.Server.UserPermission
{
	public class UserPermissionCache : BaseCache, IUserPermissionCache
	{
		protected override ILog Logger { get; } = Log.Create();
		private readonly IEventMessenger eventMessenger;
		private readonly IUserFacade userFacade;
		private readonly ServerId serverId;

		public event EventHandler<EventArgs> FlushPerformed;
		public event PropertyChangedEventHandler PropertyChanged;
		public event EventHandler<PermissionsChangedEventArgs> PermissionsChanged;

		private string userSid;
		private string userName;
		private string domain;
		private string longName;
		private TrustedIdentity trustedUserIdentity;
		private ObservableCollection<TrustedIdentity> trustedGroupIdentities;
		/// <summary>
		/// Guards the compare-and-replace of Permissions in UpdatePermissions, so two updates
		/// cannot interleave between the comparison and the event.
		/// </summary>
		private readonly object permissionsLock = new object();
		/// <summary>
		/// Replaced only through UpdatePermissions, so every change raises PermissionsChanged.
		/// </summary>
		public TotalUserPermissionsDto Permissions { get; private set; }

		public string UserSid
		{
			get { return userSid; }
			private set
			{
				userSid = value;
				OnPropertyChanged(nameof(UserSid));
			}
		}

		public string UserName
		{
			get { return userName; }
			private set
			{
				userName = value;
				OnPropertyChanged(nameof(UserName));
			}
		}

		public string Domain
		{
			get { return domain; }
			private set
			{
				domain = value;
				OnPropertyChanged(nameof(Domain));
			}
		}

		public string LongName
		{
			get { return longName; }
			private set
			{
				longName = value;
				OnPropertyChanged(nameof(LongName));
			}
		}

		public TrustedIdentity TrustedUserIdentity
		{
			get { return trustedUserIdentity; }
			set
			{
				trustedUserIdentity = value;
				OnPropertyChanged(nameof(TrustedUserIdentity));
			}
		}

		public ObservableCollection<TrustedIdentity> TrustedGroupIdentities
		{
			get { return trustedGroupIdentities; }
			set
			{
				trustedGroupIdentities = value;
				OnPropertyChanged(nameof(TrustedGroupIdentities));
			}
		}

		public UserPermissionCache(
			IEventMessenger eventMessenger,
			IUserFacade userFacade,
			ServerId serverId)
		{
			this.eventMessenger = eventMessenger;
			this.userFacade = userFacade;
			this.serverId = serverId;

			Permissions = TotalUserPermissionsDto.NoPermissions;
			UpdateOnStart = true;

			// Should also be initialized in FlushTask.
			TrustedUserIdentity = null;
			TrustedGroupIdentities = new ObservableCollection<TrustedIdentity>();
			// An empty handler is attached so that UpdatePermissions can invoke PermissionsChanged
			// without a null check.
			PermissionsChanged += (a, b) => { };
		}

		/// <summary>
		/// Resets only the permissions, and raises PermissionsChanged if they were not already
		/// NoPermissions; names, SID and trusted identities keep their last values.
		/// </summary>
		public override void Clear()
		{
			Logger.Debug(nameof(Clear));
			UpdatePermissions(TotalUserPermissionsDto.NoPermissions);
		}

		/// <summary>
		/// Checks the user's own rule first and then the group rules in collection order; returns
		/// null when no rule has that id.
		/// </summary>
		public TrustedIdentity GetTrustedIdentityFor(int authorizationRuleId)
		{
			if (TrustedUserIdentity != null
				&& TrustedUserIdentity.AuthorizationRuleId == authorizationRuleId)
			{
				return TrustedUserIdentity;
			}

			return TrustedGroupIdentities.FirstOrDefault(groupIdentity => groupIdentity.AuthorizationRuleId == authorizationRuleId);
		}

		/// <summary>
		/// Returns false both when no rule has this id and when the matching rule is not an admin
		/// rule.
		/// </summary>
		public bool IsAdminBasedOn(int authorizationRuleId)
		{
			var trustedIdentity = GetTrustedIdentityFor(authorizationRuleId);
			return trustedIdentity != null && trustedIdentity.IsAdmin;
		}

		protected override void InternalStartUpdating()
		{
			Logger.Debug(nameof(StartUpdating));
			// The filter makes sure only flush requests for this cache's own server reach
			// HandleFlushRequired.
			eventMessenger.Subscribe<UserPermissionsFlushRequiredEventArgs>(HandleFlushRequired, e => e.ServerId == serverId);
		}

		protected override void InternalStopUpdating()
		{
			Logger.Debug(nameof(StopUpdating));
			// Removes the handler using the same HandleFlushRequired method that
			// InternalStartUpdating subscribed.
			eventMessenger.Unsubscribe<UserPermissionsFlushRequiredEventArgs>(HandleFlushRequired);
		}

		public Task FlushNowAsync(CancellationToken ct)
		{
			return FlushAsync(ct);
		}

		protected override async Task ExecuteFlushTaskAsync(CancellationToken ct)
		{
			Logger.Debug(nameof(ExecuteFlushTaskAsync));

			var userPermission = await userFacade.GetPrincipalIdentityAsync(serverId, ct);

			// Checks that execution is on the UI thread before any bound property or the
			// ObservableCollection is changed.
			AssertUIThread();

			UpdatePrincipalIdentity(userPermission);
		}

		protected void UpdatePrincipalIdentity(PrincipalIdentityDto principalIdentity)
		{
			Logger.Debug(nameof(UpdatePrincipalIdentity));

			AssertUIThread();

			ArgumentNullException.ThrowIfNull(principalIdentity, nameof(principalIdentity));
			
			UserName = principalIdentity.UserName;
			Domain = principalIdentity.Domain;
			LongName = principalIdentity.LongName;
			UserSid = principalIdentity.UserSid;
			// Permissions are updated before the trusted identities, so a PermissionsChanged
			// handler that calls GetTrustedIdentityFor still sees the rules from the previous
			// flush.
			UpdatePermissions(principalIdentity.TotalPermissions);

			if (principalIdentity.TrustedUserIdentity != null)
			{
				TrustedUserIdentity = ConvertToTrustedIdentity(principalIdentity.TrustedUserIdentity);
				Logger.Debug("Access granted through user: {0} ({1})", TrustedUserIdentity.Name, TrustedUserIdentity.IsAdmin);
			}
			else
			{
				TrustedUserIdentity = null;
			}

			// The existing collection is cleared and refilled rather than replaced, so bindings
			// keep the same instance and receive Clear and Add notifications.
			TrustedGroupIdentities.Clear();
			foreach (TrustedIdentityDto trustedIdentityDto in principalIdentity.TrustedGroupIdentities)
			{
				var trustedIdentity = ConvertToTrustedIdentity(trustedIdentityDto);
				TrustedGroupIdentities.Add(trustedIdentity);
				Logger.Debug("Access granted through group: {0} ({1})", trustedIdentity.Name, trustedIdentity.IsAdmin);
			}
		}

		/// <summary>
		/// When propertyName is omitted it is filled by CallerMemberName; the setters in this class
		/// pass the name explicitly.
		/// </summary>
		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected override void PerformPostFlushOperations()
		{
			OnFlushPerformed(EventArgs.Empty);
		}

		protected virtual void OnFlushPerformed(EventArgs e)
		{
			RaiseEvent(FlushPerformed, e);
		}

		/// <summary>
		/// Intentionally empty: this cache keeps no version numbers to reset.
		/// </summary>
		protected override void ClearVersionNumbers()
		{
		}

		private void UpdatePermissions(TotalUserPermissionsDto newPermissions)
		{
			lock (permissionsLock)
			{
				Logger.Debug(nameof(UpdatePermissions));
				// The comparison uses TotalUserPermissionsDto's != operator; when that reports no
				// difference, nothing is logged or raised.
				if (Permissions != newPermissions)
				{
					Logger.Info("UpdatePermissions - Permissions were changed. ServerId={0}.", serverId);
					var oldPermissions = Permissions;
					Permissions = newPermissions;
					// The event is raised while the lock is held, so handlers run synchronously
					// inside it and block any other permission update until they return.
					PermissionsChanged(this, new PermissionsChangedEventArgs(serverId, oldPermissions, newPermissions));
				}
			}
		}

		private void HandleFlushRequired(UserPermissionsFlushRequiredEventArgs e)
		{
			// The message is used only as a trigger: the server filter has already been applied,
			// and the flush itself is left to BaseCache.RequestFlush.
			RequestFlush();
		}

		/// <summary>
		/// Skips invocation when no handler is attached.
		/// </summary>
		private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs)
			where T : EventArgs
		{
			if (eventHandler != null)
			{
				eventHandler(this, eventArgs);
			}
		}

		/// <summary>
		/// Copies the rule id, SID, name and admin flag into a new TrustedIdentity; a null dto is
		/// rejected by Parameter.RequiresNotNull.
		/// </summary>
		private static TrustedIdentity ConvertToTrustedIdentity(TrustedIdentityDto dto)
		{
			Parameter.RequiresNotNull(dto);
			return new TrustedIdentity
			{
				AuthorizationRuleId = dto.AuthorizationRuleId,
				Sid = dto.Sid,
				Name = dto.Name,
				IsAdmin = dto.IsAdmin
			};
		}
	}
}
