/*
 * Attached to a Popup, this caps the popup's MaxHeight each time it opens. The cap comes from the
 * height of an ancestor Grid named by ElementReferenceName, or from the height of OwnerWindow when
 * no such Grid is found.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;

namespace Client.Common.UI.Controls.CameraList.Private
{
    public class PopupMaxHeightBehavior : BehaviorBase<Popup>
    {
        /// <summary>
        /// This is subtracted from the found Grid's height. It is not applied to the OwnerWindow
        /// fallback.
        /// </summary>
        private const double WorkspacePanelHeight = 87.0;

        public static readonly DependencyProperty ElementReferenceNameProperty =
            DependencyProperty.Register("ElementReferenceName",
                typeof(string),
                typeof(PopupMaxHeightBehavior),
                new PropertyMetadata(null));

        public static readonly DependencyProperty OwnerWindowProperty =
            DependencyProperty.Register("OwnerWindow",
                typeof(Window),
                typeof(PopupMaxHeightBehavior),
                new PropertyMetadata(null));

        public Window OwnerWindow
        {
            get
            {
                return (Window) GetValue(OwnerWindowProperty);
            }
            set
            {
                SetValue(OwnerWindowProperty, value);
            }
        }

        public string ElementReferenceName
        {
            get
            {
                return (string) GetValue(ElementReferenceNameProperty);
            }
            set
            {
                SetValue(ElementReferenceNameProperty, value);
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.Opened += OnPopupOpened;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.Opened -= OnPopupOpened;
        }

        /// <summary>
        /// The cap is recomputed on every open, so a resize between opens is picked up. A matching
        /// Grid with ActualHeight 800 gives a MaxHeight of 713. With no match and a window 900
        /// high, MaxHeight is 900. The fallback needs OwnerWindow to be bound.
        /// </summary>
        private void OnPopupOpened(object sender, EventArgs e)
        {
            Grid grdElementBaseContainer = GetParentGrid(AssociatedObject.Parent.FindVisualParent<Grid>());
            AssociatedObject.MaxHeight = grdElementBaseContainer != null
                ? grdElementBaseContainer.ActualHeight - WorkspacePanelHeight
                : OwnerWindow.ActualHeight;
        }

        /// <summary>
        /// Climbs one Grid at a time through FindVisualParent, starting from the Grid above the
        /// popup's parent. Returns the first Grid whose Name equals ElementReferenceName, or null
        /// when the climb runs out.
        /// </summary>
        private Grid GetParentGrid(Grid grid)
        {
            while (grid != null && grid.Name != ElementReferenceName)
            {
                return GetParentGrid(grid.FindVisualParent<Grid>());
            }

            return grid;
        }
    }
}
