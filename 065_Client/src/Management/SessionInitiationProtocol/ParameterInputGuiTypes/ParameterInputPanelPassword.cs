/*
 * Specializes the parameter panel for a secret string: the same-value editor is a PasswordBox. The
 * box is filled from a ParameterInputStateString, together with its length limit, and is written
 * back to that state when focus leaves.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes
{
    public class ParameterInputPanelPassword : ParameterInputPanel
    {
        public static readonly DependencyProperty InputStateProperty = DependencyProperty.Register(
            nameof(ParameterInputStateString), typeof(ParameterInputStateString), typeof(ParameterInputPanelPassword), new FrameworkPropertyMetadata(null, OnInputStateChange));

        public ParameterInputStateString ParameterInputStateString
        {
            get => (ParameterInputStateString)GetValue(InputStateProperty);
            set => SetValue(InputStateProperty, value);
        }

        protected override ParameterInputState ParameterInputState => ParameterInputStateString;

        private PasswordBox PasswordBoxInputSameValue { get; set; }

        protected sealed override UIElement GenerateInputSameValueUiElement()
        {
            PasswordBoxInputSameValue = new PasswordBox
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };
            PasswordBoxInputSameValue.LostFocus += OnTextBoxInputSameValueLostFocus;

            return PasswordBoxInputSameValue;
        }

        /// <summary>
        /// Shares its name with the instance method below; the two differ only by parameter list.
        /// </summary>
        private static void OnInputStateChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ParameterInputPanelPassword)?.OnInputStateChange();
        }

        /// <summary>
        /// Hides the base method by name. The base call refreshes the method list first, and then
        /// the box gets the stored password and its maximum length.
        /// </summary>
        private new void OnInputStateChange()
        {
            base.OnInputStateChange();

            if (ParameterInputStateString == null)
            {
                return;
            }

            PasswordBoxInputSameValue.Password = ParameterInputStateString.ValueForAll;
            PasswordBoxInputSameValue.MaxLength = ParameterInputStateString.MaxLength;
        }

        private void OnTextBoxInputSameValueLostFocus(object sender, RoutedEventArgs args)
        {
            // Focus leaving before a state is set is ignored.
            if (ParameterInputStateString == null)
            {
                return;
            }

            // The whole current password replaces ValueForAll each time focus leaves.
            ParameterInputStateString.ValueForAll = PasswordBoxInputSameValue.Password;
        }
    }
}
