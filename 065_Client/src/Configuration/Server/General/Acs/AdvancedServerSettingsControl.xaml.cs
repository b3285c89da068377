/*
 * Code-behind for a WPF user control that builds its layout from XAML and exposes two
 * double-valued dependency properties that XAML or a parent can bind to or set.
 */
namespace Client.Configuration.Server.General.Acs
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// This class is instantiated by WPF and corresponds to its control from the XAML file.
    /// </summary>
    public partial class AdvancedServerSettingsControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the value defaults to 0.0, and changes run no callback
        /// and set no layout-affecting flags.
        /// </summary>
        public static readonly DependencyProperty HorizontalGuidelineProperty =
            DependencyProperty.Register(
                nameof(HorizontalGuideline),
                typeof(double),
                typeof(AdvancedServerSettingsControl));

        public static readonly DependencyProperty TableHeightGuidelineProperty =
            DependencyProperty.Register(
                nameof(TableHeightGuideline),
                typeof(double),
                typeof(AdvancedServerSettingsControl));

        public AdvancedServerSettingsControl()
        {
            // Builds the element tree declared in the XAML; without this call the control has no
            // content.
            this.InitializeComponent();
        }

        public double HorizontalGuideline
        {
            // XAML bindings read and write the dependency property directly, so logic added to
            // these wrappers would be skipped by bindings.
            get { return (double)this.GetValue(HorizontalGuidelineProperty); }
            set { this.SetValue(HorizontalGuidelineProperty, value); }
        }

        public double TableHeightGuideline
        {
            get { return (double)this.GetValue(TableHeightGuidelineProperty); }
            set { this.SetValue(TableHeightGuidelineProperty, value); }
        }
    }
}
