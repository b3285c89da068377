using Telvonex.UI.Mvvm;

namespace Client.Configuration.Rules.Controls;

public class RuleStateViewModel : Notifier
{
    /// <summary>
    /// Is the configuration valid for the rule.
    /// </summary>
    public bool? IsConfigurable {
        get => Get<bool?>();
        set => Set(value);
    }

    /// <summary>
    /// Is the configuration finished.
    /// </summary>
    public bool? IsConfigured {
        get => Get<bool?>();
        set => Set(value);
    }

    /// <summary>
    /// Is the rule enable
    /// </summary>
    public bool? IsRuleEnabled {
        get => Get<bool?>();
        set => Set(value);
    }

    /// <summary>
    /// Starts as configurable. IsRuleEnabled is set to null explicitly, and IsConfigured is not set
    /// here.
    /// </summary>
    public RuleStateViewModel()
    {
        IsConfigurable = true;
        IsRuleEnabled = null;
    }
}
