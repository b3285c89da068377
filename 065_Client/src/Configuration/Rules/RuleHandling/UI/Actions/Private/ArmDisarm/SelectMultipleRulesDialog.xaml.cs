using Client.Common.RenderWindow;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.ArmDisarm
{
    /// <summary>
    /// Interaction logic for <see cref="SelectMultipleRulesDialog"/>.
    /// </summary>
    public partial class SelectMultipleRulesDialog : ChromeWindow
    {
        /// <summary>
        /// Gets the global settings for the dialog.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<SelectMultipleRulesDialog>(CreateColumnSettings);

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectMultipleRulesDialog"/> class.
        /// </summary>
        public SelectMultipleRulesDialog()
        {
            // Loads the XAML content of the window.
            InitializeComponent();
        }

        /// <summary>
        /// Registers the Name column with its default width, so the column's width setting can be
        /// kept in the shared dialog settings.
        /// </summary>
        private static DialogSettings CreateColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register(
                nameof(SelectableRuleViewModel.Name),
                DefaultColumnWidths.ActionRule,
                true);
            return settings;
        }
    }
}
