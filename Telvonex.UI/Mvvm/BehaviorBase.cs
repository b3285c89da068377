using System.Windows;
using System.Windows.Interactivity;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A behaviour attached to one element: Initialize runs when it is attached, Uninitialize when
    /// it is detached. It is a behaviour of the interactivity library, so XAML attaches it in
    /// i:Interaction.Behaviors (xmlns:i="http://schemas.microsoft.com/expression/2010/interactivity").
    /// </summary>
    public abstract class BehaviorBase<T> : Behavior<T> where T : DependencyObject
    {
        public new T AssociatedObject => base.AssociatedObject;

        protected override void OnAttached()
        {
            this.Initialize();
        }

        protected override void OnDetaching()
        {
            // Detach runs Uninitialize only for a behaviour that is attached.
            if (this.AssociatedObject != null)
            {
                this.Uninitialize();
            }
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void Uninitialize()
        {
        }
    }
}
