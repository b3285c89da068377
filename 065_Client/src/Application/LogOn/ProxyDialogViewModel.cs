/*
 * Holds and validates the proxy settings edited in the logon proxy dialog. The three radio-button
 * properties are views over the single ProxyType value. The address and port validators run only
 * for manual proxies, and only after those fields have been assigned. The bypass list is always
 * validated.
 */
using Telvonex.Net;
using Telvonex.UI.Mvvm;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Devices.AddEditDevices.Validators;
using Client.Properties;
using System.Linq.Expressions;

namespace Client.Application.LogOn
{
    public class ProxyDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Set by any assignment to Address and never reset. Together with portChanged, it keeps
        /// the manual-proxy validators from running before a value has been entered.
        /// </summary>
        private bool addressChanged;

        private bool portChanged;

        public ProxyDialogViewModel()
        {
            RegisterValidators();
        }

        public ProxyType ProxyType { get => Get<ProxyType>(); set => Set(value); }

        public string Address
        {
            get => Get<string>();
            set { addressChanged = true; Set(value); }
        }

        public string Port
        {
            get => Get<string>();
            set { portChanged = true; Set(value); }
        }

        public string Username { get => Get<string>(); set => Set(value); }

        public string Password { get => Get<string>(); set => Set(value); }

        public bool RadioButtonDirectConnection
        {
            get => ProxyType == ProxyType.None;
            set
            {
                // Setting the button to false leaves ProxyType unchanged, because the newly
                // checked button's own setter changes the value.
                if (value)
                {
                    ProxyType = ProxyType.None;
                }
                // Every property is announced as changed, so the other two radio getters, which
                // derive from ProxyType, are read again and update their buttons.
                NotifyAllPropertiesChanged();
            }
        }

        public bool RadioButtonIEProxy
        {
            get => ProxyType == ProxyType.IE;
            set
            {
                if (value)
                {
                    ProxyType = ProxyType.IE;
                }
                NotifyAllPropertiesChanged();
            }
        }

        public bool RadioButtonManualProxy
        {
            get => ProxyType == ProxyType.Manual;
            set
            {
                if (value)
                {
                    ProxyType = ProxyType.Manual;
                }
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsBypassingLocal { get => Get<bool>(); set => Set(value); }

        public string BypassLocalList { get => Get<string>(); set => Set(value); }

        private void RegisterValidators()
        {
            // The second argument is the condition for running each validator. For example, with
            // ProxyType set to None, an invalid Address produces no validation error.
            RegisterValidators(
                () => Address,
                () => ProxyType == ProxyType.Manual && addressChanged,
                new HostNameValidation(Resources.ValidationRuleMessage_EnterIPAddressOrHostName, false));

            RegisterValidators(
                () => Port,
                () => ProxyType == ProxyType.Manual && portChanged,
                new PortValidator());

            // The bypass list is checked whatever the proxy type, so an invalid list is reported
            // even for a direct connection.
            RegisterValidators(
                () => BypassLocalList,
                () => true,
                new UrlsValidationRule());
        }
    }
}
