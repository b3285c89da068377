namespace Client.Common.UI.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Client.Common.UI.ValidationRules;

    /// <summary>
    /// Interaction logic for IPAddressControl.xaml
    /// </summary>
    public partial class IPAddressControl : TextBox
    {
        public static readonly DependencyProperty IPAddressProperty = DependencyProperty.Register("IPAddress", typeof(string), typeof(IPAddressControl));
        /// <summary>
        /// The change callback copies the new value into the validation rule on the Text binding.
        /// Setting the property is the only way that rule is updated.
        /// </summary>
        public static readonly DependencyProperty IsEmptyAllowedProperty = DependencyProperty.Register("IsEmptyAllowed", typeof(bool), typeof(IPAddressControl), new PropertyMetadata(new PropertyChangedCallback(IsEmptyAllowedChanged)));

        /// <summary>
        /// Initializes a new instance of the <see cref="IPAddressControl"/> class.
        /// </summary>
        public IPAddressControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the IP address.
        /// </summary>
        /// <value>The IP address.</value>
        public string IPAddress
        {
            get { return (string)this.GetValue(IPAddressProperty); }
            set { this.SetValue(IPAddressProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [empty allowed].
        /// </summary>
        /// <value><c>true</c> if [empty allowed]; otherwise, <c>false</c>.</value>
        public bool IsEmptyAllowed
        {
            get { return (bool)this.GetValue(IsEmptyAllowedProperty); }
            set { this.SetValue(IsEmptyAllowedProperty, value); }
        }

        /// <summary>
        /// Relies on the Text binding declared in the XAML. If that binding is missing or replaced
        /// without the rule, the rule never receives the flag.
        /// </summary>
        private static void IsEmptyAllowedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ipAddressControl = d as IPAddressControl;
            // Returns the binding instance itself, so changing the rule below affects validation
            // of the live binding.
            var binding = BindingOperations.GetBinding(ipAddressControl, TextProperty);
            foreach (var validationRule in binding.ValidationRules)
            {
                var rule = validationRule as IPAddressValidationRule;
                if (rule != null)
                {
                    rule.IsEmptyAllowed = (bool)e.NewValue;
                }
            }
        }
    }
}
