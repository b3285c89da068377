/*
 * Adds no members to ComboBox; its static constructor only points the default style lookup at this
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls;

public class SearchableComboBox : ComboBox
{
  static SearchableComboBox()
  {
    DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchableComboBox),
      new FrameworkPropertyMetadata(typeof(SearchableComboBox)));
  }
}
