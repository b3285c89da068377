using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A behaviour attached to one element: Initialize runs when it is attached, Uninitialize when
    /// it is detached.
    /// </summary>
    public abstract class BehaviorBase<T> : Animatable where T : DependencyObject
    {
        public T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, this.AssociatedObject))
            {
                return;
            }

            if (this.AssociatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached to another element.");
            }

            this.AssociatedObject = (T)dependencyObject;
            this.Initialize();
        }

        public void Detach()
        {
            if (this.AssociatedObject == null)
            {
                return;
            }

            this.Uninitialize();
            this.AssociatedObject = null;
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void Uninitialize()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(this.GetType());
        }
    }
}
