/*
 * Control with no members beyond a default style key set to its own type and a plain
 * FrameworkElementAutomationPeer, so its appearance is whatever the style found for that key
 * defines.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls
{
    public class SvgImage : Control
    {
        static SvgImage()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SvgImage), new FrameworkPropertyMetadata(typeof(SvgImage)));
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }
    }
}
