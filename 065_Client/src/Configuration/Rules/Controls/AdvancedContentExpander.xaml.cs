/*
 * An Expander that sends its XAML content into an inner StackPanel. ContentProperty names
 * Children, which returns that panel's collection, so elements written inside the tag stack there.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Client.Configuration.Rules.Controls
{
    /// <summary>
    ///     Interaction logic for AdvancedContentExpander.xaml
    /// </summary>
    [ContentProperty("Children")]
    public partial class AdvancedContentExpander : Expander
    {
        public AdvancedContentExpander()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Content visibility makes designers serialize the items in the collection rather than the
        /// property itself.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UIElementCollection Children
        {
            get { return StackPanel.Children; }
        }
    }
}
