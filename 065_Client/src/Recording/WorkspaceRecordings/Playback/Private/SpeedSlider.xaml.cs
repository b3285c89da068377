/*
 * Code-behind for the speed slider. It adds a SetValueCommand that parses the command parameter's
 * text as an integer and assigns it to Value.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Recording.WorkspaceRecordings.Playback.Private
{
    public partial class SpeedSlider
    {
        public static readonly DependencyProperty SetValueCommandProperty =
            DependencyProperty.Register(nameof(SetValueCommand), typeof(ICommand), typeof(SpeedSlider));

        public SpeedSlider()
        {
            // The command is created before InitializeComponent, so XAML bindings to it already
            // see a value.
            SetValueCommand = new RelayCommand(SetValue);
            InitializeComponent();
        }

        public ICommand SetValueCommand
        {
            get => (ICommand)GetValue(SetValueCommandProperty);
            set => SetValue(SetValueCommandProperty, value);
        }

        private void SetValue(object parameter)
        {
            // Parameters whose text is not an integer leave Value unchanged.
            if (int.TryParse(parameter.ToString(), out int val))
            {
                Value = val;
            }
        }
    }
}
