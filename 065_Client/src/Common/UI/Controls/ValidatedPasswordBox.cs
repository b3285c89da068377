namespace Client.Common.UI.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// A password box that checks it holds a password: asking <see cref="IsValid"/> marks an empty box (red border)
    /// until a password is typed or <see cref="ClearInvalid"/> is called.
    /// </summary>
    public class ValidatedPasswordBox : UserControl
    {
        private readonly PasswordBox passwordBox = new PasswordBox();
        private readonly Border border = new Border { BorderThickness = new Thickness(1) };

        public ValidatedPasswordBox()
        {
            border.Child = passwordBox;
            Content = border;
            passwordBox.PasswordChanged += (s, e) => ClearInvalid();
        }

        public string Password
        {
            get => passwordBox.Password;
            set => passwordBox.Password = value ?? string.Empty;
        }

        public bool IsValid
        {
            get
            {
                var valid = !string.IsNullOrEmpty(passwordBox.Password);
                border.BorderBrush = valid ? null : Brushes.Red;
                return valid;
            }
        }

        public void ClearInvalid()
        {
            border.BorderBrush = null;
        }
    }
}
