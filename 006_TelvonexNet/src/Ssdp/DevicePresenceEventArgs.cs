using System;
using System.Xml.Linq;

namespace Telvonex.Net.Ssdp
{
    /// <summary>
	/// An <see cref="EventArgs"/> derived class tied to the <see cref="SsdpDevice"/>.DevicePresenceChange event.
	/// </summary>
	public class DevicePresenceEventArgs : EventArgs
	{
		/// <summary>
		/// Both values are stored as given, without null checks.
		/// </summary>
		public DevicePresenceEventArgs (SsdpDevice device,XDocument description)
        {
			Device = device;
			Description = description;
		}

		/// <summary>
		/// An XML description of the device broadcast the event.
		/// </summary>
		public XDocument Description {
			get;
			private set;
		}

		/// <summary>
		/// The Device object broadcating the event.
		/// </summary>
		public SsdpDevice Device {
			get;
			private set;
		}
	}

}
