namespace Client.LiveView.Views.Data
{
    using Telvonex.ClientCommunication.Servers;
    using Client.Common;
    using Client.Configuration.Cameras.ViewSettings;

    /// <summary>
    /// Data object that holds information about a view frame, including position in view, dwell time and preset.
    /// </summary>
    public class SalvoLayoutItem : LayoutItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SalvoLayoutItem"/> class.
        /// </summary>
        /// <param name="id">
        /// The provided id.
        /// </param>
        /// <param name="version">
        /// Version number.
        /// </param>
        /// <param name="serverId">
        /// The current server id.
        /// </param>
        /// <param name="viewIsOwned">Flag indicating if the view is owned by the current user or if it is public.</param>
        public SalvoLayoutItem(int? id, int? version, ServerId serverId, bool viewIsOwned) : 
            base(id, version, serverId, viewIsOwned)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SalvoLayoutItem"/> class.
        /// </summary>
        /// <param name="viewFrame">The present view frame.</param>
        /// <param name="viewIsOwned">Flag indicating if the view is owned by the current user or if it is public.</param>
        /// <param name="dwellTime">The time (in ms) that the layout item should be shown in the view.</param>
        public SalvoLayoutItem(ViewFrame viewFrame, bool viewIsOwned, int dwellTime) : base(viewFrame, viewIsOwned)
        {
            // DwellTime is in milliseconds; for example, 5000 keeps the item shown for five
            // seconds.
            DwellTime = dwellTime;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SalvoLayoutItem"/> class.
        /// </summary>
        /// <param name="viewFrame">The present view frame.</param>
        /// <param name="viewIsOwned">Flag indicating if the view is owned by the current user or if it is public.</param>
        /// <param name="dwellTime">The time (in ms) that the layout item should be shown in the view.</param>
        /// <param name="preset">The camera preset.</param>
        public SalvoLayoutItem(ViewFrame viewFrame, bool viewIsOwned, int dwellTime, Preset preset) : base(viewFrame, viewIsOwned)
        {
            DwellTime = dwellTime;
            Preset = preset;
        }

        /// <summary>Gets or sets the time (in ms) that the view frame is shown.</summary>
        /// <value> The amount of time in milliseconds. </value>
        public int DwellTime
        {
            get
            {
                return Get<int>();
            }
            
            set
            {
                Set(value);
            }
        }

        /// <summary>Gets or sets the camera preset.</summary>
        /// <value>
        /// The preset.
        /// </value>
        public Preset Preset
        {
            get
            {
                return Get<Preset>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets the preset name.
        /// </summary>
        public string PresetName
        {
            get
            {
                // A slot with no preset gives null for both the name and the token.
                return Preset?.Name;
            }
        }

        /// <summary>
        /// Gets the preset token.
        /// </summary>
        public string PresetToken
        {
            get
            {
                return Preset?.Token;
            }
        }

        /// <summary>
        /// Creates a new <see cref="SalvoLayoutItem"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A copy of the current instance.
        /// </returns>
        public override object Clone()
        {
            // ForcedQuality is set here because UpdateObject does not copy it.
            var clone = new SalvoLayoutItem(Id, Version, ServerId, ViewIsOwned) { ForcedQuality = ForcedQuality };
            clone.UpdateObject(this);
            return clone;
        }

        /// <summary>
        /// Copies the supplied data model information into this object
        /// </summary>
        /// <param name="model">The model to get data from</param>
        /// <returns>
        /// True if any value has been updated
        /// </returns>
        protected override bool UpdateObject(DatabaseModel model)
        {
            var salvoLayoutItem = (SalvoLayoutItem)model;
            var changed = base.UpdateObject(salvoLayoutItem);
            // DwellTime and Preset do not count toward the returned changed flag.
            DwellTime = salvoLayoutItem.DwellTime;
            // The Preset is shared by reference with the source rather than cloned.
            Preset = salvoLayoutItem.Preset;

            return changed;
        }
    }
}
