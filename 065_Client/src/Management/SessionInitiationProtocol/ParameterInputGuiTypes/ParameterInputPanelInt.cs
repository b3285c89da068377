/*
 * Specializes the parameter panel for a ranged integer setting: the same-value editor is a
 * TextBoxIntMinMax with a range-and-unit label beside it. The limits are passed as delegates, so
 * they are read from whatever state is bound at that moment, falling back to 0 and int.MaxValue
 * while none is bound. A new state copies ValueForAll into the text box and refreshes the label. A
 * new UnitLabel refreshes only the label, and losing focus writes the box's IntegerValue back to
 * the state.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes
{
    public class ParameterInputPanelInt : ParameterInputPanel
    {
        public static readonly DependencyProperty InputStateProperty = DependencyProperty.Register(
            nameof(ParameterInputStateInt), typeof(ParameterInputStateInt), typeof(ParameterInputPanelInt), new FrameworkPropertyMetadata(null, OnInputStateIntChange));

        public static readonly DependencyProperty UnitLabelProperty = DependencyProperty.Register(
            nameof(UnitLabel), typeof(string), typeof(ParameterInputPanelInt), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnUnitLabelChange));

        public ParameterInputStateInt ParameterInputStateInt
        {
            get => (ParameterInputStateInt)GetValue(InputStateProperty);
            set => SetValue(InputStateProperty, value);
        }

        public string UnitLabel
        {
            get => (string)GetValue(UnitLabelProperty);
            set => SetValue(UnitLabelProperty, value);
        }

        protected override ParameterInputState ParameterInputState => ParameterInputStateInt;

        private TextBlock TextBlockLabel { get; set; }

        private TextBoxIntMinMax TextBoxInputSameValue { get; set; }

        /// <summary>
        /// Runs from the base constructor, so the text box and label both exist before any property
        /// callback uses them.
        /// </summary>
        protected sealed override UIElement GenerateInputSameValueUiElement()
        {
            TextBoxInputSameValue = new TextBoxIntMinMax(() => ParameterInputStateInt?.MinValue ?? 0, () => ParameterInputStateInt?.MaxValue ?? int.MaxValue)
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                TextWrapping = TextWrapping.NoWrap,
                Margin = new Thickness(3, 0, 0, 0),
            };
            TextBoxInputSameValue.LostFocus += OnTextBoxInputSameValueLostFocus;

            TextBlockLabel = new TextBlock
            {
                Text = "",
                Margin = new Thickness(0, 0, 0, 0),
            };

            // The star column gives the text box whatever width the 300-unit grid has left, and
            // the auto column sizes to the label.
            var grid = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Width = 300,
            };

            var column0 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
            var column1 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) };
            grid.ColumnDefinitions.Add(column0);
            grid.ColumnDefinitions.Add(column1);
            var row0 = new RowDefinition();
            grid.RowDefinitions.Add(row0);

            Grid.SetRow(TextBoxInputSameValue, 0);
            Grid.SetColumn(TextBoxInputSameValue, 0);
            grid.Children.Add(TextBoxInputSameValue);
            Grid.SetRow(TextBlockLabel, 0);
            Grid.SetColumn(TextBlockLabel, 1);
            grid.Children.Add(TextBlockLabel);

            return grid;
        }

        private static void OnInputStateIntChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ParameterInputPanelInt)?.OnInputStateIntChange();
        }

        private void OnInputStateIntChange()
        {
            OnInputStateChange();

            if (ParameterInputStateInt == null)
            {
                return;
            }

            // The invariant culture keeps the shown number independent of the user's locale.
            TextBoxInputSameValue.Text = ParameterInputStateInt.ValueForAll.ToString(CultureInfo.InvariantCulture);

            UpdateRangeUnitLabels();
        }

        private void OnTextBoxInputSameValueLostFocus(object sender, RoutedEventArgs args)
        {
            if (ParameterInputStateInt == null)
            {
                return;
            }

            // Each time focus leaves, the editor's current IntegerValue replaces ValueForAll.
            ParameterInputStateInt.ValueForAll = TextBoxInputSameValue.IntegerValue;
        }

        private static void OnUnitLabelChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ParameterInputPanelInt)?.UpdateRangeUnitLabels();
        }

        /// <summary>
        /// Example: min 0, max 300 and UnitLabel " s " give "0 - 300    s" with an 8-unit left gap;
        /// a null UnitLabel counts as empty.
        /// </summary>
        private void UpdateRangeUnitLabels()
        {
            if (ParameterInputStateInt == null)
            {
                return;
            }

            TextBlockLabel.Text = GetIntLabel(ParameterInputStateInt.MinValue, ParameterInputStateInt.MaxValue, UnitLabel?.Trim() ?? string.Empty);
            TextBlockLabel.Margin = TextBlockLabel.Text.Length > 0 ? new Thickness(8, 0, 0, 0) : new Thickness(0, 0, 0, 0);
        }
    }
}
