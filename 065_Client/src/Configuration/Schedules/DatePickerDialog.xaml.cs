/*
 * Window code-behind, derived from ChromeWindow, that only builds its XAML-defined content when
 * constructed.
 */
using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Configuration.Schedules
{
    public partial class DatePickerDialog : ChromeWindow
    {
        public DatePickerDialog() : base()
        {
            this.InitializeComponent();
        }
    }
}
