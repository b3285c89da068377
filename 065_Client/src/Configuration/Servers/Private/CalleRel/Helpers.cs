using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Client.Configuration.Servers.Private.CalleRel
{
    /// <summary>
    /// A set of useful helper methods for finding elements in
    /// WPF/Silverlight visual trees.
    /// </summary>
    public static class Helpers
    {
        // --------------------------------------------------------------------
        // Private methods

        /// <summary>
        /// Retrieves the first element of the visual tree the specified helper matches when
        /// traversing down the tree.
        /// </summary>
        /// <param name="parent">Element from where the search begins</param>
        /// <param name="helper">Helper object used to test if the element is a match</param>
        /// <returns>The element in question or null if no matching element is found</returns>
        static FrameworkElement SingleFindDownInTree(Visual parent, IFinderMatchVisualHelper helper)
        {
            // Forcing StopAfterFirst makes the recursive walk return as soon as one match is in
            // the list, so the list holds at most one element here.
            helper.StopAfterFirst = true;
            IList<FrameworkElement> lst = FindDownInTree(parent, helper);
            FrameworkElement temp = null;

            // An empty list means no descendant matched, so null is returned.
            if (lst.Count > 0)
            {
                temp = lst[0];
            }

            return temp;
        }

        /// <summary>
        /// Retrieves the first element of the visual tree the specified helper matches when
        /// traversing up the tree.
        /// </summary>
        /// <param name="parent">Element from where the search begins</param>
        /// <param name="helper">Helper object used to test if the element is a match</param>
        /// <returns>The element in question or null if no matching element is found</returns>
        static FrameworkElement SingleFindInTree(Visual parent, IFinderMatchVisualHelper helper)
        {
            // The upward walk checks the start element itself first, so with StopAfterFirst set a
            // matching start element is returned without climbing.
            helper.StopAfterFirst = true;
            IList<FrameworkElement> lst = FindInTree(parent, helper);
            FrameworkElement temp = null;

            if (lst.Count > 0)
            {
                temp = lst[0];
            }

            return temp;
        }

        /// <summary>
        /// Retrieves all elements of the visual tree the specified helper matches when
        /// traversing down the tree.
        /// </summary>
        /// <param name="parent">Element from where the search begins</param>
        /// <param name="helper">Helper object used to test if the element is a match</param>
        /// <returns>The elements that were found</returns>
        static IList<FrameworkElement> FindDownInTree(Visual parent, IFinderMatchVisualHelper helper)
        {
            IList<FrameworkElement> lst = new List<FrameworkElement>();
            // Passing null as ignore means no child is skipped during the downward walk.
            FindDownInTree(lst, parent, null, helper);
            return lst;
        }

        /// <summary>
        /// Retrieves all elements of the visual tree the specified helper matches when
        /// traversing up the tree.
        /// </summary>
        /// <param name="parent">Element from where the search begins</param>
        /// <param name="helper">Helper object used to test if the element is a match</param>
        /// <returns>The elements that were found</returns>
        static IList<FrameworkElement> FindInTree(Visual parent, IFinderMatchVisualHelper helper)
        {
            IList<FrameworkElement> lst = new List<FrameworkElement>();
            // The walk begins at parent itself, so parent can be its own match.
            FindUpInTree(lst, parent, null, helper);
            return lst;
        }

        /// <summary>
        /// Recursive method to help find elements in the visual tree.
        /// </summary>
        /// <param name="lst">Prepopulated list of elements found</param>
        /// <param name="parent">Element to start the search from</param>
        /// <param name="ignore">Element that was previously visited</param>
        /// <param name="helper">Helper object used to test if the element is a match</param>
        static void FindDownInTree(IList<FrameworkElement> lst, DependencyObject parent, DependencyObject ignore, 
            IFinderMatchVisualHelper helper)
        {
            // The child count is read again on each pass, so children created by ApplyTemplate on
            // an earlier child don't shift this loop's indices.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                // The check before the child is visited stops siblings from being searched once a
                // deeper recursive call has already found a match.
                if ((lst.Count > 0) && helper.StopAfterFirst)
                {
                    break;
                }

                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                // Applying the template first builds the control's template children, so the
                // recursion can descend into them even before the element has been laid out.
                if (child is FrameworkElement)
                {
                    (child as FrameworkElement).ApplyTemplate();
                }

                // A child that matches is still descended into below unless the search stops, so
                // nested matches are collected in depth-first order.
                if (helper.DoesMatch(child))
                {
                    // DoesMatch can accept a non-FrameworkElement, in which case the as cast adds
                    // null to the list.
                    lst.Add(child as FrameworkElement);
                }

                if ((lst.Count > 0) && helper.StopAfterFirst)
                {
                    break;
                }

                if (child != ignore)
                {
                    FindDownInTree(lst, child, ignore, helper);
                }
            }
        }

        /// <summary>
        /// Recursive method to help find elements in the visual tree.
        /// </summary>
        /// <param name="lst">Prepopulated list of elements found</param>
        /// <param name="parent">Element to start the search from</param>
        /// <param name="ignore">Element that was previously visited</param>
        /// <param name="helper">Helper object used to test if the element is a match</param>
        static void FindUpInTree(IList<FrameworkElement> lst, Visual parent, Visual ignore, IFinderMatchVisualHelper helper)
        {
            // Here the start element is tested before any ancestor, unlike the downward search,
            // which never tests its own start.
            if (helper.DoesMatch(parent))
            {
                lst.Add(parent as FrameworkElement);
            }

            if ((lst.Count > 0) && helper.StopAfterFirst)
            {
                return;
            }

            // Only FrameworkElement exposes Parent and TemplatedParent, so the climb ends at any
            // other Visual.
            FrameworkElement element = parent as FrameworkElement;
            if (element != null)
            {
                // The logical Parent is tried first; elements created by a template often have
                // none, so TemplatedParent is the fallback.
                FrameworkElement temp = element.Parent as FrameworkElement;

                // The self-reference check prevents an endless recursion if an element reports
                // itself as its parent.
                if ((temp == null) || (temp == element))
                {
                    temp = element.TemplatedParent as FrameworkElement;
                }

                if ((temp != null) && (temp != element))
                {
                    FindUpInTree(lst, temp, element, helper);
                }
            }
        }

        // --------------------------------------------------------------------
        // Public methods

        /// <summary>
        /// Retrieves the first element of the visual tree that is of any of the specified types
        /// when traversing down the tree.
        /// </summary>
        /// <param name="parent">Element from where the search begins</param>
        /// <param name="ty">Required type of the element</param>
        /// <returns>The element in question or null if no matching element is found</returns>
        public static FrameworkElement FindElementOfType(Visual parent, Type ty)
        {
            // The type test accepts subclasses, because IsInstanceOfType also matches derived
            // types.
            return SingleFindDownInTree(parent, new FinderMatchType(ty));
        }

        /// <summary>
        /// Retrieves the first element of the visual tree that is of any of the specified types
        /// when traversing up the tree.
        /// </summary>
        /// <param name="parent">Element from where the search begins</param>
        /// <param name="ty">Required type of the element</param>
        /// <returns>The element in question or null if no matching element is found</returns>
        public static FrameworkElement FindElementOfTypeUp(Visual parent, Type ty)
        {
            return SingleFindInTree(parent, new FinderMatchType(ty));
        }

        /// <summary>
        /// Retrieves the focused element of the visual tree 
        /// </summary>
        /// <param name="parent">Element from where the search begins</param>
        /// <returns>The element in question or null if no element is found</returns>
        public static FrameworkElement FindFocusedElement(Visual parent)
        {
            // Descendants of parent are searched first; if none is focused, the start element and
            // its ancestors are tested.
            return SingleFindDownInTree(parent, new FinderMatchFocused())
                ?? SingleFindInTree(parent, new FinderMatchFocused());
        }

        /// <summary>
        /// Retrieves the ItemsHost element of the visual tree 
        /// </summary>
        /// <param name="parent">Element from where the search begins</param>
        /// <returns>The element in question or null if no element is found</returns>
        public static FrameworkElement FindItemsHost(Visual parent)
        {
            // This returns the first Panel whose IsItemsHost is true, which is the panel an
            // ItemsControl uses to lay out its items.
            return SingleFindDownInTree(parent, new FinderMatchItemHost());
        }

        /// <summary>
        /// Retrieves the first visual element of the visual tree with the specified name 
        /// when traversing down the tree.
        /// </summary>
        /// <param name="parent">Element from where the search begins</param>
        /// <param name="elementName">Required name of the element</param>
        /// <returns>The element in question or null if no matching element is found</returns>
        public static FrameworkElement FindVisualElement(Visual parent, string elementName)
        {
            return SingleFindDownInTree(parent, new FinderMatchName(elementName));
        }

        /// <summary>
        /// Retrieves the first visual element of the visual tree with the specified name 
        /// when traversing up the tree.
        /// </summary>
        /// <param name="parent">Element from where the search begins</param>
        /// <param name="elementName">Required name of the element</param>
        /// <returns>The element in question or null if no matching element is found</returns>
        public static FrameworkElement FindVisualElementUp(Visual parent, string elementName)
        {
            return SingleFindInTree(parent, new FinderMatchName(elementName));
        }

        // --------------------------------------------------------------------
        // Private classes and interfaces

        /// <summary>
        /// Interface describing classes that determine whether or not an element of the
        /// visual tree just being visited should be included in the search results.
        /// </summary>
        interface IFinderMatchVisualHelper
        {
            /// <summary>
            /// Whether or not the search stops after the first match
            /// </summary>
            bool StopAfterFirst { get; set; }

            /// <summary>
            /// Whether or not the supplied element is valid match during a search of the visual tree
            /// </summary>
            /// <param name="item">Visual tree element being visited</param>
            /// <returns>True if the visited element should be included in the search criteria, false otherwise</returns>
            bool DoesMatch(DependencyObject item);
        }

        /// <summary>
        /// Searcher class that determines if an element is considered a match during a
        /// search of the visual tree based on the element type.
        /// </summary>
        class FinderMatchType : IFinderMatchVisualHelper
        {
            /// <summary>
            /// Type of element that should be searched for
            /// </summary>
            Type _ty;
            /// <summary>
            /// Defaults to false, so a FinderMatchType built with one argument collects every match
            /// unless a caller sets this.
            /// </summary>
            bool _stopafterfirst;

            /// <summary>
            /// Initializes a new instance of the FinderMatchType class.
            /// </summary>
            /// <param name="ty">Type of element that should be searched for</param>
            public FinderMatchType(Type ty)
            {
                _ty = ty;
            }

            public FinderMatchType(Type ty, bool StopAfterFirst)
            {
                _ty = ty;
                _stopafterfirst = StopAfterFirst;
            }

            #region IFinderMatchVisualHelper Members

            public bool StopAfterFirst
            {
                get
                {
                    return _stopafterfirst;
                }
                set
                {
                    _stopafterfirst = value;
                }
            }

            /// <summary>
            /// Whether or not the supplied element is valid match during a search of the visual tree,
            /// which is whether or not it is of the required type.
            /// </summary>
            /// <param name="item">Visual tree element being visited</param>
            /// <returns>True if the visited element matches the type required</returns>
            public bool DoesMatch(DependencyObject item)
            {
                return _ty.IsInstanceOfType(item);
            }

            #endregion
        }

        /// <summary>
        /// Searcher class that determines if an element is considered a match during a
        /// search of the visual tree based on the element name.
        /// </summary>
        class FinderMatchName : IFinderMatchVisualHelper
        {
            /// <summary>
            /// Name of element that should be searched for
            /// </summary>
            string _name = "";

            /// <summary>
            /// Initializes a new instance of the FinderMatchName class.
            /// </summary>
            /// <param name="name">Name of element that should be searched for</param>
            public FinderMatchName(string name)
            {
                _name = name;
            }

            #region IFinderMatchVisualHelper Members

            /// <summary>
            /// Always true and the setter ignores the value, so name searches return at most one
            /// element whatever the caller asks.
            /// </summary>
            public bool StopAfterFirst
            {
                get
                {
                    return true;
                }
                set
                {
                }
            }

            /// <summary>
            /// Whether or not the supplied element is valid match during a search of the visual tree,
            /// which is whether or not it is the required name.
            /// </summary>
            /// <param name="item">Visual tree element being visited</param>
            /// <returns>True if the visited element matches the name required</returns>
            public bool DoesMatch(DependencyObject item)
            {
                bool retVal = false;

                // Elements without a name have an empty Name, so an empty search name matches the
                // first unnamed FrameworkElement.
                if (item is FrameworkElement
                    && (item as FrameworkElement).Name == _name)
                {
                    retVal = true;
                }

                return retVal;
            }

            #endregion
        }

        class FinderMatchFocused : IFinderMatchVisualHelper
        {
            #region IFinderMatchVisualHelper Members

            /// <summary>
            /// Like the name matcher, this is fixed to stop at the first match.
            /// </summary>
            public bool StopAfterFirst
            {
                get
                {
                    return true;
                }
                set
                {
                }
            }

            public bool DoesMatch(DependencyObject item)
            {
                bool retVal = false;

                if (item is FrameworkElement
                    && (item as FrameworkElement).IsFocused)
                {
                    retVal = true;
                }

                return retVal;
            }

            #endregion
        }

        class FinderMatchItemHost : IFinderMatchVisualHelper
        {
            #region IFinderMatchVisualHelper Members

            public bool StopAfterFirst
            {
                get
                {
                    return true;
                }
                set
                {
                }
            }

            /// <summary>
            /// Only Panel has IsItemsHost, so other element types never match.
            /// </summary>
            public bool DoesMatch(DependencyObject item)
            {
                bool retVal = false;

                if (item is System.Windows.Controls.Panel
                    && (item as System.Windows.Controls.Panel).IsItemsHost)
                {
                    retVal = true;
                }

                return retVal;
            }

            #endregion
        }
    }
}
