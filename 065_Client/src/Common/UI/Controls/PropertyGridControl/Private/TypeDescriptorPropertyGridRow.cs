/*
 * Turns one property of an object, as described by a PropertyDescriptor, into a property grid row.
 * Name, display name, type and read-only state come straight from the descriptor, and Value reads
 * and writes the live instance through it.
 */
using System;
using System.ComponentModel;

namespace Client.Common.UI.Controls.PropertyGridControl.Private
{
	internal class TypeDescriptorPropertyGridRow : IPropertyGridRow
	{
		private readonly object instance;
		private readonly PropertyDescriptor propertyDescriptor;

		public TypeDescriptorPropertyGridRow(object instance, PropertyDescriptor propertyDescriptor)
		{
			this.instance = instance;
			this.propertyDescriptor = propertyDescriptor;
		}

		public string DisplayName { get { return propertyDescriptor.DisplayName; } }

		public object Value
		{
			get { return propertyDescriptor.GetValue(instance); }

			set { propertyDescriptor.SetValue(instance, value); }
		}

		public string Name { get { return propertyDescriptor.Name; } }

		/// <summary>
		/// Rows built from a descriptor are never optional.
		/// </summary>
		public bool IsOptional { get { return false; } }

		public bool IsReadOnly { get { return propertyDescriptor.IsReadOnly; } }

		public Type PropertyType { get { return propertyDescriptor.PropertyType; } }

		/// <summary>
		/// These two flags are plain state set from outside, not taken from the descriptor.
		/// </summary>
		public bool IsEnabled { get; set; }

		public bool HasErrors { get; set; }
	}
}
