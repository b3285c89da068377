/*
 * Lets a ListView sort its rows when the user clicks a GridView column header. Setting AutoSort to
 * true on a ListView clears its sort descriptions and listens for bubbling button clicks. A click
 * on a header whose column carries a PropertyName finds the enclosing ListView and replaces its
 * sort with a single SortDescription on that property. Repeated clicks on the same header flip
 * between ascending and descending. The header sorted last is stored in a private attached
 * property on the list, so its arrow adorner can be removed before a new arrow is drawn on the
 * newly clicked header.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.UI.Components.Controls;
using Telvonex.UI.Components.Util;

namespace Telvonex.UI.Components.AttachedProperties
{
    public static class GridViewSortHelper
    {
        /// <summary>
        /// Defaults to false. Only a ListView reacts to changes; on any other element the value is
        /// stored but has no effect.
        /// </summary>
        public static readonly DependencyProperty AutoSortProperty =
            DependencyProperty.RegisterAttached("AutoSort",
            typeof(bool),
            typeof(GridViewSortHelper),
            new UIPropertyMetadata(false, OnAutoSortChanged));


        public static bool GetAutoSort(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoSortProperty);
        }

        public static void SetAutoSort(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoSortProperty, value);
        }


        /// <summary>
        /// Read from the GridViewColumn, not from the ListView, and used as the path of the
        /// SortDescription. Columns left at the null default are not sortable.
        /// </summary>
        public static readonly DependencyProperty PropertyNameProperty =
        DependencyProperty.RegisterAttached("PropertyName",
            typeof(string),
            typeof(GridViewSortHelper),
            new PropertyMetadata(null));


        public static string GetPropertyName(DependencyObject obj)
        {
            return (string)obj.GetValue(PropertyNameProperty);
        }

        public static void SetPropertyName(
            DependencyObject obj, string value)
        {
            obj.SetValue(PropertyNameProperty, value);
        }


        /// <summary>
        /// Kept on the ListView that was sorted. It holds the header that currently shows the
        /// arrow, so that arrow can be removed on the next sort.
        /// </summary>
        private static readonly DependencyProperty SortedColumnHeaderProperty =
            DependencyProperty.RegisterAttached("SortedColumnHeader",
            typeof(GridViewColumnHeader),
            typeof(GridViewSortHelper),
            new UIPropertyMetadata(null));


        private static GridViewColumnHeader GetSortedColumnHeader(
            DependencyObject obj)
        {
            return (GridViewColumnHeader)obj.GetValue(SortedColumnHeaderProperty);
        }

        private static void SetSortedColumnHeader(DependencyObject obj,
            GridViewColumnHeader value)
        {
            obj.SetValue(SortedColumnHeaderProperty, value);
        }


        private static void OnAutoSortChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            if (obj is not ListView listView)
                return;

            // Only a false-to-true change adds the handler; every other change, including
            // true-to-false, removes it. Removing with a new delegate works because delegates to
            // the same static method compare equal.
            if ((bool)e.NewValue && !(bool)e.OldValue)
            {
                // when autosort is set to true, register column header click event   
                listView.Items.SortDescriptions.Clear();
                // GridViewColumnHeader derives from ButtonBase, so header clicks bubble up to the
                // ListView as Click. Any other button inside the list raises the same event, which
                // is why the handler filters by source.
                listView.AddHandler(ButtonBase.ClickEvent,
                    new RoutedEventHandler(OnColumnHeaderClick));
            }
            else
            {
                listView.RemoveHandler(ButtonBase.ClickEvent,
                    new RoutedEventHandler(OnColumnHeaderClick));
            }
        }

        private static void OnColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            // OriginalSource is used because the sender is the ListView; clicks from buttons
            // inside cells are ignored here.
            if (e.OriginalSource is not GridViewColumnHeader headerClicked)
                return;

            // Headers with no column, such as an empty area beside the last column, cannot be
            // sorted.
            if (headerClicked.Column == null)
                return;

            var propertyName = GetPropertyName(headerClicked.Column);
            if (string.IsNullOrEmpty(propertyName))
                return;

            // Walks up from the header to the ListView that owns it; nothing happens if none is
            // found.
            if (VisualTreeHelperExtensions.TryFindParent<ListView>(headerClicked) is not { } listView)
                return;

            ApplySort(listView, propertyName, headerClicked);
        }

        /// <summary>
        /// Keeps exactly one sort key. Example: the first click on "Name" gives Name ascending, and
        /// a second click gives Name descending. A third click finds Name descending and falls back
        /// to ascending. A click on "Age" after any Name sort gives Age ascending.
        /// </summary>
        private static void ApplySort(ItemsControl itemsControl, string propertyName, GridViewColumnHeader header)
        {
            var direction = ListSortDirection.Ascending;
            var view = itemsControl.Items;

            if (view.SortDescriptions.Count > 0)
            {
                var currentSort = view.SortDescriptions[0];
                if (currentSort.PropertyName == propertyName && currentSort.Direction == ListSortDirection.Ascending)
                    direction = ListSortDirection.Descending;

                // Cleared before adding, so an older key never stays as a secondary sort.
                view.SortDescriptions.Clear();
                // Only runs when a sort already exists, so the first sort has no old arrow to
                // remove.
                RemoveSortGlyph(itemsControl);
            }

            view.SortDescriptions.Add(new SortDescription(propertyName, direction));
            // If the header has no adorner layer, no arrow is drawn, but the sort still applies.
            AddSortGlyph(header, direction);
            //Storing last sorted column clicked so that we can remove arrow
            SetSortedColumnHeader(itemsControl, header);
        }

        private static void AddSortGlyph(UIElement element, ListSortDirection direction)
        {
            AdornerLayer.GetAdornerLayer(element)?.Add(new SortGlyphAdorner(element, direction));
        }

        private static void RemoveSortGlyph(DependencyObject obj)
        {
            var element = GetSortedColumnHeader(obj);
            if (element == null)
                return;

            var adornerLayer = AdornerLayer.GetAdornerLayer(element);
            var adorners = adornerLayer?.GetAdorners(element);
            if (adorners == null)
                return;

            // Only arrow adorners are removed; other adorners on the same header stay.
            foreach (var adorner in adorners.Where(a => a is SortGlyphAdorner))
                adornerLayer.Remove(adorner);
        }

        /// <summary>
        /// Adorner that hosts a single Icon as its only visual child and places it at the right
        /// edge of the header.
        /// </summary>
        private sealed class SortGlyphAdorner : Adorner
        {
            private readonly VisualCollection visuals;
            private readonly Icon icon;

            public SortGlyphAdorner(UIElement element, ListSortDirection direction) : base(element)
            {
                visuals = new VisualCollection(this);
                icon = new Icon
                {
                    Size = 12,
                    Template = GetIconTemplate(direction)
                };

                // A press on the arrow would otherwise stop at the adorner, so it is forwarded to
                // the header.
                icon.MouseDown += OnClick;
                visuals.Add(icon);
            }

            protected override int VisualChildrenCount => visuals.Count;

            protected override Visual GetVisualChild(int index) => visuals[index];

            protected override Size MeasureOverride(Size constraint)
            {
                icon.Measure(constraint);
                return icon.DesiredSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                // Right-aligned with an 8-unit gap and centred vertically. Example: a header 100
                // wide and 24 high with a 12x12 icon gives x = 100 - 20 = 80 and y = 12 - 6 = 6.
                double x = AdornedElement.RenderSize.Width - (finalSize.Width + 8);
                double y = (AdornedElement.RenderSize.Height / 2) - (finalSize.Height / 2);

                var rect = new Rect(x, y, finalSize.Width, finalSize.Height);
                icon.Arrange(rect);

                return icon.RenderSize;
            }

            private static ControlTemplate GetIconTemplate(ListSortDirection direction)
            {
                // Ascending shows the down arrow and descending the up arrow. Both templates are
                // looked up in the application's resources.
                return direction == ListSortDirection.Ascending
                    ? (ControlTemplate)Application.Current.Resources["Telvonex.Icons.Arrow.Filled.Down"]
                    : (ControlTemplate)Application.Current.Resources["Telvonex.Icons.Arrow.Filled.Up"];
            }

            private void OnClick(object sender, MouseButtonEventArgs e)
            {
                // The original press is marked handled. An equivalent MouseDown, with the same
                // device, timestamp and button, is raised on the adorned header instead.
                e.Handled = true;
                var eventArgs = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton)
                {
                    RoutedEvent = Mouse.MouseDownEvent,
                    Source = sender as ListBox,
                };

                AdornedElement.RaiseEvent(eventArgs);
            }
        }
    }
}
