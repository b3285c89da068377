/*
 * Returns CompactModeStyle when the nearest ConfigurationTabViewModel data context above the
 * container is in compact mode. Otherwise, including when no such view model is found, it returns
 * FullSizeStyle.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Common.UI.UIHelpers;

namespace Client.Configuration.Tab.Private
{
  internal class NavigationMenuStyleSelector : StyleSelector
  {
    public Style CompactModeStyle { get; set; }
    public Style FullSizeStyle { get; set; }

    public override Style SelectStyle(object item, DependencyObject container)
    {
      var navigationViewModel = DataBindingHelper
        .FindDataContextParent<ConfigurationTabViewModel>(container);

      return (navigationViewModel?.IsCompactMode ?? false)
        ? CompactModeStyle
        : FullSizeStyle;
    }
  }
}
