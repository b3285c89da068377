/*
 * Code-behind for a list row whose name can be edited in place. When IsEditing becomes true, the
 * edit box's text is selected and focused. A left press on the text starts editing, but only while
 * IsActive is true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Configuration.Application.ServerLists.UI
{
    public partial class ServerListItem : UserControl
    {
        /// <summary>
        /// Registered with a change callback so that turning editing on also moves focus to the
        /// edit box.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register("IsEditing", typeof(bool), typeof(ServerListItem), new PropertyMetadata(IsEditingPropertyChanged));
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(ServerListItem));

        public ServerListItem()
        {
            InitializeComponent();
        }

        public bool IsEditing
        {
            get => (bool)GetValue(IsEditingProperty);
            set => SetValue(IsEditingProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        private static void IsEditingPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the switch to true acts; turning editing off needs no focus work.
            if ((bool)e.NewValue)
                ((ServerListItem)sender).SelectEditBox();
        }

        private void SelectEditBox()
        {
            // Queued on the dispatcher rather than run at once, so select and focus happen after
            // the current property change has been handled.
            Dispatcher.BeginInvoke(() =>
            {
                EditTextBox.SelectAll();
                EditTextBox.Focus();
            });
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsActive)
                return;

            IsEditing = true;
            // Marking the press handled keeps later mouse handlers, such as the list's own
            // selection, from receiving it.
            e.Handled = true;
        }

        /// <summary>
        /// Losing focus ends editing. Enter takes the typed name over first (EditFinishedCommand).
        /// </summary>
        private void EditTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IsEditing = false;
        }
    }
}
