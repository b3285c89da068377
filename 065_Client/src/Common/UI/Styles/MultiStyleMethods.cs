/*
 * Adds an extension that copies one WPF Style into another. Setters, triggers and resources from
 * the second style, and from its BasedOn chain, are appended to the first. The target type is
 * narrowed when the second style targets a derived type.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Contracts;

namespace Client.Common.UI.Styles
{
    public static class MultiStyleMethods
    {
        public static void Merge(this Style style1, Style style2)
        {
            Parameter.RequiresNotNull(style1);
            Parameter.RequiresNotNull(style2);

            if (style1.TargetType.IsAssignableFrom(style2.TargetType))
            {
                style1.TargetType = style2.TargetType;
            }

            if (style2.BasedOn != null)
            {
                // Recursing before the loops means the setters and triggers of base styles are
                // added ahead of the second style's own.
                Merge(style1, style2.BasedOn);
            }

            foreach (SetterBase setterBase in style2.Setters)
            {
                style1.Setters.Add(setterBase);
            }

            foreach (TriggerBase triggerBase in style2.Triggers)
            {
                style1.Triggers.Add(triggerBase);
            }

            foreach (object key in style2.Resources.Keys)
            {
                // Assigns by key, so a resource key present in both styles keeps the value from
                // the second.
                style1.Resources[key] = style2.Resources[key];
            }
        }
    }
}
