using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Common;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Represents a dependency object for salvo layout items.
    /// </summary>
    public class SalvoLayoutItemDO : LayoutItemDO
    {
        /// <summary>
        /// Identifies the <see cref="DwellTime"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DwellTimeProperty = DependencyProperty.Register("DwellTime", typeof(int), typeof(SalvoLayoutItemDO));

        /// <summary>
        /// Identifies the <see cref="PresetName"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PresetNameProperty = DependencyProperty.Register("PresetName", typeof(string), typeof(SalvoLayoutItemDO));

        /// <summary>
        /// Initializes a new instance of the <see cref="SalvoLayoutItemDO"/> class.
        /// </summary>
        /// <param name="id">Database ID of the object.</param>
        /// /// <param name="version">Version of the database object.</param>
        /// <param name="serverId">Server ID of where the object is stored.</param>
        /// <param name="viewIsOwned">Determines if admin owns the view or not.</param>
        public SalvoLayoutItemDO(int? id, int? version, ServerId serverId, bool viewIsOwned)
            : base(id, version, serverId, viewIsOwned)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SalvoLayoutItemDO"/> class.
        /// </summary>
        /// <param name="viewFrameDO">View frame on the salvo.</param>
        /// <param name="viewIsOwned">Determines is the user is owner or admin.</param>
        /// <param name="dwellTime">The time the view frame is viewed in the salvo.</param>
        public SalvoLayoutItemDO(ViewFrameDO viewFrameDO, bool viewIsOwned, int dwellTime)
            : base(viewFrameDO, viewIsOwned)
        {
            // This constructor leaves PresetName unset, so it stays null.
            DwellTime = dwellTime;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SalvoLayoutItemDO"/> class.
        /// </summary>
        /// <param name="viewFrameDO">View frame on the salvo.</param>
        /// <param name="viewIsOwned">Determines is the user is owner or admin.</param>
        /// <param name="dwellTime">The time the view frame is viewed in the salvo.</param>
        /// <param name="presetName">The name of the preset related to the layout item.</param>
        public SalvoLayoutItemDO(ViewFrameDO viewFrameDO, bool viewIsOwned, int dwellTime, string presetName)
            : base(viewFrameDO, viewIsOwned)
        {
            // Both values are stored as given; no range check is made here. A dwell time of 0 or
            // less is accepted as it is.
            DwellTime = dwellTime;
            PresetName = presetName;
        }

        /// <summary>
        /// Gets or sets the time the view frame is viewed in the salvo.
        /// </summary>
        public int DwellTime
        {
            // This defaults to 0 when no constructor sets it.
            get => (int)GetValue(DwellTimeProperty);

            set => SetValue(DwellTimeProperty, value);
        }

        /// <summary>
        /// Gets or sets the name of the preset related to the layout item.
        /// </summary>
        public string PresetName
        {
            get => (string)GetValue(PresetNameProperty);

            set => SetValue(PresetNameProperty, value);
        }

        /// <summary>
        /// Creates an exact copy of this instance.
        /// </summary>
        /// <returns>An exact copy of this instance.</returns>
        public override object Clone()
        {
            // The copy keeps the identity and the ownership flag. Dwell time and preset arrive
            // through UpdateObject.
            SalvoLayoutItemDO layoutItem = new(Id, Version, ServerId, ViewIsOwned);

            layoutItem.UpdateObject(this);
            return layoutItem;
        }

        /// <summary>
        /// Refreshes this instance with data from the object in parameter.
        /// </summary>
        /// <param name="dependencyObject">Object to copy properties from.</param>
        /// <returns>True if the View is modified.</returns>
        protected override bool UpdateObject(DbDo dependencyObject)
        {
            // Hard cast. A source of any other DbDo type throws InvalidCastException.
            SalvoLayoutItemDO salvoLayoutItem = (SalvoLayoutItemDO)dependencyObject;

            // The returned flag comes from the base update alone. A changed dwell time or preset
            // does not set it.
            bool isModified = base.UpdateObject(salvoLayoutItem);

            DwellTime = salvoLayoutItem.DwellTime;
            // The preset is copied even when it is null. A source without a preset clears the one
            // held here.
            PresetName = salvoLayoutItem.PresetName;
            return isModified;
        }
    }
}
