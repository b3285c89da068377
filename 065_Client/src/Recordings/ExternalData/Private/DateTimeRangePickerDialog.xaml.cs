using System.Windows;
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
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// The times handed in are valid; the view model leaves its valid flags (which enable OK) to the view.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is DateTimeRangePickerDialogViewModel viewModel)
            {
                viewModel.IsStartTimeLocalValid = true;
                viewModel.IsEndTimeLocalValid = true;
            }
        }

        /// <summary>
        /// A time text that does not convert to a time of day clears that end's valid flag until it does.
        /// </summary>
        private void OnTimeValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (DataContext is not DateTimeRangePickerDialogViewModel viewModel)
            {
                return;
            }

            bool isValid = !Validation.GetHasError((DependencyObject)sender);
            if (ReferenceEquals(sender, StartTimeTextBox))
            {
                viewModel.IsStartTimeLocalValid = isValid;
            }
            else
            {
                viewModel.IsEndTimeLocalValid = isValid;
            }
        }
    }
}
