using Telvonex.Core.Contracts;
using WindowsClientApi.Services.RuleHandling.Events;

namespace Client.Configuration.Rules.RuleHandling.Data.Events
{
    /// <summary>
    /// This class represents a content filter item for the rule handling.
    /// </summary>
    public class ContentFilterModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentFilterModel"/> class.
        /// </summary>
        /// <param name="propertySignature">The property signature.</param>
        /// <param name="value">The value.</param>
        /// <param name="isState">If this is a state item.</param>
        public ContentFilterModel(EventItemSignatureDto propertySignature, string value, bool isState)
        {
            // A null signature is rejected because Name reads through PropertySignature. Value may
            // be null.
            Parameter.RequiresNotNull(propertySignature);

            // All members are read-only once the constructor has finished.
            this.PropertySignature = propertySignature;
            this.Value = value;
            this.IsState = isState;
        }

        /// <summary>
        /// Gets the property signature.
        /// </summary>
        public EventItemSignatureDto PropertySignature { get; }

        /// <summary>
        /// Gets the property name.
        /// </summary>
        public string Name => this.PropertySignature.Name;

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// Gets a value indicating whether this object is a state item.
        /// </summary>
        public bool IsState { get; }
    }
}
