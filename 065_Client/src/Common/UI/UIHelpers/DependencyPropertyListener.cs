using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Client.Common.UI.UIHelpers
{
    /// <summary>
    /// Listens to changes of dependency properties on given objects; UnregisterAll removes every listener
    /// registered so far, so the objects are not kept alive by the handlers.
    /// </summary>
    public class DependencyPropertyListener
    {
        private readonly List<(DependencyPropertyDescriptor Descriptor, DependencyObject Source, EventHandler Handler)> registrations =
            new List<(DependencyPropertyDescriptor, DependencyObject, EventHandler)>();

        public void Register(DependencyObject source, DependencyProperty property, EventHandler handler)
        {
            var descriptor = DependencyPropertyDescriptor.FromProperty(property, source.GetType());
            descriptor.AddValueChanged(source, handler);
            registrations.Add((descriptor, source, handler));
        }

        public void UnregisterAll()
        {
            foreach (var registration in registrations)
            {
                registration.Descriptor.RemoveValueChanged(registration.Source, registration.Handler);
            }

            registrations.Clear();
        }
    }
}
