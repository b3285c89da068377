/*
 * Pairs an access-control action type with its localized display name so the type can be shown in
 * lists and bound with change notification; the name is chosen once, in the constructor.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using System;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.AccessControl
{
    /// <summary>
    /// Enum extended with a value for string representation
    /// </summary>
    public class AccessControlActionTypeModel : Notifier
    {
        public AccessControlActionTypeModel(AccessControlActionType actionType)
        {
            AccessControlActionType = actionType;

            // Each supported type maps to one resource string, and any other enum value throws, so
            // every type offered in the UI needs a case here.
            switch (actionType)
            {
                case AccessControlActionType.GrantAccess:
                    Name = Resources.AccessControlActionDialog_GrantAccess;
                    break;
                case AccessControlActionType.LockDoor:
                    Name = Resources.AccessControlActionDialog_LockDoor;
                    break;
                case AccessControlActionType.UnlockDoor:
                    Name = Resources.AccessControlActionDialog_UnlockDoor;
                    break;
                default:
                    throw new InvalidOperationException("The string representation of this action type has not been specified");
            }
        }

        public AccessControlActionType AccessControlActionType
        {
            get => Get<AccessControlActionType>();
            private set => Set(value);
        }

        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Returns the localized name, so controls that show the object as text display that name
        /// rather than the type name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
