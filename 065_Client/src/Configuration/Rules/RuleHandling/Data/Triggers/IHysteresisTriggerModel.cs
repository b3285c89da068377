/*
 * Trigger model that exposes a settable hysteresis duration as a TimeSpan.
 */
using System;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    public interface IHysteresisTriggerModel
    {
        TimeSpan Hysteresis { get; set; }
    }
}
