/*
 * Code-behind for the event categories view. It builds the view's components and exposes dialog
 * settings whose defaults register four columns (name, in-use, retention time and color) with
 * their default widths.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows.Controls;

namespace Client.Configuration.EventCategories;

/// <summary>
/// Interaction logic for EventCategoriesView.xaml
/// </summary>
public partial class EventCategoriesView
{
    public EventCategoriesView()
    {
        InitializeComponent();
    }

    public static IDialogSettings Settings
    {
        get
        {
            // Passes GetColumnSettings as a delegate rather than its result, with this view type
            // as the generic key, so the factory decides when defaults are built.
            return DialogSettingsFactory.Acquire<EventCategoriesView>(GetColumnSettings);
        }
    }

    private static DialogSettings GetColumnSettings()
    {
        var settings = new DialogSettings();
        settings.Register("Name", DefaultColumnWidths.EventCategoryName, true);
        settings.Register("InUse", DefaultColumnWidths.EventCategoryInUse, true);
        settings.Register("RetentionTime", DefaultColumnWidths.EventCategoryRetentionTime, true);
        settings.Register("Color", DefaultColumnWidths.EventCategoryColor, true);
        return settings;
    }
}
