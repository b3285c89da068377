using System;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
using Client.Properties;

namespace Client.Management.RestorePoint
{
    /// <summary>
    /// One configuration entry of a restore point, optionally paired with the value currently on
    /// the device for a diff view.
    /// </summary>
    public class RestorePointItemViewModel : ViewModelBase, IFilterable
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public RestorePointItemViewModel(RestorePointItemIdDto id, string fullName, RestorePointItemTypeDto itemType, string value, string currentValue = null, bool isRecommended = true)
		{
			this.Id = id;
			this.FullName = fullName;
			this.ItemType = itemType;
			this.Value = value;
			this.CurrentValue = currentValue;
			this.IsRecommended = isRecommended;
		}

	    /// <summary>
		/// Represents the item's unique id.
		/// </summary>
		public RestorePointItemIdDto Id { get; private set; }

        /// <summary>
        /// Gets or sets the full name of the restore point item.
        /// </summary>
	    public string FullName
	    {
            get { return Get<string>(); }
            private set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    // A null or whitespace name is replaced by a placeholder, so FullName is never
                    // empty.
                    Set(Resources.RestorePointItemViewModel_EmptyName); // null/empty value can't be set
                    return;
                }

                Set(value);
            }
        }

        /// <summary>
        /// The value at the time of initialization.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// The value in the camera at the time of initialization.
        /// Used by diff and populated with null if not used.
        /// </summary>
        public string CurrentValue { get; private set; }

        /// <summary>
        /// Sets whether the item being conventionally configured.
        /// </summary>
        public bool IsRecommended { get; set; }

        public RestorePointItemTypeDto ItemType { get; private set; }

        /// <summary>
        /// Event for changed IsChecked value.
        /// </summary>
        public event EventHandler<EventArgs> IsCheckedChanged;

        /// <summary>
        /// Represenets whether the item is checked or not.
        /// </summary>
		public bool IsChecked
		{
			get => Get<bool>();
			set
			{
				// The old value is read before Set, so the event fires only on a real change, not
				// when the same value is assigned again.
				var oldValue = this.IsChecked;
				Set(value);

				if (oldValue != value)
				{
					this.OnIsCheckedChanged(EventArgs.Empty);
				}
			}
		}

	    public string GetNameAndValue()
	    {
	        // Uses the stored Value, not CurrentValue, so it reflects the restore point rather
	        // than the device.
	        return FullName + "=" + Value;
	    }

		#region Implementation of IFilterable

		public object[] GetFilterableObjects()
		{
		    // CurrentValue may be null when no diff is shown; it stays in the array as a null
		    // entry.
		    return new object[] {FullName, Value, CurrentValue};
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Raises the IsCheckedChanged event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnIsCheckedChanged(
			EventArgs e
		)
		{
			this.RaiseEvent<EventArgs>(this.IsCheckedChanged, e);
		}

		/// <summary>
		/// Raises an event.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="handler"></param>
		/// <param name="e"></param>
		private void RaiseEvent<T>(
			EventHandler<T> handler,
			T e
		) where T : EventArgs
		{
			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion
	}
}
