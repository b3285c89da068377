/*
 * Specializes the parameter panel for a plain string: the same-value editor is a single-line
 * TextBox. The box is filled from a ParameterInputStateString, together with its length limit, and
 * is written back to that state when focus leaves.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes
{
    public class ParameterInputPanelString : ParameterInputPanel
    {
        public static readonly DependencyProperty ParameterInputStateStringProperty = DependencyProperty.Register(nameof(ParameterInputStateString), typeof(ParameterInputStateString), typeof(ParameterInputPanelString), new FrameworkPropertyMetadata(null, OnInputStateChange));

        public ParameterInputStateString ParameterInputStateString
        {
            get => (ParameterInputStateString)GetValue(ParameterInputStateStringProperty);
            set => SetValue(ParameterInputStateStringProperty, value);
        }

        protected override ParameterInputState ParameterInputState => ParameterInputStateString;

        private TextBox TextBoxInputSameValue { get; set; }

        protected sealed override UIElement GenerateInputSameValueUiElement()
        {
            TextBoxInputSameValue = new TextBox
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                TextWrapping = TextWrapping.NoWrap,
            };
            TextBoxInputSameValue.LostFocus += OnTextBoxInputSameValueLostFocus;

            return TextBoxInputSameValue;
        }

        /// <summary>
        /// Shares its name with the instance method below; the two differ only by parameter list.
        /// </summary>
        private static void OnInputStateChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ParameterInputPanelString)?.OnInputStateChange();
        }

        /// <summary>
        /// Hides the base method by name. The base call refreshes the method list first, and then
        /// the box gets the stored text and its maximum length.
        /// </summary>
        private new void OnInputStateChange()
        {
            base.OnInputStateChange();

            if (ParameterInputStateString == null)
            {
                return;
            }

            TextBoxInputSameValue.Text = ParameterInputStateString.ValueForAll;
            TextBoxInputSameValue.MaxLength = ParameterInputStateString.MaxLength;
        }

        private void OnTextBoxInputSameValueLostFocus(object sender, RoutedEventArgs args)
        {
            // Nothing is stored while no state is set.
            if (ParameterInputStateString == null)
            {
                return;
            }

            // The whole current text replaces ValueForAll each time focus leaves.
            ParameterInputStateString.ValueForAll = TextBoxInputSameValue.Text;
        }
    }
}
