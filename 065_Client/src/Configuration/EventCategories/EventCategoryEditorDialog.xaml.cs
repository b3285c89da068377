namespace Client.Configuration.EventCategories;

/// <summary>
/// Interaction logic for EventCategoryEditorDialog.xaml
/// </summary>
public partial class EventCategoryEditorDialog
{
    /// <summary>
    /// Only loads the ChromeWindow defined in the XAML.
    /// </summary>
    public EventCategoryEditorDialog()
    {
        InitializeComponent();
    }
}
