using System.Windows;
using System.Windows.Interactivity;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A behaviour attached to one element: Initialize runs when it is attached and again when its
    /// element loads after unloading, Uninitialize when the element unloads or the behaviour is
    /// detached, once for each Initialize. It is a behaviour of the interactivity library, so XAML attaches it in
    /// i:Interaction.Behaviors (xmlns:i="http://schemas.microsoft.com/expression/2010/interactivity").
    /// </summary>
    public abstract class BehaviorBase<T> : Behavior<T> where T : DependencyObject
    {
        private bool isInitialized;

        public new T AssociatedObject => base.AssociatedObject;

        protected override void OnAttached()
        {
            if (this.AssociatedObject is FrameworkElement element)
            {
                element.Loaded += (s, e) => this.SetInitialized(true);
                element.Unloaded += (s, e) => this.SetInitialized(false);
            }

            this.SetInitialized(true);
        }

        protected override void OnDetaching()
        {
            this.SetInitialized(false);
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void Uninitialize()
        {
        }

        private void SetInitialized(bool initialized)
        {
            // An element that never unloads keeps its setup until the behaviour is detached.
            if (this.isInitialized == initialized || this.AssociatedObject == null)
            {
                return;
            }

            this.isInitialized = initialized;
            if (initialized)
            {
                this.Initialize();
            }
            else
            {
                this.Uninitialize();
            }
        }
    }
}
