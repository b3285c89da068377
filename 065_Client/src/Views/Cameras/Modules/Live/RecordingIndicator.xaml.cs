/*
 * User control that displays a recording indicator. Its icon template and indicator brush are
 * exposed as dependency properties, so XAML can bind or style them. The property wrappers below
 * read and write those dependency properties through GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Client.Views.Cameras.Modules.Live
{
    public partial class RecordingIndicator : UserControl
    {
        private static readonly DependencyProperty IconTemplateProperty = DependencyProperty.Register(
            "IconTemplate",
            typeof(ControlTemplate),
            typeof(RecordingIndicator));

        private static readonly DependencyProperty IndicatorColorProperty = DependencyProperty.Register(
            nameof(IndicatorColor),
            typeof(Brush),
            typeof(RecordingIndicator));

        public RecordingIndicator()
        {
            InitializeComponent();
        }

        public ControlTemplate IconTemplate
        {
            get => (ControlTemplate)GetValue(IconTemplateProperty);
            set => SetValue(IconTemplateProperty, value);
        }

        public Brush IndicatorColor
        {
            get => (Brush)GetValue(IndicatorColorProperty);
            set => SetValue(IndicatorColorProperty, value);
        }
    }
}
