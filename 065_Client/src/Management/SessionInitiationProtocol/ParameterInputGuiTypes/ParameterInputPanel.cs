/*
 * Builds a WPF panel that lets the user choose how one parameter is set: keep each device's value,
 * use one value for all, or take it from a chosen CSV column. The choice is stored in a
 * ParameterInputState that a subclass supplies. The constructor stacks a method combo box over two
 * hidden sub-panels, one holding the subclass's same-value editor and one holding a combo box of
 * CSV column labels. Changing the method selection shows the matching sub-panel, but choices are
 * written back to the state only when a combo box loses focus. Subclasses call OnInputStateChange
 * when their state changes, and a flag lets the method list be rebuilt once CSV labels arrive
 * after the state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Contracts;

namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes
{
    public abstract class ParameterInputPanel : StackPanel
    {
        /// <summary>
        /// Bindable list of CSV column labels; every change rebuilds the column combo box, and a
        /// non-empty list adds the third method option.
        /// </summary>
        public static readonly DependencyProperty CsvColumnReferenceLabelsProperty = DependencyProperty.Register(nameof(CsvColumnReferenceLabels), typeof(IReadOnlyList<string>), typeof(ParameterInputPanel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnCsvColumnReferenceLabelsChange));

        /// <summary>
        /// Set when the state arrived while the labels were still null, so the next label change
        /// rebuilds the method list and can add the CSV option; cleared once that rebuild happens.
        /// </summary>
        private bool updateComboBoxMethodWhenCsvColumnReferenceLabelsAvailable;

        protected ParameterInputPanel()
        {
            // Combo box positions are cast straight to and from the enum, so the three options
            // must keep these values in this order.
            Asserter.Requires(ToIndex(ParameterInputSourceType.NoChange) == 0);
            Asserter.Requires(ToIndex(ParameterInputSourceType.SameForAll) == 1);
            Asserter.Requires(ToIndex(ParameterInputSourceType.Individual) == 2);

            Height = 82;

            // Its items are filled by UpdateComboBoxMethod in the enum order checked above.
            ComboBoxMethod = new ComboBox
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Width = 300,
            };
            Children.Add(ComboBoxMethod);
            ComboBoxMethod.SelectionChanged += OnComboMethodBoxSelectionChanged;
            ComboBoxMethod.LostFocus += OnMethodComboBoxLostFocus;

            // Hidden, unlike Collapsed, still reserves layout space until the first method
            // selection; the negative top margin pulls the sub-panel up under the method combo
            // box.
            StackPanelSameValueForAll = new StackPanel
            {
                Visibility = Visibility.Hidden,
                Margin = new Thickness(0, -10, 0, 0),
            };
            var textBlockLabelSameValueForAll = new TextBlock();
            StackPanelSameValueForAll.Children.Add(textBlockLabelSameValueForAll);

            // This virtual call runs from the base constructor, before any subclass constructor
            // body, so overrides may only create controls.
            var inputSameValueUiElement = GenerateInputSameValueUiElement();
            StackPanelSameValueForAll.Children.Add(inputSameValueUiElement);

            Children.Add(StackPanelSameValueForAll);

            StackPanelValueFromCsv = new StackPanel
            {
                Visibility = Visibility.Hidden,
                Margin = new Thickness(0, -10, 0, 0),
            };
            var textBlockLabelValueFromCsv = new TextBlock();
            StackPanelValueFromCsv.Children.Add(textBlockLabelValueFromCsv);

            ComboBoxValueFromCsv = new ComboBox
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Width = 300,
            };
            StackPanelValueFromCsv.Children.Add(ComboBoxValueFromCsv);

            Children.Add(StackPanelValueFromCsv);

            ComboBoxValueFromCsv.LostFocus += OnComboBoxValueFromCsvSelectionLostFocus;
        }

        public IReadOnlyList<string> CsvColumnReferenceLabels
        {
            get => (IReadOnlyList<string>)GetValue(CsvColumnReferenceLabelsProperty);
            set => SetValue(CsvColumnReferenceLabelsProperty, value);
        }

        protected abstract ParameterInputState ParameterInputState { get; }

        private ComboBox ComboBoxMethod { get; }

        private StackPanel StackPanelSameValueForAll { get; }

        private StackPanel StackPanelValueFromCsv { get; }

        private ComboBox ComboBoxValueFromCsv { get; }

        /// <summary>
        /// Both branches rebuild the method list now; they differ only in whether a later label
        /// change must rebuild it again.
        /// </summary>
        protected void OnInputStateChange()
        {
            if (CsvColumnReferenceLabels != null)
            {
                updateComboBoxMethodWhenCsvColumnReferenceLabelsAvailable = false;

                UpdateComboBoxMethod();
            }
            else
            {
                updateComboBoxMethodWhenCsvColumnReferenceLabelsAvailable = true;

                UpdateComboBoxMethod();
            }
        }

        /// <summary>
        /// Example: min 1, max 100 and unit "Hz" give "1 - 100    Hz"; an empty unit leaves "1 -
        /// 100" once the trailing spaces are trimmed.
        /// </summary>
        protected static string GetIntLabel(int min, int max, string unitLabel)
        {
            var rangeLabel = string.Format(CultureInfo.InvariantCulture, "{0} - {1}", min, max);

            return string.Format(CultureInfo.InvariantCulture, "{0}    {1}", rangeLabel, unitLabel).Trim();
        }

        protected abstract UIElement GenerateInputSameValueUiElement();

        /// <summary>
        /// There is no range check, so index -1 from an empty selection becomes an enum value
        /// outside the three named ones.
        /// </summary>
        private static ParameterInputSourceType ToOptionalSourceType(int index)
        {
            return (ParameterInputSourceType)index;
        }

        private static int ToIndex(ParameterInputSourceType value)
        {
            return (int)value;
        }

        /// <summary>
        /// Index -1 means nothing is selected and is not written, so the state keeps its previous
        /// source.
        /// </summary>
        private void OnMethodComboBoxLostFocus(object sender, RoutedEventArgs args)
        {
            var indexSelected = ComboBoxMethod.SelectedIndex;

            if (ParameterInputState != null && indexSelected >= 0)
            {
                ParameterInputState.ValueInputSource = ToOptionalSourceType(ComboBoxMethod.SelectedIndex);
            }
        }

        private static void OnCsvColumnReferenceLabelsChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ParameterInputPanel)?.OnCsvColumnReferenceLabelsChange();
        }

        private void OnCsvColumnReferenceLabelsChange()
        {
            if (updateComboBoxMethodWhenCsvColumnReferenceLabelsAvailable)
            {
                updateComboBoxMethodWhenCsvColumnReferenceLabelsAvailable = false;

                UpdateComboBoxMethod();
            }

            UpdateComboBoxValueFromCsv();
        }

        /// <summary>
        /// Does nothing without a state. The item list is new each time, so the selection is set
        /// again from the stored source; without CSV labels only two items exist.
        /// </summary>
        private void UpdateComboBoxMethod()
        {
            if (ParameterInputState == null)
            {
                return;
            }

            var options = new List<ComboBoxItem>
            {
                new ComboBoxItem { Content = Properties.Resources.Sip_ParameterInputPanel_KeepTheValuesOfTheDevices },
                new ComboBoxItem { Content = Properties.Resources.Sip_ParameterInputPanel_AssignTheSameValueToTheDevices },
            };

            var csvColumnReferenceLabelsNonEmpty = CsvColumnReferenceLabels != null && CsvColumnReferenceLabels.Count > 0;
            if (csvColumnReferenceLabelsNonEmpty)
            {
                options.Add(new ComboBoxItem { Content = Properties.Resources.Sip_ParameterInputPanel_AssignValuesFromCsvFile });
            }

            ComboBoxMethod.ItemsSource = options;
            ComboBoxMethod.SelectedIndex = ToIndex(ParameterInputState.ValueInputSource);
        }

        private void UpdateComboBoxValueFromCsv()
        {
            if (ParameterInputState == null)
            {
                return;
            }

            // A null CsvColumnReferenceLabels is treated as empty; this is reached whenever the property
            // changes, including when it is cleared.
            var entries = (CsvColumnReferenceLabels ?? Array.Empty<string>()).Select(x =>
            {
                var textBlock = new TextBlock { FontWeight = FontWeights.Bold, Text = x + " " };
                return new ComboBoxItem { Content = textBlock };
            }).ToList();

            ComboBoxValueFromCsv.ItemsSource = entries;

            // A stored column index is applied only if it lies within the new list; for example,
            // index 3 with three labels is not applied.
            if (ParameterInputState.CsvColumnIndexToUse.HasValue && ParameterInputState.CsvColumnIndexToUse < entries.Count)
            {
                ComboBoxValueFromCsv.SelectedIndex = ParameterInputState.CsvColumnIndexToUse.Value;
            }
        }

        /// <summary>
        /// Only the sub-panel for the selected method becomes visible; NoChange or an empty
        /// selection collapses both and frees their space.
        /// </summary>
        private void OnComboMethodBoxSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            var current = ToOptionalSourceType(ComboBoxMethod.SelectedIndex);

            StackPanelSameValueForAll.Visibility = current == ParameterInputSourceType.SameForAll ? Visibility.Visible : Visibility.Collapsed;
            StackPanelValueFromCsv.Visibility = current == ParameterInputSourceType.Individual ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Writes the chosen column index when focus leaves; an empty selection stores nothing.
        /// </summary>
        private void OnComboBoxValueFromCsvSelectionLostFocus(object sender, RoutedEventArgs args)
        {
            if (ParameterInputState != null && ComboBoxValueFromCsv.SelectedIndex >= 0)
            {
                ParameterInputState.CsvColumnIndexToUse = ComboBoxValueFromCsv.SelectedIndex;
            }
        }
    }
}
