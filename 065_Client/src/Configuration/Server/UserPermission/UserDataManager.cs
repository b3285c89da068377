/*
 * Holds, in one lazily created shared instance, the trusted identities (authorization rules) for
 * the currently selected server. Switching to a different server discards the list by swapping in
 * a new empty collection. UpdateTrustedUserDBInfo then refills the current collection in place and
 * raises TrustedIdentitiesChanged.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.UserHandling;
using System;
using System.Collections.ObjectModel;

namespace Client.Configuration.Server.UserPermission
{
    public class UserDataManager : Notifier
    {
        private static UserDataManager instance;
        private ServerId serverId;
        public event EventHandler TrustedIdentitiesChanged;

        private UserDataManager()
        {
            TrustedIdentities = new ObservableCollection<AuthorizationRuleDto>();

            // The empty handler keeps the event non-null, so the direct invocation in
            // UpdateTrustedUserDBInfo needs no null check.
            TrustedIdentitiesChanged += (s, e) => { };
        }

        public ObservableCollection<AuthorizationRuleDto> TrustedIdentities
        {
            get
            {
                return Get<ObservableCollection<AuthorizationRuleDto>>();
            }
            private set
            {
                Set(value);
            }
        }

        public static UserDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UserDataManager();
                }

                return instance;
            }
        }

        public void SetServerId(ServerId serverId)
        {
            Log.Info("Changing server on the UserDataManager.");

            // A repeated call with the same server keeps the list. A new server replaces the
            // collection object, so code holding the old reference keeps the old items, and no
            // change event is raised here.
            if (this.serverId != serverId)
            {
                this.serverId = serverId;
                TrustedIdentities = new ObservableCollection<AuthorizationRuleDto>();
            }
        }

        public void UpdateTrustedUserDBInfo(AuthorizationRulesDto updatedInfo)
        {
            Log.Debug("UpdateTrustedUserDBInfo");
            // Clears and refills the same collection instance, and updatedInfo and its
            // TrustedIdentities must not be null.
            TrustedIdentities.Clear();

            foreach (AuthorizationRuleDto userDto in updatedInfo.TrustedIdentities)
            {
                TrustedIdentities.Add(userDto);
            }

            TrustedIdentitiesChanged(null, null);
        }
    }
}
