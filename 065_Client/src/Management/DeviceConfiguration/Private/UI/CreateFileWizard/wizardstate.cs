namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard
{
    /// <summary>
    /// Keeps the state of the create configuration wizard.
    /// </summary>
    internal class WizardState
    {
        /// <summary>
        /// Every section is created here and only the class can set it. Pages can therefore read
        /// nested members without null checks.
        /// </summary>
        public WizardState()
        {
            Parameters = new WizardParameters();
            StreamProfiles = new WizardStreamProfiles();
            VmdWindows = new WizardVmdWindows();
            ActionRules = new WizardActionRules();
        }

        /// <summary>
        /// Gets wizard parameters.
        /// </summary>
        public WizardParameters Parameters { get; private set; }

        /// <summary>
        /// Gets wizard stream profiles.
        /// </summary>
        public WizardStreamProfiles StreamProfiles { get; private set; }

        /// <summary>
        /// Gets wizard VMD windows.
        /// </summary>
        public WizardVmdWindows VmdWindows { get; private set; }

        /// <summary>
        /// Gets wizard action rules.
        /// </summary>
        public WizardActionRules ActionRules { get; private set; }
    }
}
