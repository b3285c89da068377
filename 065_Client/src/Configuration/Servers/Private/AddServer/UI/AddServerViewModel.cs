/*
 * Backs a dialog that collects one server address in ServerAddressText and attaches a host-name
 * validation rule to that property as soon as the view model is built.
 */
namespace Client.Configuration.Servers.Private.AddServer.UI
{
    using System.Linq.Expressions;

    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.Validation;

    using Client.Common.UI.ValidationRules;
    using Client.Properties;

    internal class AddServerViewModel : DialogViewModelBase, IAddServerViewModel
    {
        public AddServerViewModel()
        {
            // The rule is built with the port option switched on, and its error text comes from
            // the resource table.
            var serverAddressValidator = new HostNameValidation(Resources.ValidationRuleMessage_EnterIPAddressOrHostName, isAllowingPort: true);

            RegisterValidators(() => ServerAddressText, serverAddressValidator);
        }

        public string ServerAddressText
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }
    }
}
