/*
 * Holds one address set (address, subnet mask and default router) as change-notifying strings. It
 * also raises its own event, with the old and new values, whenever IPAddress is assigned;
 * NetworkSettings listens to that event.
 */
using System;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Management.AssignIP.Data
{
	public class IPProperties : Notifier, ICloneable
	{
		public event RoutedPropertyChangedEventHandler<string> OnIPAddressChanged;

		public string IPAddress
		{
			get { return Get<string>(); }
			set
			{
				// The old value is read before Set so the event can report it. The event fires on
				// every assignment, even when the value is unchanged.
				var oldValue = IPAddress;
				Set(value);
				OnIPAddressChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<string>(oldValue, value));
			}
		}

		public string SubnetMask
		{
			get { return Get<string>(); }
			set { Set(value); }
		}

		public string DefaultRouter
		{
			get { return Get<string>(); }
			set { Set(value); }
		}

		#region ICloneable Members

		public object Clone()
		{
			// Assigning IPAddress here raises the new object's event, but nothing can have
			// subscribed to it yet.
			return new IPProperties { IPAddress = IPAddress, DefaultRouter = DefaultRouter, SubnetMask = SubnetMask };
		}

		#endregion ICloneable Members
	}
}
