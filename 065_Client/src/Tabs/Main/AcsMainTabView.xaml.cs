using System;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.AlarmsAndTasks;
using Client.Common.Reconnection;
using Client.Common.UI.UIHelpers;

namespace Client.Tabs.Main
{
    /// <summary>
    /// Interaction logic for AcsMainTabView.xaml
    /// </summary>
    public partial class AcsMainTabView
    {
        // Maximum Height of update panel whichh sits on top of player control is visible to 300px
        // The width of it also changes based on the ratio provided (16:9 etc)
        private const int ChangeOfHeight = 300;
        readonly DependencyPropertyListener propertyListener = new DependencyPropertyListener();
        /// <summary>
        /// Registered as "UpdateableMaximumHeight", the name bindings use, rather than the field's
        /// spelling.
        /// </summary>
        public static readonly DependencyProperty UpdateableMaximumHeightProperty = DependencyProperty.Register("UpdateableMaximumHeight", typeof(Double), typeof(AcsMainTabView));
        public AcsMainTabView()
        {
            InitializeComponent();
        }

        public Double UpdateableMaximumHeight
        {
            get => (double)GetValue(UpdateableMaximumHeightProperty);
            set => SetValue(UpdateableMaximumHeightProperty, value);
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateUpdateableMaximumHeight();

            // Recomputed whenever ActualHeight changes. The listener is removed in OnUnloaded.
            propertyListener.Register( this, ActualHeightProperty, delegate
           {
               UpdateUpdateableMaximumHeight();
           });
        }

        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            propertyListener.UnregisterAll();
        }

        void UpdateUpdateableMaximumHeight()
        {
            // Example: an ActualHeight of 1000 gives 700. Any height up to 300 gives 0, so the
            // value is never negative.
            double height = ActualHeight - ChangeOfHeight;
            height = height > 0 ? height : 0;
            UpdateableMaximumHeight = height;
        }

    }
}
