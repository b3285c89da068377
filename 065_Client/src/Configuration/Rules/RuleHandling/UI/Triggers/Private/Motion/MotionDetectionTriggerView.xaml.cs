/*
 * Code-behind for a WPF user control; its constructor only loads the markup's components through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Motion;

/// <summary>
/// Interaction logic for MotionDetectionTriggerView.xaml
/// </summary>
public partial class MotionDetectionTriggerView : UserControl
{
    public MotionDetectionTriggerView()
    {
        InitializeComponent();
    }
}
