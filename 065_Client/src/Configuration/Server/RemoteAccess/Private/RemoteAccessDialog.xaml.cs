namespace Client.Configuration.Server.RemoteAccess.Private
{
    /// <summary>
    /// The window of <see cref="RemoteAccessDialogViewModel"/> (turning remote access on or off with a
    /// MyTelvonex account); the view model does the work.
    /// </summary>
    public partial class RemoteAccessDialog
    {
        public RemoteAccessDialog()
        {
            InitializeComponent();
        }
    }
}
