/*
 * Code-behind for a WPF user control that runs InitializeComponent and exposes two double
 * dependency properties, HorizontalGuideline and TableHeightGuideline, that XAML can bind or
 * style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Server.General
{
    public partial class AdvancedServerSettingsControl : UserControl
    {
        /// <summary>
        /// Registered without property metadata, so each property defaults to 0.0 and has no change
        /// callback; the CLR wrappers below only forward to GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty HorizontalGuidelineProperty = DependencyProperty.Register(
            nameof(HorizontalGuideline), typeof(double), typeof(AdvancedServerSettingsControl));

        public static readonly DependencyProperty TableHeightGuidelineProperty = DependencyProperty.Register(
            nameof(TableHeightGuideline), typeof(double), typeof(AdvancedServerSettingsControl));

        public AdvancedServerSettingsControl()
        {
            InitializeComponent();
        }

        public double HorizontalGuideline
        {
            get => (double)GetValue(HorizontalGuidelineProperty);

            set => SetValue(HorizontalGuidelineProperty, value);
        }

        public double TableHeightGuideline
        {
            get => (double)GetValue(TableHeightGuidelineProperty);

            set => SetValue(TableHeightGuidelineProperty, value);
        }
    }
}
