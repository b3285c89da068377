/*
 * Declares asynchronous operations on the SMTP mail account list of a server chosen by ServerId:
 * reading it, replacing it, sending a test message, and editing it. Every operation also takes a
 * WPF Window owner.
 */
namespace Client.Configuration.Application.Smtp
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.ClientCommunication.Servers;

    using WindowsClientApi.Common.Mail;

    /// <summary>
    /// SetAsync returns a MailAccountListDto after writing the list, TestAsync returns a list of
    /// MailAccountTestDto results, and EditAsync returns no data.
    /// </summary>
    public interface ISmtpServers
    {
        /// <summary>
        /// Get
        /// </summary>
        Task<MailAccountListDto> GetAsync(Window owner, ServerId serverId);

        /// <summary>
        /// Set
        /// </summary>
        Task<MailAccountListDto> SetAsync(Window owner, ServerId serverId, MailAccountListDto smtpServers);

        /// <summary>
        /// Test
        /// </summary>
        Task<IList<MailAccountTestDto>> TestAsync(Window owner, ServerId serverId, RecipientDto recipient, string subject, string message);

        /// <summary>
        /// Edit
        /// </summary>
        Task EditAsync(Window owner, ServerId serverId);
    }
}
