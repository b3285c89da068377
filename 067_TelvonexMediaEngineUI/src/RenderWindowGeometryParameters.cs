/*
 * Immutable set of values the render window service needs to place a render window: the element to
 * track, its top-level window, and the background, margin and automation id to apply. The element,
 * window and background pass through Parameter.RequiresNotNull, while the automation id and the
 * value-type margin are stored without a check.
 */
using System.Windows;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.MediaEngine.UI;

public class RenderWindowGeometryParameters
{
    public RenderWindowGeometryParameters(FrameworkElement element, Window primaryWindow, Brush renderWindowBackground, Thickness renderWindowMargin, string automationId)
    {
        Parameter.RequiresNotNull(element);
        Parameter.RequiresNotNull(primaryWindow);
        Parameter.RequiresNotNull(renderWindowBackground);

        this.PrimaryWindow = primaryWindow;
        this.ElementAttachedTo = element;
        this.Background = renderWindowBackground;
        this.Margin = renderWindowMargin;
        this.AutomationId = automationId;
    }

    public Window PrimaryWindow { get; }

    public FrameworkElement ElementAttachedTo { get; }

    public Brush Background { get; }

    public Thickness Margin { get; }

    public string AutomationId { get; }
}
