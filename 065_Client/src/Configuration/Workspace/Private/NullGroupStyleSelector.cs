/*
 * Picks a WPF style for group containers: a group whose Name is null gets NullGroupStyle, and
 * everything else gets DefaultStyle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Client.Configuration.Workspace.Private
{
    class NullGroupStyleSelector : StyleSelector
    {
        public Style NullGroupStyle { get; set; }
        public Style DefaultStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var control = container as FrameworkElement;
            var collectionViewGroup = item as CollectionViewGroup;

            // All three checks must pass, so a null-named group in a container that isn't a
            // FrameworkElement still gets DefaultStyle.
            if (control != null && collectionViewGroup != null && collectionViewGroup.Name == null)
            {
                return NullGroupStyle;
            }
            return DefaultStyle;
        }
    }
}
