namespace Client.Common.UI.UIHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Finds elements in the visual tree (by type, name or data context) and pushes bound values to
    /// their sources with validation.
    /// </summary>
    public static class DataBindingHelper
    {
        /// <summary>
        /// Validates every binding under the elements and writes the valid values to their sources;
        /// false when any binding has a validation error. The first invalid element gets the focus.
        /// </summary>
        public static bool ValidateAndUpdate(params DependencyObject[] elements)
        {
            return ValidateAndUpdate(true, elements);
        }

        public static bool ValidateAndUpdate(bool focusFirstInvalid, params DependencyObject[] elements)
        {
            var isValid = true;
            foreach (var element in elements.Where(e => e != null))
            {
                foreach (var node in SelfAndDescendants(element))
                {
                    if (!ValidateAndUpdateElement(node))
                    {
                        if (isValid && focusFirstInvalid && node is IInputElement inputElement)
                        {
                            Keyboard.Focus(inputElement);
                        }

                        isValid = false;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Reads the bound value of the property from its source again.
        /// </summary>
        public static void UpdateBinding(DependencyObject target, DependencyProperty property)
        {
            BindingOperations.GetBindingExpressionBase(target, property)?.UpdateTarget();
        }

        /// <summary>
        /// The nearest ancestor of type T (visual tree, else logical tree); null when there is none.
        /// </summary>
        public static T FindParent<T>(this DependencyObject child) where T : class
        {
            for (var parent = GetParent(child); parent != null; parent = GetParent(parent))
            {
                if (parent is T found)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// The element itself or its nearest visual ancestor of type T; null when there is none.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject child) where T : class
        {
            for (var current = child; current != null; current = current is Visual ? VisualTreeHelper.GetParent(current) : null)
            {
                if (current is T found)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// The data context of type T of the element or its nearest ancestor that has one.
        /// </summary>
        public static T FindDataContextParent<T>(this DependencyObject child) where T : class
        {
            for (var current = child; current != null; current = GetParent(current))
            {
                if (current is FrameworkElement { DataContext: T dataContext })
                {
                    return dataContext;
                }
            }

            return null;
        }

        /// <summary>
        /// The first data context of type T under the element (the element's own included).
        /// </summary>
        public static T FindDataContextChild<T>(this DependencyObject parent) where T : class
        {
            return SelfAndDescendants(parent).OfType<FrameworkElement>().Select(e => e.DataContext).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The first descendant of type T named childName (any name when it is null).
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName = null) where T : DependencyObject
        {
            return Descendants(parent).OfType<T>()
                                      .FirstOrDefault(child => childName == null || (child as FrameworkElement)?.Name == childName);
        }

        public static T FindVisualChild<T>(this DependencyObject parent) where T : class
        {
            return Descendants(parent).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The first descendant of type T whose data context is dataContext.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject parent, object dataContext) where T : class
        {
            return Descendants(parent).Where(child => child is FrameworkElement element && Equals(element.DataContext, dataContext))
                                      .OfType<T>()
                                      .FirstOrDefault();
        }

        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            return Descendants(parent).OfType<T>();
        }

        /// <summary>
        /// The visual children of type T: the whole subtree when recursive, else the direct children only.
        /// </summary>
        public static IEnumerable<T> GetChildren<T>(this DependencyObject parent, bool recursive = true) where T : DependencyObject
        {
            if (recursive)
            {
                return FindVisualChildren<T>(parent);
            }

            return Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(parent)).Select(i => VisualTreeHelper.GetChild(parent, i)).OfType<T>();
        }

        /// <summary>
        /// Adds every element of searchType under parent (and parent itself when rootIncluded) to
        /// result.
        /// </summary>
        public static void FindAllChildrenOfType(DependencyObject parent, IList<DependencyObject> result, bool rootIncluded, Type searchType)
        {
            var elements = rootIncluded ? SelfAndDescendants(parent) : Descendants(parent);
            foreach (var element in elements.Where(searchType.IsInstanceOfType))
            {
                result.Add(element);
            }
        }

        /// <summary>
        /// The data item whose container is under the point; null over no item.
        /// </summary>
        public static object GetBoundItemFromPoint(ItemsControl itemsControl, Point point)
        {
            if (itemsControl.InputHitTest(point) is not DependencyObject hit)
            {
                return null;
            }

            var container = itemsControl.ContainerFromElement(hit);
            if (container == null)
            {
                return null;
            }

            var item = itemsControl.ItemContainerGenerator.ItemFromContainer(container);
            return item == DependencyProperty.UnsetValue ? null : item;
        }

        /// <summary>
        /// The tree view item under the point; null over no item.
        /// </summary>
        public static TreeViewItem GetItemFromPoint(ItemsControl treeView, Point point)
        {
            return treeView.InputHitTest(point) is DependencyObject hit ? FindVisualParent<TreeViewItem>(hit) : null;
        }

        /// <summary>
        /// The element named name in the data template that presents the container's content.
        /// </summary>
        public static object GetDataTemplateObject(DependencyObject container, string name)
        {
            var presenter = SelfAndDescendants(container).OfType<ContentPresenter>().FirstOrDefault();
            return presenter?.ContentTemplate?.FindName(name, presenter);
        }

        private static bool ValidateAndUpdateElement(DependencyObject element)
        {
            var isValid = true;
            var localValues = element.GetLocalValueEnumerator();
            while (localValues.MoveNext())
            {
                var expression = BindingOperations.GetBindingExpressionBase(element, localValues.Current.Property);
                if (expression == null)
                {
                    continue;
                }

                expression.UpdateSource();
                isValid &= !expression.HasError;
            }

            return isValid && !Validation.GetHasError(element);
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            var parent = child is Visual || child is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(child) : null;
            return parent ?? LogicalTreeHelper.GetParent(child);
        }

        private static IEnumerable<DependencyObject> SelfAndDescendants(DependencyObject root)
        {
            yield return root;
            foreach (var descendant in Descendants(root))
            {
                yield return descendant;
            }
        }

        /// <summary>
        /// The first element below parent (depth first) that matches; the branch under an element that
        /// skipBranch accepts is not searched. Null when there is none, or when parent is null.
        /// </summary>
        public static UIElement FindChildWhere(this DependencyObject parent, Func<UIElement, bool> predicate, Func<UIElement, bool> skipBranch)
        {
            if (parent is not Visual && parent is not System.Windows.Media.Media3D.Visual3D)
            {
                return null;
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is UIElement element)
                {
                    if (skipBranch(element))
                    {
                        continue;
                    }

                    if (predicate(element))
                    {
                        return element;
                    }
                }

                var found = FindChildWhere(child, predicate, skipBranch);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        private static IEnumerable<DependencyObject> Descendants(DependencyObject root)
        {
            if (root is not Visual && root is not System.Windows.Media.Media3D.Visual3D)
            {
                yield break;
            }

            var count = VisualTreeHelper.GetChildrenCount(root);
            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(root, i);
                yield return child;
                foreach (var descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
