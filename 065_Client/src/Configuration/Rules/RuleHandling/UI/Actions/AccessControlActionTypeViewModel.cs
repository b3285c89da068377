/*
 * Pairs one AccessControlActionType with its localized display name. The name is looked up once in
 * the constructor and kept in a readonly field, and Name and ToString return it so lists can show
 * the type. Only GrantAccess, DoorLock and DoorUnlock are accepted; any other value, including
 * Unknown, throws.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using System;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    public class AccessControlActionTypeViewModel : ViewModelBase
    {
        #region Fields

        private readonly string actionTypeName;

        #endregion

        #region Constructor

        public AccessControlActionTypeViewModel(AccessControlActionType actionType)
        {
            AccessControlActionType = actionType;

            // The resource string is read once here, so the name stays fixed for the lifetime of
            // the instance.
            switch (actionType)
            {
                case AccessControlActionType.GrantAccess:
                    actionTypeName = Resources.AccessControlActionDialog_GrantAccess;
                    break;
                case AccessControlActionType.DoorLock:
                    actionTypeName = Resources.AccessControlActionDialog_LockDoor;
                    break;
                case AccessControlActionType.DoorUnlock:
                    actionTypeName = Resources.AccessControlActionDialog_UnlockDoor;
                    break;
                default:
                    // Unknown and any other unlisted value end up here, so callers must build
                    // entries only for the three handled types.
                    throw new InvalidOperationException("The string representation of this action type has not been specified");
            }
        }

        #endregion

        #region Properties

        public AccessControlActionType AccessControlActionType
        {
            get; 
            private set;
        }

        public string Name
        {
            get { return actionTypeName; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Controls that show an item without a template display it through ToString, so they show
        /// the localized name.
        /// </summary>
        public override string ToString()
        {
            return actionTypeName;
        }

        #endregion
    }
}
