using System.Windows.Controls;
using Client.Common.RenderWindow;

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
