using System.Windows.Controls;
using Client.Common.RenderWindow;
using Client.Common.UI.Calendar.Private;
using Client.Common.UI.DateTimePicker;

namespace Client.Recordings.ExternalData.Private
{
    public partial class DateTimeRangePickerDialog : ChromeWindow
    {
        /// <summary>
        /// Dialog view for choosing a start and end date and time.
        /// </summary>
        public DateTimeRangePickerDialog()
        {
            InitializeComponent();
        }
    }
}
