// Stand-in for Microsoft.Xaml.Behaviors.Wpf: base of triggers that run their actions.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;

#if INTERACTIVITY
namespace System.Windows.Interactivity
#else
namespace Microsoft.Xaml.Behaviors
#endif
{
    public abstract class TriggerAction : Animatable, IAttachedObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class TriggerBase : Animatable, IAttachedObject
    {
        private readonly List<TriggerAction> actions = new List<TriggerAction>();

        public DependencyObject AssociatedObject { get; private set; }

        public IList<TriggerAction> Actions => actions;

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            actions.ForEach(a => a.Attach(dependencyObject));
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            actions.ForEach(a => a.Detach());
            AssociatedObject = null;
        }

        protected void InvokeActions(object parameter)
        {
            actions.ForEach(a => a.CallInvoke(parameter));
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
