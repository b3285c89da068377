/*
 * Code-behind for a user control that exposes four bindable dependency properties for positioning
 * its context menu: vertical placement, horizontal placement, direction and horizontal offset.
 * Nothing in this code reads them; they are simply stored through GetValue and SetValue.
 */
namespace Client.Views.Navigation.Private
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;

  public partial class AddViewButtonControl : UserControl
  {
    /// <summary>
    /// Declared as nullable PlacementMode, so an unset value reads back as null.
    /// </summary>
    public static readonly DependencyProperty ContextMenuVerticalPlacementProperty = DependencyProperty.Register("ContextMenuVerticalPlacement", typeof(PlacementMode?), typeof(AddViewButtonControl));

    public static readonly DependencyProperty ContextMenuHorizontalPlacementProperty = DependencyProperty.Register("ContextMenuHorizontalPlacement", typeof(PlacementMode?), typeof(AddViewButtonControl));

    /// <summary>
    /// Direction uses the same nullable PlacementMode type as the two placement properties.
    /// </summary>
    public static readonly DependencyProperty ContextMenuDirectionProperty = DependencyProperty.Register("ContextMenuDirection", typeof(PlacementMode?), typeof(AddViewButtonControl));

    /// <summary>
    /// No metadata is given, so the offset defaults to 0.
    /// </summary>
    public static readonly DependencyProperty ContextMenuHorizontalOffsetProperty = DependencyProperty.Register("ContextMenuHorizontalOffset", typeof(int), typeof(AddViewButtonControl));

    public AddViewButtonControl()
    {
      // Loads the control's XAML; it must run before any named parts are used.
      this.InitializeComponent();
    }

    public PlacementMode? ContextMenuVerticalPlacement
    {
      get { return (PlacementMode?)this.GetValue(ContextMenuVerticalPlacementProperty); }
      set { this.SetValue(ContextMenuVerticalPlacementProperty, value); }
    }

    public PlacementMode? ContextMenuHorizontalPlacement
    {
      get { return (PlacementMode?)this.GetValue(ContextMenuHorizontalPlacementProperty); }
      set { this.SetValue(ContextMenuHorizontalPlacementProperty, value); }
    }

    public PlacementMode? ContextMenuDirection
    {
      get { return (PlacementMode?)this.GetValue(ContextMenuDirectionProperty); }
      set { this.SetValue(ContextMenuDirectionProperty, value); }
    }

    public int ContextMenuHorizontalOffset
    {
      get { return (int)this.GetValue(ContextMenuHorizontalOffsetProperty); }
      set { this.SetValue(ContextMenuHorizontalOffsetProperty, value); }
    }
  }
}
