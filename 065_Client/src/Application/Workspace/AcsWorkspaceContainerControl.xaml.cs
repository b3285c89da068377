/*
 * Exposes UpdateableMaximumHeight, which tracks the control's ActualHeight minus a fixed 300-unit
 * margin and is clamped at zero. The load handler computes it right away and then subscribes to
 * ActualHeight changes, so every resize recomputes it. The unload handler removes every
 * subscription held by the listener.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Client.Application.Workspace.Private;
using Client.Common.Reconnection;
using Client.Common.UI.UIHelpers;

namespace Client.Application.Workspace
{
    /// <summary>
    /// Interaction logic for AcsWorkspaceContainerControl.xaml
    /// </summary>
    public partial class AcsWorkspaceContainerControl
    {
        /// <summary>
        /// Amount taken off the rendered height before it is published as the maximum height.
        /// </summary>
        private const int ChangeOfHeight = 300;
        public static readonly DependencyProperty UpdateableMaximumHeightProperty =
            DependencyProperty.Register(nameof(UpdateableMaximumHeight), typeof(double),
                typeof(AcsWorkspaceContainerControl));
        
        /// <summary>
        /// One listener instance owns the ActualHeight registration, so the same instance must
        /// release it on unload.
        /// </summary>
        private readonly DependencyPropertyListener propertyListener = new DependencyPropertyListener();

        public AcsWorkspaceContainerControl()
        {
            InitializeComponent();
        }

        public double UpdateableMaximumHeight
        {
            get { return (double)GetValue(UpdateableMaximumHeightProperty); }
            set { SetValue(UpdateableMaximumHeightProperty, value); }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Computing before registering covers the height that already exists at load time,
            // since the callback only fires on later changes.
            UpdateUpdateableMaximumHeight();

            propertyListener.Register(this, ActualHeightProperty,
                (o, eventArgs) => { UpdateUpdateableMaximumHeight(); });
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Without this the listener would keep recomputing for a control that is no longer in
            // the tree.
            propertyListener.UnregisterAll();
        }

        private void UpdateUpdateableMaximumHeight()
        {
            var height = ActualHeight - ChangeOfHeight;
            // Negative results become zero, for example an ActualHeight of 900 gives 600, and 120
            // gives -180, which becomes 0.
            height = height > 0 ? height : 0;
            UpdateableMaximumHeight = height;
        }
    }
}
