using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    using System;
    using Telvonex.Core.Text;
    using Client.Common;

    /// <summary>
    /// Represents the abstract data structure from which all action models shall inherit.
    /// </summary>
    public abstract class ActionModel : DatabaseModel, ICloneable
    {
        /// <summary>
        /// Gets or sets the type of the action.
        /// </summary>
        public ActionType ActionType
        {
            // Stored through Get and Set under the explicit key "ActionType".
            get => this.Get<ActionType>("ActionType");
            set => this.Set(value, "ActionType");
        }

        /// <inheritdoc />
        public abstract string Description { get; }

        /// <summary>
        /// Gets a value indicating whether the action model is valid.
        /// </summary>
        public abstract bool IsValid { get; }

        /// <inheritdoc />
        public abstract object Clone();

        /// <inheritdoc />
        public abstract object Copy();

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionModel"/> class.
        /// </summary>
        /// <param name="id">The Id of the DO storage.</param>
        /// <param name="version">The version of the DO storage.</param>
        /// <param name="serverId">The server id.</param>
        /// <param name="type">The action type.</param>
        protected ActionModel(int? id, int? version, ServerId serverId, ActionType type)
            : base(id, version, serverId)
        {
            // Set once from the fixed ActionType that each subclass passes in. Clone and Copy
            // restore it through the subclass constructor.
            ActionType = type;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Diagnostic text with type, server and id. Version is left out.
            return Txt.I($"ActionModel Type: {ActionType}, Server: {ServerId}, Id: {this.Id}");
        }
    }
}
