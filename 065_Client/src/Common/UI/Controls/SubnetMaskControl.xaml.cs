using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls
{
    /// <summary>
    ///     Interaction logic for SubnetMaskControl.xaml.
    /// </summary>
    public partial class SubnetMaskControl : TextBox
    {
        /// <summary>
        ///     The subnet mask property.
        /// </summary>
        public static readonly DependencyProperty SubnetMaskProperty = DependencyProperty.Register(nameof(SubnetMask), typeof(string), typeof(SubnetMaskControl));

        /// <summary>
        ///     Initializes a new instance of the <see cref="SubnetMaskControl" /> class.
        /// </summary>
        public SubnetMaskControl()
        {
            // Loads the markup layout and assigns the named Control field.
            InitializeComponent();
        }

        /// <summary>
        ///     Gets or sets the subnet mask.
        /// </summary>
        public string SubnetMask
        {
            // No default value is registered, so this returns null until set.
            get { return (string)GetValue(SubnetMaskProperty); }
            // Bindings, styles and XAML call SetValue directly and skip this wrapper, so logic
            // added here would not run for them.
            set { SetValue(SubnetMaskProperty, value); }
        }
    }
}
