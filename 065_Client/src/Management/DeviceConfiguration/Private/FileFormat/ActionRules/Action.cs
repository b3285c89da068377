namespace Client.Management.DeviceConfiguration.Private.FileFormat.ActionRules
{
    using System.Collections.Generic;

    /// <summary>
    ///     Rule action.
    /// </summary>
    internal class Action
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="Action" /> class.
        /// </summary>
        /// <param name="id">Id of the rule (action).</param>
        /// <param name="name">Name of the rule (action).</param>
        /// <param name="templateType">Template type (rule action type).</param>
        /// <param name="parameters">Action parameters.</param>
        public Action(string id, string name, string templateType, IDictionary<string, string> parameters)
        {
            // Parameters may be null when the file has no ParameterList. Null and empty differ:
            // null writes no list, while empty writes an empty list that reads back as an empty
            // dictionary.
            this.Id = id;
            this.Name = name;
            this.TemplateType = templateType;
            this.Parameters = parameters;
        }

        /// <summary>
        ///     Gets the Id of the rule action.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        ///     Gets the name of the rule action.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///     Gets the rule action type demonstrated in template form.
        /// </summary>
        public string TemplateType { get; private set; }

        /// <summary>
        ///     Gets the rule action parameters.
        /// </summary>
        public IDictionary<string, string> Parameters { get; private set; }
    }
}
