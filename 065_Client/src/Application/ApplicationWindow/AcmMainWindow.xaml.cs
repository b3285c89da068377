namespace Client.Application.ApplicationWindow
{
    using Client.Common.RenderWindow;

    /// <summary>
    /// Main window of the ACM client (FensaRia): shows the content its view model selects.
    /// </summary>
    public partial class AcmMainWindow : ChromeWindow
    {
        public AcmMainWindow()
        {
            this.InitializeComponent();
        }
    }
}
