/*
 * A StackPanel whose children are declared in its XAML; the constructor only loads that markup.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls
{
    /// <summary>
    ///     Interaction logic for RecordingMethodTitleEnableControl.xaml
    /// </summary>
    public partial class RecordingMethodTitleEnableControl : StackPanel
    {
        public RecordingMethodTitleEnableControl()
        {
            InitializeComponent();
        }
    }
}
