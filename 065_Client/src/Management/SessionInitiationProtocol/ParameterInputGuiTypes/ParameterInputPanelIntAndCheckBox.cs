/*
 * Shows a panel for one integer setting paired with a checkbox: a range-checked number box with a
 * unit and range label beside it, and a checkbox below that greys both out when ticked. The bound
 * ParameterInputStateIntAndCheckBox is the shared state. A state change fills the controls from
 * it, while leaving the number box or toggling the checkbox writes back into it. The unit label
 * and checkbox caption come from their own dependency properties and are applied whenever they
 * change. GenerateInputSameValueUiElement builds the controls that every handler here reads and
 * writes.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Client.Common;

namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes
{
    public class ParameterInputPanelIntAndCheckBox : ParameterInputPanel
    {
        /// <summary>
        /// Registered under the CLR property's own name, so bindings and GetValue/SetValue meet on
        /// the same property. Every new value runs OnInputIntAndCheckBoxStateChange, which refills
        /// the controls.
        /// </summary>
        public static readonly DependencyProperty InputStateProperty = DependencyProperty.Register(
            nameof(ParameterInputStateIntAndCheckBox),
            typeof(ParameterInputStateIntAndCheckBox),
            typeof(ParameterInputPanelIntAndCheckBox),
            new FrameworkPropertyMetadata
            {
                PropertyChangedCallback = OnInputIntAndCheckBoxStateChange
            }
        );

        public ParameterInputStateIntAndCheckBox ParameterInputStateIntAndCheckBox
        {
            get => (ParameterInputStateIntAndCheckBox)GetValue(InputStateProperty);
            set => SetValue(InputStateProperty, value);
        }

        /// <summary>
        /// Changing the unit text only rebuilds the label beside the number box and does not touch
        /// the state.
        /// </summary>
        public static readonly DependencyProperty UnitLabelProperty =
            DependencyProperty.Register("UnitLabel", typeof(string),
                typeof(ParameterInputPanelIntAndCheckBox),
                new FrameworkPropertyMetadata
                {
                    PropertyChangedCallback = OnUnitLabelChange
                }
            );

        public string? UnitLabel
        {
            get => (string?)GetValue(UnitLabelProperty);
            set => SetValue(UnitLabelProperty, value);
        }

        /// <summary>
        /// A new caption reaches the checkbox only if it has visible characters; see
        /// OnCheckBoxLabelChange.
        /// </summary>
        public static readonly DependencyProperty CheckBoxLabelProperty = DependencyProperty.Register("CheckBoxLabel",
            typeof(string),
            typeof(ParameterInputPanelIntAndCheckBox),
            new FrameworkPropertyMetadata
            {
                PropertyChangedCallback = OnCheckBoxLabelChange
            });

        public string? CheckBoxLabel
        {
            get => (string?)GetValue(CheckBoxLabelProperty);
            set => SetValue(CheckBoxLabelProperty, value);
        }

        private TextBlock TextBlockLabel { get; set; }
        private TextBoxIntMinMax TextBoxInputSameValue { get; set; }
        private CheckBox Checkbox { get; set; }
        /// <summary>
        /// Above zero while the state is being copied into the controls, so a state-change callback
        /// that arrives during that copy returns instead of refilling them again.
        /// </summary>
        private int ongoingProgrammaticallyUpdateInputSameValueControlsCount = 0;

        /// <summary>
        /// Exposes the same object as the typed property to the base class under its general type.
        /// </summary>
        protected override ParameterInputState ParameterInputState => ParameterInputStateIntAndCheckBox;

        protected sealed override UIElement GenerateInputSameValueUiElement()
        {
            // The limits are read through delegates on each edit, so they follow whichever state
            // is bound at that moment. With no state the range is 0 to int.MaxValue.
            TextBoxInputSameValue =
                new TextBoxIntMinMax(() => ParameterInputStateIntAndCheckBox?.MinValue ?? 0,
                        () => ParameterInputStateIntAndCheckBox?.MaxValue ?? int.MaxValue)
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        TextWrapping = TextWrapping.NoWrap,
                        Margin = new Thickness(3, 0, 0, 0)
                    }
                ;
            // The state receives the number only when focus leaves the box, not on every
            // keystroke.
            TextBoxInputSameValue.LostFocus += OnTextBoxInputSameValueLostFocus;
            TextBlockLabel = new TextBlock
            {
                Text = "",
                Margin = new Thickness(0, 0, 0, 0)
            };
            Checkbox = new CheckBox
            {
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            // Both events share one handler, so ticking and unticking each write the new value and
            // update the enabled state.
            Checkbox.Checked += OnCheckBoxCheckedChange;
            Checkbox.Unchecked += OnCheckBoxCheckedChange;
            // In the inner grid the number box takes the remaining width (star column) and the
            // unit label takes only the width its text needs (auto column).
            var intGrid1 = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            var intGrid1Column1 = new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star)
            };
            var intGrid1Column2 = new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Auto)
            };
            intGrid1.ColumnDefinitions.Add(intGrid1Column1);
            intGrid1.ColumnDefinitions.Add(intGrid1Column2);
            var intGrid1Row0 = new RowDefinition();
            intGrid1.RowDefinitions.Add(intGrid1Row0);
            Grid.SetRow(TextBoxInputSameValue, 0);
            Grid.SetColumn(TextBoxInputSameValue, 0);
            intGrid1.Children.Add(TextBoxInputSameValue);
            Grid.SetRow(TextBlockLabel, 0);
            Grid.SetColumn(TextBlockLabel, 1);
            intGrid1.Children.Add(TextBlockLabel);

            // The outer grid is fixed at 300 wide and left aligned, with the number row on top and
            // the checkbox row underneath.
            var grid1 = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Width = 300
            };
            grid1.RowDefinitions.Add(new RowDefinition());
            grid1.RowDefinitions.Add(new RowDefinition());
            grid1.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.SetRow(intGrid1, 0);
            Grid.SetColumn(intGrid1, 0);
            grid1.Children.Add(intGrid1);
            Grid.SetRow(Checkbox, 1);
            Grid.SetColumn(Checkbox, 0);
            grid1.Children.Add(Checkbox);
            return grid1;
        }

        private void OnTextBoxInputSameValueLostFocus(object sender, RoutedEventArgs args)
        {
            if (ParameterInputStateIntAndCheckBox == null)
            {
                return;
            }
            // IntegerValue is whatever TextBoxIntMinMax last accepted, so it can be below
            // MinValue, or 0 when the box was emptied. Nothing is written while no state is bound.
            ParameterInputStateIntAndCheckBox.ValueForAllInt =
                TextBoxInputSameValue.IntegerValue;
        }

        private void OnCheckBoxCheckedChange(object sender, RoutedEventArgs args)
        {
            if (ParameterInputStateIntAndCheckBox == null)
            {
                return;
            }
            // IsChecked is a nullable bool, and an indeterminate null is stored as false.
            ParameterInputStateIntAndCheckBox.ValueForAllCheckboxChecked = Checkbox.IsChecked ?? false;
            // A ticked box disables the number box and its label; unticked or indeterminate
            // re-enables them.
            TextBoxInputSameValue.IsEnabled = Checkbox.IsChecked != true;
            TextBlockLabel.IsEnabled = Checkbox.IsChecked != true;
        }

        private static void OnInputIntAndCheckBoxStateChange(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            (d as ParameterInputPanelIntAndCheckBox)?.OnInputIntAndCheckBoxStateChange();
        }

        private void OnInputIntAndCheckBoxStateChange()
        {
            // The base class update runs first, even when the new state is null; the controls are
            // refilled only for a non-null state.
            OnInputStateChange();
            if (ParameterInputStateIntAndCheckBox == null)
            {
                return;
            }
            if (ongoingProgrammaticallyUpdateInputSameValueControlsCount > 0)
            {
                return;
            }
            try
            {
                // The counter is raised inside try and lowered in finally, so an exception while
                // filling cannot leave it above zero, which would block every later refill.
                ongoingProgrammaticallyUpdateInputSameValueControlsCount++;
                // Setting Text raises TextChanged in TextBoxIntMinMax, so the stored value is
                // checked against the current range. For example, 5000 with MaxValue 600 is
                // rejected and the box keeps its previous text.
                TextBoxInputSameValue.Text = ParameterInputStateIntAndCheckBox.ValueForAllInt.ToString(
                    CultureInfo.InvariantCulture);
                // If this changes IsChecked, the Checked/Unchecked handler runs, writes the same
                // value back and sets the enabled state of the number box and label.
                Checkbox.IsChecked = ParameterInputStateIntAndCheckBox.ValueForAllCheckboxChecked;
            }
            finally
            {
                ongoingProgrammaticallyUpdateInputSameValueControlsCount--;
            }
            // The range label depends on the state's MinValue and MaxValue, so it is rebuilt after
            // every state change.
            UpdateRangeUnitLabels();
        }

        private static void OnCheckBoxLabelChange(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            (d as ParameterInputPanelIntAndCheckBox)?.OnCheckBoxLabelChange();
        }

        private void OnCheckBoxLabelChange()
        {
            // A null, empty or whitespace-only caption such as "  " is ignored, and the checkbox
            // keeps its previous content.
            if (CheckBoxLabel != null && CheckBoxLabel.Trim().Length > 0)
            {
                Checkbox.Content = CheckBoxLabel;
            }
        }

        private static void OnUnitLabelChange(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            (d as ParameterInputPanelIntAndCheckBox)?.UpdateRangeUnitLabels();
        }

        private void UpdateRangeUnitLabels()
        {
            // Skipped while no state is bound, because the label text needs MinValue and MaxValue.
            // A null unit is passed on as an empty string.
            if (ParameterInputStateIntAndCheckBox == null)
            {
                return;
            }
            TextBlockLabel.Text = GetIntLabel(
                ParameterInputStateIntAndCheckBox.MinValue,
                ParameterInputStateIntAndCheckBox.MaxValue,
                UnitLabel?.Trim() ?? string.Empty
            );
            // A non-empty label gets an 8-pixel left gap from the number box, and an empty label
            // takes no space.
            TextBlockLabel.Margin = TextBlockLabel.Text.Length > 0 ? new Thickness(8, 0, 0, 0) : new Thickness(0, 0, 0, 0);
        }
    }
}
