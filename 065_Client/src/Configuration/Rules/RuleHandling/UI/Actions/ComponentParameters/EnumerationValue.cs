namespace Client.Configuration.Rules.RuleHandling.UI.Actions.ComponentParameters
{
    /// <summary>
    /// <para>
    /// This class represents an enumeration value.
    /// </para>
    /// </summary>
    public class EnumerationValue
    {
        /// <summary>
        /// <para>
        /// Initializes a new instance of the <see cref="EnumerationValue"/> class.
        /// </para>
        /// </summary>
        /// <param name="id">An identifier.</param>
        /// <param name="name">A name.</param>
        public EnumerationValue(string id, string name)
        {
            // Id is what gets stored in SelectedValue and matched against DefaultValue. Name is
            // only displayed.
            this.Id = id;
            this.Name = name;
        }

        /// <summary>
        /// Gets or sets an indentifier.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets a name.
        /// </summary>
        public string Name { get; set; }
    }
}
