namespace Client.Configuration.Cameras.MotionDetection.AcapVmd
{
    /// <summary>
    /// The ACAP motion detection (VMD2/VMD4) settings window; VmdConfigurationDialogViewModel is its DataContext.
    /// </summary>
    public partial class AcapVmdConfigurationDialog
    {
        public AcapVmdConfigurationDialog()
        {
            InitializeComponent();
        }
    }
}
