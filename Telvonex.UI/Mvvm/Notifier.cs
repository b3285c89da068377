using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Light property-changed base for data objects that are not view models: values kept by name, and
    /// PropertyChanged raised only when a value differs.
    /// </summary>
    public abstract class Notifier : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The name of the calling property, for the Get/Set calls that name it: Get&lt;T&gt;(PropertyName()).</summary>
        protected static string PropertyName([CallerMemberName] string propertyName = null)
        {
            return propertyName;
        }

        protected T Get<T>([CallerMemberName] string propertyName = null)
        {
            return this.values.TryGetValue(propertyName, out var value) && value is T typed ? typed : default(T);
        }

        protected bool Set<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (this.values.TryGetValue(propertyName, out var old) ? EqualityComparer<T>.Default.Equals((T)old, value) : EqualityComparer<T>.Default.Equals(default(T), value))
            {
                this.values[propertyName] = value;
                return false;
            }

            this.values[propertyName] = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }

        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }

        protected bool Set<T>(Expression<Func<T>> property, T value)
        {
            return this.Set(value, GetPropertyName(property));
        }

        protected T Property<T>(Expression<Func<T>> property)
        {
            return this.Get<T>(GetPropertyName(property));
        }

        protected bool Property<T>(Expression<Func<T>> property, T value)
        {
            return this.Set(value, GetPropertyName(property));
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            this.PropertyChanged?.Invoke(this, e);
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            this.OnPropertyChanged(GetPropertyName(property));
        }

        /// <summary>Every property changed (empty name).</summary>
        protected void OnPropertiesChanged()
        {
            this.OnPropertyChanged(string.Empty);
        }

        /// <summary>Every property changed (empty name), as ViewModelBase does.</summary>
        protected void NotifyAllPropertiesChanged()
        {
            this.OnPropertyChanged(string.Empty);
        }

        /// <summary>Each named property changed.</summary>
        protected void OnPropertiesChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                this.OnPropertyChanged(propertyName);
            }
        }

        protected static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
