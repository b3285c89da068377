/*
 * Code-behind for the event category detail grid; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace Client.Configuration.EventCategories.EventCategoriesDetails;

public partial class EventCategoriesDetailView : Grid
{
    public EventCategoriesDetailView()
    {
        this.InitializeComponent();
    }
}
