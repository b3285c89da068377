using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Telvonex.UI.Modules.Muc
{
    /// <summary>
    /// Multi-unit configuration: edits a property on several items at once. A property reads as the items' common
    /// value, or as its difference marker when the items differ; setting it sets it on every item. A property is
    /// dirty once set (from the start when registered in add mode).
    /// </summary>
    public class Muc<T>
    {
        private readonly List<T> items;
        private readonly Action<string> propertyChanged;
        private readonly Dictionary<string, string> differenceMarkers = new Dictionary<string, string>();
        private readonly HashSet<string> dirtyProperties = new HashSet<string>();

        public Muc(IEnumerable<T> items, Action<string> propertyChanged)
        {
            this.items = items.ToList();
            this.propertyChanged = propertyChanged;
        }

        public IEnumerable<T> Items => items;

        public void Register<TValue>(Expression<Func<T, TValue>> property, bool isAddMode, string differenceMarker)
        {
            var name = GetProperty(property).Name;
            differenceMarkers[name] = differenceMarker;
            if (isAddMode)
            {
                dirtyProperties.Add(name);
            }
        }

        public TValue Property<TValue>(Expression<Func<T, TValue>> property)
        {
            if (TryGetCommonValue(property, out var value))
            {
                return value;
            }

            return differenceMarkers.TryGetValue(GetProperty(property).Name, out var marker) && marker is TValue markerValue ? markerValue : default;
        }

        public string Property<TValue>(Expression<Func<T, TValue>> property, Func<TValue, string> format)
        {
            if (TryGetCommonValue(property, out var value))
            {
                return format(value);
            }

            return differenceMarkers.TryGetValue(GetProperty(property).Name, out var marker) ? marker : null;
        }

        public void Property<TValue>(Expression<Func<T, TValue>> property, TValue value)
        {
            var propertyInfo = GetProperty(property);
            foreach (var item in items)
            {
                propertyInfo.SetValue(item, value);
            }

            dirtyProperties.Add(propertyInfo.Name);
            propertyChanged?.Invoke(propertyInfo.Name);
        }

        /// <summary>
        /// Sets the property from its text; the difference marker (the items left as they are) sets nothing.
        /// </summary>
        public void Property<TValue>(Expression<Func<T, TValue>> property, string text, Func<string, TValue> parse)
        {
            if (differenceMarkers.TryGetValue(GetProperty(property).Name, out var marker) && marker != null && text == marker)
            {
                return;
            }

            Property(property, parse(text));
        }

        public bool IsDirty<TValue>(Expression<Func<T, TValue>> property)
        {
            return dirtyProperties.Contains(GetProperty(property).Name);
        }

        private bool TryGetCommonValue<TValue>(Expression<Func<T, TValue>> property, out TValue value)
        {
            var getter = property.Compile();
            var values = items.Select(getter).Distinct().Take(2).ToList();
            value = values.Count == 1 ? values[0] : default;
            return values.Count == 1;
        }

        private static PropertyInfo GetProperty<TValue>(Expression<Func<T, TValue>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return (PropertyInfo)((MemberExpression)body).Member;
        }
    }
}
