using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Calls a handler when a named property of an <see cref="INotifyPropertyChanged"/> source changes. The source is
    /// listened to through a weak event, so the observer does not keep its owner alive.
    /// </summary>
    public class PropertyObserver<TPropertySource> : IWeakEventListener
        where TPropertySource : INotifyPropertyChanged
    {
        private readonly WeakReference sourceReference;
        private readonly Dictionary<string, Action<TPropertySource>> handlers = new Dictionary<string, Action<TPropertySource>>();

        public PropertyObserver(TPropertySource propertySource)
        {
            if (propertySource == null)
            {
                throw new ArgumentNullException(nameof(propertySource));
            }

            sourceReference = new WeakReference(propertySource);
        }

        /// <summary>
        /// Calls the handler whenever the property changes; a second registration of the property replaces the first.
        /// </summary>
        public PropertyObserver<TPropertySource> RegisterHandler(Expression<Func<TPropertySource, object>> expression, Action<TPropertySource> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            var source = GetSource();
            if (source != null)
            {
                var propertyName = GetPropertyName(expression);
                if (!handlers.ContainsKey(propertyName))
                {
                    PropertyChangedEventManager.AddListener(source, this, propertyName);
                }

                handlers[propertyName] = handler;
            }

            return this;
        }

        public PropertyObserver<TPropertySource> UnregisterHandler(Expression<Func<TPropertySource, object>> expression)
        {
            var propertyName = GetPropertyName(expression);
            if (handlers.Remove(propertyName))
            {
                var source = GetSource();
                if (source != null)
                {
                    PropertyChangedEventManager.RemoveListener(source, this, propertyName);
                }
            }

            return this;
        }

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType != typeof(PropertyChangedEventManager))
            {
                return false;
            }

            var propertyName = ((PropertyChangedEventArgs)e).PropertyName;
            var source = (TPropertySource)sender;

            // An empty name means every property changed.
            if (string.IsNullOrEmpty(propertyName))
            {
                foreach (var handler in new List<Action<TPropertySource>>(handlers.Values))
                {
                    handler(source);
                }
            }
            else if (handlers.TryGetValue(propertyName, out var handler))
            {
                handler(source);
            }

            return true;
        }

        private TPropertySource GetSource()
        {
            return (TPropertySource)sourceReference.Target;
        }

        private static string GetPropertyName(Expression<Func<TPropertySource, object>> expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            if (body is MemberExpression member)
            {
                return member.Member.Name;
            }

            throw new ArgumentException("The expression must name a property of the source", nameof(expression));
        }
    }
}
