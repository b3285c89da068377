/*
 * ComboBox subclass whose only code points its default style key at its own type, so its look
 * comes from the style found under that key.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls
{
    /// <summary>
    /// A combobox with a searchbox. 
    /// </summary>
    public class SearchableComboBox : ComboBox
    {
        static SearchableComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchableComboBox),
            new FrameworkPropertyMetadata(typeof(SearchableComboBox)));
        }
    }
}
