/*
 * Code-behind for the message text control; the constructor only loads the control's XAML.
 */
namespace Client.Configuration.Cameras.MotionDetection.Vmd2
{
    using global::Client.Common.UI.Controls;

    public partial class MessageTextControl
    {
        public MessageTextControl()
        {
            InitializeComponent();
        }
    }
}
