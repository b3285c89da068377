using System.Collections.Generic;
using System.Windows;
using WindowsClientApi.Common.Mail;

namespace Client.Configuration.Application.Smtp
{
    /// <summary>
    /// Lists the outcome of the test mail for each SMTP server.
    /// </summary>
    public partial class TestSmtpResultDialog : Window
    {
        public TestSmtpResultDialog()
        {
            InitializeComponent();
        }

        public static void Show(Window owner, IList<MailAccountTestDto> results)
        {
            var dialog = new TestSmtpResultDialog { Owner = owner };
            dialog.ListViewResults.ItemsSource = results;
            dialog.ShowDialog();
        }
    }
}
