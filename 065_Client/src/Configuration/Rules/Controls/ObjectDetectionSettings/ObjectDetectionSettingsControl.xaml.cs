/*
 * Code-behind that only loads the object detection settings control's XAML.
 */
namespace Client.Configuration.Rules.Controls.ObjectDetectionSettings
{
    public partial class ObjectDetectionSettingsControl
    {
        public ObjectDetectionSettingsControl()
        {
            InitializeComponent();
        }
    }
}
