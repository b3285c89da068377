namespace Client.Configuration.Server.RemoteAccess.Private
{
    /// <summary>
    /// The window of <see cref="EnableConfirmationDialogViewModel"/>: tells which MyTelvonex account
    /// remote access was turned on with.
    /// </summary>
    public partial class EnableConfirmationDialog
    {
        public EnableConfirmationDialog()
        {
            InitializeComponent();
        }
    }
}
