/*
 * Code-behind for the object detection trigger view, which only builds the XAML-defined content of
 * this user control.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.ObjectDetection
{
    /// <summary>
    /// Interaction logic for ObjectDetectionTriggerView.xaml
    /// </summary>
    public partial class ObjectDetectionTriggerView : UserControl
    {
        public ObjectDetectionTriggerView()
        {
            InitializeComponent();
        }
    }
}
