using Telvonex.UI.Mvvm;

namespace Client.Configuration.Rules.Controls;

/// <summary>
/// View model of the trigger period (hold time) up-down control: the period in seconds, -1 when the selected
/// cameras' periods differ.
/// </summary>
public class TriggerPeriodUpDownControlViewModel : ViewModelBase
{
    public int TriggerPeriod
    {
        get => Get<int>();
        set => Set(value);
    }
}
