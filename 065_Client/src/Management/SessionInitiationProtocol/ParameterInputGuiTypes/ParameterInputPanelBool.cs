/*
 * Specializes the parameter panel for a true/false setting, whose same-value editor is a two-item
 * combo box where index 0 means true and index 1 means false. When the bound
 * ParameterInputStateBool changes, the base method list is refreshed and the combo box is set from
 * ValueForAll. When the combo box loses focus, its selection is written back to the state.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Logging;

namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes
{
    public class ParameterInputPanelBool : ParameterInputPanel
    {
        public static readonly DependencyProperty InputStateProperty = DependencyProperty.Register(
            nameof(ParameterInputStateBool), typeof(ParameterInputStateBool), typeof(ParameterInputPanelBool), new FrameworkPropertyMetadata(null, OnInputStateBoolChange));

        private ComboBox comboBoxInputSameValue;

        public ParameterInputStateBool ParameterInputStateBool
        {
            get => (ParameterInputStateBool)GetValue(InputStateProperty);
            set => SetValue(InputStateProperty, value);
        }

        protected override ParameterInputState ParameterInputState => ParameterInputStateBool;

        /// <summary>
        /// Called from the base constructor, so the field exists before any state callback uses it;
        /// index 0 shows true until a state arrives.
        /// </summary>
        protected sealed override UIElement GenerateInputSameValueUiElement()
        {
            comboBoxInputSameValue = new ComboBox
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Width = 300,
                ItemsSource = new List<ComboBoxItem>
                {
                    new ComboBoxItem { Content = new TextBlock { FontWeight = FontWeights.Bold, Text = Properties.Resources.Sip_ComboBoxItem_True + " " } },
                    new ComboBoxItem { Content = new TextBlock { FontWeight = FontWeights.Bold, Text = Properties.Resources.Sip_ComboBoxItem_False + " " } },
                },
                SelectedIndex = 0,
            };

            comboBoxInputSameValue.LostFocus += OnComboBoxInputSameValueLostFocus;

            return comboBoxInputSameValue;
        }

        private static void OnInputStateBoolChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ParameterInputPanelBool)?.OnInputStateBoolChange();
        }

        private void OnInputStateBoolChange()
        {
            OnInputStateChange();

            if (ParameterInputStateBool == null)
            {
                return;
            }

            // Example: a ValueForAll of false maps to index 1.
            var selected = ToComboBoxIndex(ParameterInputStateBool.ValueForAll);

            // If the editor is not built with both items, the error is logged and the selection is
            // left unchanged.
            if (comboBoxInputSameValue == null || comboBoxInputSameValue.Items.Count < 2)
            {
                Log.Error("Input GUI failure");
                return;
            }

            comboBoxInputSameValue.SelectedIndex = selected;
        }

        private void OnComboBoxInputSameValueLostFocus(object sender, RoutedEventArgs args)
        {
            // An empty selection (-1) leaves ValueForAll unchanged.
            if (ParameterInputStateBool != null && comboBoxInputSameValue.SelectedIndex >= 0)
            {
                ParameterInputStateBool.ValueForAll = ToBool(comboBoxInputSameValue.SelectedIndex);
            }
        }

        private static int ToComboBoxIndex(bool value)
        {
            return value ? 0 : 1;
        }

        /// <summary>
        /// Inverse of ToComboBoxIndex; any other index is logged and read as false.
        /// </summary>
        private static bool ToBool(int comboBoxIndex)
        {
            switch (comboBoxIndex)
            {
                case 0:
                    return true;

                case 1:
                    return false;

                default:
                    Log.Error("Input GUI failure");
                    return false;
            }
        }
    }
}
