using System.Windows.Controls;

namespace Client.Application.Alarms
{
    /// <summary>
    /// Interaction logic of the Alarm Notification Counter.
    /// </summary>
    public partial class NotificationCounterControl : Border
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationCounterControl"/> class.
        /// </summary>
        public NotificationCounterControl()
        {
            // Loads the XAML, and must run before any named element of the control is used.
            this.InitializeComponent();
        }
    }
}
