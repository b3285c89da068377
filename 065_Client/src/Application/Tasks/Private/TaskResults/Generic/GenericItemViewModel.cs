namespace Client.Application.Tasks.Private.TaskResults.Generic
{
    using Telvonex.UI.Mvvm;
    using Client.Application.Tasks.Private.Converters;
    using WindowsClientApi.Common.LongRunning;

    /// <summary>
    /// View model for generic item task result.
    /// </summary>
    public class GenericItemViewModel : ViewModelBase, IFilterable
    {
        private readonly SimpleChildJobResult result;
        private readonly string item;
        private readonly string description;

        /// <summary>
        /// Initializes a new instance of the GenericItemViewModel class.
        /// </summary>
        /// <param name="result">The result of the job.</param>
        /// <param name="item">The item.</param>
        /// <param name="description">The description.</param>
        public GenericItemViewModel(SimpleChildJobResult result, string item, string description)
        {
            this.result = result;
            this.item = item;
            this.description = description;
        }

        /// <summary>
        /// Gets the template key for the result image.
        /// </summary>
        public string ResultTemplateKey
        {
            // Both the image key and the status text are derived from the same job result on every
            // read.
            get { return ImageConverter.GetJobResultImage(this.result); }
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        public string Item
        {
            get { return this.item; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description
        {
            get { return this.description; }
        }

        /// <summary>
        /// Gets the status text.
        /// </summary>
        public string StatusText
        {
            get { return Converter.GetStatusText(this.result); }
        }

        /// <summary>
        /// Returns the objects that can be search through.
        /// </summary>
        /// <returns>The objects.</returns>
        public object[] GetFilterableObjects()
        {
            // The status text is included so filtering matches what the user sees in the Status
            // column.
            return new object[] { this.Item, this.Description, this.StatusText };
        }
    }
}
