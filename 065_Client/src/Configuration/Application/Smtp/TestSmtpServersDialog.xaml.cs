using System.Windows;
using WindowsClientApi.Common.Mail;

namespace Client.Configuration.Application.Smtp
{
    /// <summary>
    /// Asks for the address, subject and text of the test mail sent through every SMTP server;
    /// the values given are shown for editing and read back after OK.
    /// </summary>
    public partial class TestSmtpServersDialog : Window
    {
        public TestSmtpServersDialog()
        {
            InitializeComponent();
        }

        public RecipientDto Recipient { get; set; }

        public string Subject { get; set; }

        public string Message { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TextBoxRecipient.Text = Recipient?.Address;
            TextBoxSubject.Text = Subject;
            TextBoxMessage.Text = Message;
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            Recipient = new RecipientDto(null, null, RecipientTypeDto.To, TextBoxRecipient.Text.Trim());
            Subject = TextBoxSubject.Text;
            Message = TextBoxMessage.Text;
            DialogResult = true;
        }
    }
}
