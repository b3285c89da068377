namespace Client.Common.UI.Controls.RevealablePasswordBoxControl
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A password box whose password can be shown as plain text while its check box is ticked.
    /// </summary>
    public class RevealablePasswordBox : UserControl
    {
        private readonly PasswordBox passwordBox = new PasswordBox();
        private readonly TextBox textBox = new TextBox { Visibility = Visibility.Collapsed };
        private readonly CheckBox revealCheckBox = new CheckBox { Margin = new Thickness(4, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };

        public RevealablePasswordBox()
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Children.Add(passwordBox);
            grid.Children.Add(textBox);
            Grid.SetColumn(revealCheckBox, 1);
            grid.Children.Add(revealCheckBox);
            Content = grid;

            revealCheckBox.Checked += (s, e) =>
            {
                textBox.Text = passwordBox.Password;
                textBox.Visibility = Visibility.Visible;
                passwordBox.Visibility = Visibility.Collapsed;
            };
            revealCheckBox.Unchecked += (s, e) =>
            {
                passwordBox.Password = textBox.Text;
                passwordBox.Visibility = Visibility.Visible;
                textBox.Visibility = Visibility.Collapsed;
            };
        }
    }
}
