/*
 * Keeps the UpdateableMaximumHeight dependency property equal to this control's actual height
 * minus 300, never below zero, so it can be bound in the view. OnLoaded computes the value once
 * and then listens to ActualHeight to recompute it on each change. OnUnloaded removes that
 * listener, so each load registers a fresh one.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Common.UI.UIHelpers;

namespace Client.Tabs.Main
{
    public partial class AcmMainTabView : UserControl
    {
        public static readonly DependencyProperty UpdateableMaximumHeightProperty = DependencyProperty.Register("UpdateableMaximumHeight", typeof(double), typeof(AcmMainTabView));
        /// <summary>
        /// Amount subtracted from ActualHeight to get the maximum. For example, a height of 800
        /// gives 500.
        /// </summary>
        private const int ChangeOfHeight = 300;

        private readonly DependencyPropertyListener propertyListener = new DependencyPropertyListener();
        public AcmMainTabView()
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
            // The call above covers the height at load time. This listener covers later resizes
            // and stays registered until OnUnloaded calls UnregisterAll.
            propertyListener.Register(this, ActualHeightProperty, (o, eventArgs) => UpdateUpdateableMaximumHeight());
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            propertyListener.UnregisterAll();
        }

        private void UpdateUpdateableMaximumHeight()
        {
            var maximumHeight = ActualHeight - ChangeOfHeight;
            // Clamp to zero: an ActualHeight of 250 gives -50, which becomes 0.
            maximumHeight = maximumHeight > 0 ? maximumHeight : 0;
            UpdateableMaximumHeight = maximumHeight;
        }
    }
}
