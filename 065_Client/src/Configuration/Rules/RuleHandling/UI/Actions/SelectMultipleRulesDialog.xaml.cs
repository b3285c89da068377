/*
 * Window for picking several rules at once. Its static Settings are acquired once for the type
 * through DialogSettingsFactory. CreateColumnSettings supplies them and registers the rule Name
 * column with the action-rule default width.
 */
using System.Windows.Controls;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Common.RenderWindow;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions;

public partial class SelectMultipleRulesDialog : ChromeWindow
{
    public static IDialogSettings Settings { get; } =
        DialogSettingsFactory.Acquire<SelectMultipleRulesDialog>(CreateColumnSettings);

    public SelectMultipleRulesDialog()
    {
        InitializeComponent();
    }

    private static DialogSettings CreateColumnSettings()
    {
        var columnSettings = new DialogSettings();

        columnSettings.Register(nameof(SelectableRuleViewModel.Name), DefaultColumnWidths.ActionRule, true);
        return columnSettings;
    }
}
