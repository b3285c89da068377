/*
 * A member-free templated Control whose default style is keyed to this type, with a plain
 * framework element automation peer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls;

public class SvgImage : Control
{
  static SvgImage()
  {
    DefaultStyleKeyProperty.OverrideMetadata(typeof(SvgImage),
      new FrameworkPropertyMetadata(typeof(SvgImage)));
  }

  protected override AutomationPeer? OnCreateAutomationPeer()
  {
    return new FrameworkElementAutomationPeer(this);
  }
}
