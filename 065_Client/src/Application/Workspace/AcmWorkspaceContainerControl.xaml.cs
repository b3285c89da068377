/*
 * Keeps UpdateableMaximumHeight at the control's current ActualHeight minus a fixed 300-unit
 * margin, never below zero. The value is computed once on load and then again on every later
 * ActualHeight change, through a listener registered on load and released on unload.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Client.Common.UI.UIHelpers;

namespace Client.Application.Workspace
{
    /// <summary>
    /// Interaction logic for AcmWorkspaceContainerControl.xaml
    /// </summary>
    public partial class AcmWorkspaceContainerControl
    {
        /// <summary>
        /// Margin subtracted from the rendered height to get the bindable maximum height.
        /// </summary>
        private const int ChangeOfHeight = 300;
        public static readonly DependencyProperty UpdateableMaximumHeightProperty =
            DependencyProperty.Register(nameof(UpdateableMaximumHeight), typeof(double),
                typeof(AcmWorkspaceContainerControl));
        
        /// <summary>
        /// Holds the ActualHeight subscription, so the same listener that registers it on load can
        /// drop it on unload.
        /// </summary>
        private readonly DependencyPropertyListener propertyListener = new DependencyPropertyListener();

        public AcmWorkspaceContainerControl()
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
            UpdateUpdateableMaximumHeight();

            // The value is set once before subscribing, because the listener only reacts to later
            // changes and the first layout height would otherwise be missed.
            propertyListener.Register(this, ActualHeightProperty,
                (o, eventArgs) => { UpdateUpdateableMaximumHeight(); });
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Drops the ActualHeight subscription so an unloaded control stops recomputing until
            // it loads again.
            propertyListener.UnregisterAll();
        }

        private void UpdateUpdateableMaximumHeight()
        {
            var height = ActualHeight - ChangeOfHeight;
            // Clamps to zero, so a control shorter than the margin gets no negative height: 800
            // gives 500, while 250 gives -50 and then 0.
            height = height > 0 ? height : 0;
            UpdateableMaximumHeight = height;
        }
    }
}
