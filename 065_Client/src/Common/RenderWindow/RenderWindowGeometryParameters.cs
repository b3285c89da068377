/*
 * Bundles the element, owner window, background brush and margin passed to AttachRenderWindow. The
 * element, window and brush are checked with Parameter.RequiresNotNull, while Margin is a
 * Thickness value and gets no check.
 */
using System.Windows;
using System.Windows.Media;
using Telvonex.Core.Contracts;

namespace Client.Common.RenderWindow
{
    public class RenderWindowGeometryParameters
    {
        public RenderWindowGeometryParameters(FrameworkElement element, Window ownerWindow, Brush renderWindowBackground, Thickness renderWindowMargin)
        {
            Parameter.RequiresNotNull(element);
            Parameter.RequiresNotNull(ownerWindow);
            Parameter.RequiresNotNull(renderWindowBackground);

            OwnerWindow = ownerWindow;
            ElementAttachedTo = element;
            Background = renderWindowBackground;
            Margin = renderWindowMargin;
        }

        public Window OwnerWindow { get; }
        public FrameworkElement ElementAttachedTo { get; }
        public Brush Background { get; }
        public Thickness Margin { get; }
    }
}
