namespace Client.Management.DeviceConfiguration.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using Client.Management.DeviceConfiguration.Private.UI.ActionRulesList;
    using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;

    internal static class ActionRuleConverter
    {
        public static IEnumerable<ActionRuleViewModel> ToViewModels(IEnumerable<ActionRuleDto> actionRules)
        {
            return actionRules.Select(actionRule => new ActionRuleViewModel(actionRule)).ToList();
        }
    }
}
