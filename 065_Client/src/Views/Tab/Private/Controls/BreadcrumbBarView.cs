/*
 * WPF control whose static constructor sets its default style key to its own type, so a theme
 * style keyed by that type supplies its template.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Tab.Private.Controls;

public class BreadcrumbBarView : Control
{
    static BreadcrumbBarView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(BreadcrumbBarView), 
            new FrameworkPropertyMetadata(typeof(BreadcrumbBarView)));
    }
}
