using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Client.Views.Map.Private;
using Client.Views.Tab;

namespace Client.Common.Telemetering
{
    /// <summary>
    /// Builds a readable description of where a UI element sits, by walking its parent chain up to
    /// the nearest window.
    /// </summary>
    public static class TelemetryParentHelper
    {
        /// <summary>
        /// Types that have to be explicit on the telemetry name (e.g. ListBoxTab -&gt; TelemetryName = MainTab).
        /// </summary>
        private static readonly Type[] ExplicitTypes = {
            typeof(ColorPicker),
            typeof(ContextMenu),
            typeof(Expander),
            typeof(Application.Hotkey.HotkeyTab.HotkeyTextBoxControl),
            typeof(ListBox),
            typeof(ListBoxItem),
            typeof(NavigationView),
            typeof(Popup),
            typeof(TabItem),
            typeof(TextBox),
            typeof(TreeView),
            typeof(Recordings.VideoRedaction.Private.Overlay.VideoRedactionOverlayControl),
        };

        private static readonly Type[] IgnoredParentTypes =
        {
            typeof(ListBox),
            typeof(Common.UI.Controls.NumericRangeSlider),
            typeof(Common.UI.Controls.NumericSliderControl),
            typeof(Common.UI.Controls.PropertyGridControl.PropertyItem),
        };

        /// <summary>
        /// Returns the telemetry parents in the format "in FilesListBoxItem in MainTab QuickSettingsPopup in MainWindow".
        /// </summary>
        public static string GetSourceName(DependencyObject element)
        {
            // Each parent with a telemetry name becomes "in Name". If the walk ends on a null
            // parent, that parent is written as "in Unknown".
            var parentNames = element
                .FindParentsWithTelemetryName()
                .Convert(d => $"in {d.GetParentTelemetryName()}");

            // A null or orphaned element still gives "in Unknown", because the walk yields the
            // null parent before it stops.
            return string.Join(" ", parentNames);
        }

        /// <summary>
        /// Returns the type name of the element if it is within <see cref="ExplicitTypes"/>, otherwise an empty string.
        /// </summary>
        private static string GetExplicitType(this DependencyObject element)
        {
            // Subclasses match as well, so a type derived from ListBox is also labelled with its
            // own type name.
            var isExplicitType = ExplicitTypes.Any(type => type.IsInstanceOfType(element));
            return isExplicitType ? $" {element.GetType().Name}" : "";
        }

        /// <summary>
        /// Returns the telemetry name- and type-name, of the provided element. Type name is only included, if the element is within <see cref="ExplicitTypes"/>.<br />
        /// </summary>
        private static string GetParentTelemetryName(this DependencyObject parent)
        {
            // The type name is appended with a leading space, for example "Files" plus "
            // ListBoxItem" gives "Files ListBoxItem".
            return parent == null ? "Unknown" : $"{UserInteractionTelemetry.GetTelemetryName(parent)}{parent.GetExplicitType()}";
        }

        /// <summary>
        /// Finds the logical, visual or telemetry parent if set. If no element is set, null is returned.
        /// </summary>
        private static DependencyObject FindParent(this DependencyObject child)
        {
            // A null child has no parent, so null is returned.
            if (child == null)
                return null;

            // An explicitly set telemetry parent always takes precedence over the visual and
            // logical trees.
            var telemetryParent = UserInteractionTelemetry.GetTelemetryParent(child);
            // VisualTreeHelper accepts only visuals, so non-visual elements such as content
            // elements are left to the logical tree.
            var visualParent = child is Visual ? VisualTreeHelper.GetParent(child) : null;
            var logicalParent = LogicalTreeHelper.GetParent(child);

            // A context menu is placed in its own popup tree, so its placement target stands for
            // its parent. Menu items prefer the logical tree, while other elements prefer the
            // visual tree.
            return child switch
            {
                ContextMenu contextMenu => telemetryParent ?? contextMenu.PlacementTarget,
                MenuItem => telemetryParent ?? logicalParent ?? visualParent,
                _ => telemetryParent ?? visualParent ?? logicalParent,
            };
        }

        /// <summary>
        /// Finds all logical, visual or telemetry parents that have a telemetry name until a window is found.
        /// </summary>
        private static IEnumerable<DependencyObject> FindParentsWithTelemetryName(this DependencyObject child)
        {
            // The walk always ends on a null parent, a blocked parent or a window, so it cannot
            // run past the root.
            while(true)
            {
                var parent = child?.FindParent();
                // Ignored types are still passed through, but they are never named, so a ListBox
                // never appears in the text.
                var isIgnoredParent = parent != null && IgnoredParentTypes.Any(type => type.IsInstanceOfType(parent));

                // The null parent is yielded on purpose so that a broken chain reads as "Unknown"
                // instead of simply ending.
                if (parent == null || !isIgnoredParent && UserInteractionTelemetry.HasTelemetryName(parent))
                    yield return parent;

                // A parent with the blocker set is named if it qualifies, but nothing above it is
                // visited.
                var isTelemetryBlocked = parent == null || UserInteractionTelemetry.GetTelemetryParentBlocker(parent);
                var isWindow = parent is Window;

                // The window is yielded before this check, so it is the last name in the text.
                if (isTelemetryBlocked || isWindow)
                    break;

                child = parent;
            }
        }
    }
}
