using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Properties;

namespace Client.Configuration.Rules.RuleHandling.Data.EventCategories
{
    /// <summary>
    /// Represents the signature for an event category.
    /// </summary>
    public class EventCategoryModel : DatabaseModel
    {
        /// <summary>
        /// Gets the null event category.
        /// </summary>
        public static EventCategoryModel Null { get; } = new EventCategoryModel();

        /// <summary>
        /// Initializes a new instance of the <see cref="EventCategoryModel"/> class.
        /// </summary>
        public EventCategoryModel()
            : this(null, ServerId.Empty)
        {
            // Builds the "None" placeholder with no id, an empty ServerId and a display name from
            // resources. Version is always null for categories. Null holds one shared instance of
            // this placeholder.
            this.DisplayName = Resources.None;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventCategoryModel"/> class.
        /// </summary>
        /// <param name="id">The DO storage Id.</param>
        /// <param name="serverId">The identifier of the ACS server to get the rules from.</param>
        public EventCategoryModel(int? id, ServerId serverId)
            : base(id, null, serverId)
        {
        }

        /// <summary>
        /// Gets or sets the name of the event category.
        /// </summary>
        public string Name
        {
            // Stored through Get and Set, keyed by the property name. DisplayName below is a plain
            // property and is not stored there.
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets the unique event category id.
        /// </summary>
        public string EventCategoryId
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets the color used to represent data from this category.
        /// </summary>
        public string Color
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // Text for diagnostics. Color and the ids from the base model are left out.
            return $"{nameof(this.Name)}: {this.Name}, {nameof(this.EventCategoryId)}: {this.EventCategoryId}, {nameof(this.DisplayName)}: {this.DisplayName}";
        }
    }
}
