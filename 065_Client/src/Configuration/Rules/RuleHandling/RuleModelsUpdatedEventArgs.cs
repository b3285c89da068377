/*
 * Carries the rule models produced from a pushed rule update to RulesUpdated subscribers.
 */
using System;
using System.Collections.Generic;
using Client.Configuration.Rules.RuleHandling.Data;

namespace Client.Configuration.Rules.RuleHandling;

public class RuleModelsUpdatedEventArgs : EventArgs
{
    public RuleModelsUpdatedEventArgs(IReadOnlyList<RuleModel> rules)
    {
        this.Rules = rules;
    }

    public IReadOnlyList<RuleModel> Rules { get; }
}
