namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard
{
    using System.Collections.Generic;
    using ParameterList;

    internal class WizardParameters
    {
        /// <summary>
        /// This starts empty. The parameters page replaces SelectedParameters with a new
        /// dictionary, keyed by full parameter name, each time it appends its data.
        /// </summary>
        public WizardParameters()
        {
            SelectedParameters = new Dictionary<string, string>();
            ViewModelTree = new List<ParameterViewModelBase>();
        }
        
        /// <summary>
        /// Gets or sets a dictionary of selected parameters.
        /// </summary>
        public IDictionary<string, string> SelectedParameters { get; set; }

        /// <summary>
        /// Gets or sets a tree of child-parent parameter relations.
        /// <para>Note: For source-to-server case, it's populated after the device is connected.</para>
        /// </summary>
        public IList<ParameterViewModelBase> ViewModelTree { get; set; }
    }
}
