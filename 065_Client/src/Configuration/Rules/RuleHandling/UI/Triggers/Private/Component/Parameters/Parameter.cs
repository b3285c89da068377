/*
 * Shared data for an editable trigger parameter: its id, display name, optional default text, and
 * range or enumeration kind.
 */
using System;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Component.Parameters
{
    public enum ParameterType
    {
        Range,
        Enumeration
    }

    public abstract class ParameterBase
    {
        public string ParameterId { get; set; }

        public string DisplayName { get; set; }
        public string? DefaultValue { get; set; }
        public ParameterType ParameterType { get; set; }
    }
}
