using System;
using System.Windows;
using Telvonex.Core.Logging;

namespace Client.Management.AssignIP.Data
{
    /// <summary>
    /// Detailed IP settings.
    /// </summary>
    public class IPPropertiesDO : DependencyObject, ICloneable
    {
        /// <summary>
        /// Event invoked when IP Address is changed.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<string> OnIPAddressChanged;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IPPropertiesDO()
        {
            // An empty handler means the event is never null, so IPAddressChanged can invoke it
            // without a null check.
            OnIPAddressChanged += ((param0, param1) => { });
        }

        /// <summary>
        /// Only IPAddress has a change callback, so changes to the subnet mask or the default
        /// router raise no event.
        /// </summary>
        private static DependencyProperty IPAddressProperty = DependencyProperty.Register(
           "IPAddress",
           typeof(string),
           typeof(IPPropertiesDO),
           new PropertyMetadata(IPAddressChanged));

        /// <summary>
        /// The IP Address
        /// </summary>
        public string IPAddress
        {
            get { return (string)GetValue(IPAddressProperty); }
            set { SetValue(IPAddressProperty, value); }
        }

        /// <summary>
        /// IP Address changed method
        /// </summary>
        /// <param name="sender">Class owning the property.</param>
        /// <param name="e">Event args.</param>
        private static void IPAddressChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            IPPropertiesDO properties = (IPPropertiesDO)sender;
            // The cast holds because the callback is registered only for this type. Old and new
            // values are passed as strings, and either may be null.
            properties.OnIPAddressChanged(sender, new RoutedPropertyChangedEventArgs<string>(e.OldValue as string, e.NewValue as string));
        }

        private static DependencyProperty SubnetMaskProperty = DependencyProperty.Register(
            "SubnetMask",
            typeof(string),
            typeof(IPPropertiesDO));

        /// <summary>
        /// THe subnet mask property
        /// </summary>
        public string SubnetMask
        {
            get { return (string)GetValue(SubnetMaskProperty); }
            set { SetValue(SubnetMaskProperty, value); }
        }

        private static DependencyProperty DefaultRouterProperty = DependencyProperty.Register(
            "DefaultRouter",
            typeof(string),
            typeof(IPPropertiesDO));

        /// <summary>
        /// The Default Router property
        /// </summary>
        public string DefaultRouter
        {
            get { return (string)GetValue(DefaultRouterProperty); }
            set { SetValue(DefaultRouterProperty, value); }
        }

        /// <summary>
        /// Clone the object to be able to compare the object after user changes
        /// the information object.
        /// </summary>
        /// <returns>A deep copy of the object.</returns>
        public object Clone()
        {
            // Event subscribers are not copied to the clone. Setting IPAddress on the clone raises
            // only the clone's own empty handler.
            IPPropertiesDO clone = new IPPropertiesDO();
            clone.IPAddress = IPAddress;
            clone.DefaultRouter = DefaultRouter;
            clone.SubnetMask = SubnetMask;
            return clone;
        }
    }
}
