/*
 * One selectable choice: a raw Value and a display NiceValue, both fixed at construction.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
    public class SelectableStringDO : ImageCapabilityDO
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(SelectableStringDO));

        public static readonly DependencyProperty NiceValueProperty =
            DependencyProperty.Register("NiceValue", typeof(string), typeof(SelectableStringDO));

        /// <summary>
        /// This is the only constructor, so each instance needs both strings; null is accepted for
        /// either. Being derived from ImageCapabilityDO, each choice also carries IsSupported and
        /// IsReadOnly, which default to false.
        /// </summary>
        public SelectableStringDO(string value, string niceValue)
        {
            Value = value;
            NiceValue = niceValue;
        }

        /// <summary>
        /// The setters are private, so code outside the class can set Value and NiceValue only
        /// through the constructor.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Following the same pattern as the VAPIX api.")]
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            private set { SetValue(ValueProperty, value); }
        }

        public string NiceValue
        {
            get { return (string)GetValue(NiceValueProperty); }
            private set { SetValue(NiceValueProperty, value); }
        }
    }
}
