using System;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.RuleHandling.Triggers;
using Client.Common;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    /// <summary>
    /// Represents the abstract data structure from which all trigger models shall inherit.
    /// </summary>
    public abstract class TriggerModel : DatabaseModel, ICloneable
    {
        /// <summary>
        /// Gets or sets the type of the trigger.
        /// </summary>
        public TriggerType TriggerType
        {
            // Stored through Get and Set under the explicit key "TriggerType", like the other
            // tracked values.
            get => Get<TriggerType>("TriggerType");
            set => Set(value, "TriggerType");
        }

        /// <inheritdoc />
        public abstract string Description { get; }

        /// <inheritdoc />
        public abstract object Clone();

        /// <inheritdoc />
        public abstract object Copy();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerModel"/> class.
        /// </summary>
        /// <param name="id">The id of the DO storage.</param>
        /// <param name="version">The version of the DO storage.</param>
        /// <param name="serverId">The Server id.</param>
        /// <param name="type">The trigger type.</param>
        protected TriggerModel(int? id, int? version, ServerId serverId, TriggerType type)
            : base(id, version, serverId)
        {
            // Set once from the fixed TriggerType that each subclass passes in. Clone and Copy get
            // it back through the subclass constructor rather than copying it.
            TriggerType = type;
        }
    }
}
