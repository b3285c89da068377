/*
 * Code-behind whose constructor only loads the control's XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Configuration.Scheduling
{
    public partial class EditScheduleView : UserControl
    {
        public EditScheduleView()
        {
            InitializeComponent();
        }
    }
}
