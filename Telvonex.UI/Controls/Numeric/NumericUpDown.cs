using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telvonex.UI.Controls.Numeric
{
    /// <summary>
    /// A whole number with up/down buttons and arrow keys, kept within Minimum..Maximum.
    /// </summary>
    public class NumericUpDown : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(int), typeof(NumericUpDown), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(int), typeof(NumericUpDown), new PropertyMetadata(0, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(int), typeof(NumericUpDown), new PropertyMetadata(100, OnRangeChanged));

        public static readonly RoutedCommand IncreaseCommand = new RoutedCommand(nameof(IncreaseCommand), typeof(NumericUpDown));

        public static readonly RoutedCommand DecreaseCommand = new RoutedCommand(nameof(DecreaseCommand), typeof(NumericUpDown));

        static NumericUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDown), new FrameworkPropertyMetadata(typeof(NumericUpDown)));
        }

        public NumericUpDown()
        {
            this.CommandBindings.Add(new CommandBinding(IncreaseCommand, (s, e) => this.Value++));
            this.CommandBindings.Add(new CommandBinding(DecreaseCommand, (s, e) => this.Value--));
            this.InputBindings.Add(new KeyBinding(IncreaseCommand, Key.Up, ModifierKeys.None));
            this.InputBindings.Add(new KeyBinding(DecreaseCommand, Key.Down, ModifierKeys.None));
        }

        public int Value
        {
            get => (int)this.GetValue(ValueProperty);
            set => this.SetValue(ValueProperty, value);
        }

        public int Minimum
        {
            get => (int)this.GetValue(MinimumProperty);
            set => this.SetValue(MinimumProperty, value);
        }

        public int Maximum
        {
            get => (int)this.GetValue(MaximumProperty);
            set => this.SetValue(MaximumProperty, value);
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var control = (NumericUpDown)d;
            return Math.Max(control.Minimum, Math.Min(control.Maximum, (int)baseValue));
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }
    }
}
