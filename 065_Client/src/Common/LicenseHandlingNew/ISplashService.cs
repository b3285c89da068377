using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;

namespace Client.Common.LicenseHandlingNew
{
    /// <summary>
    /// Opens the splash; IsSplashOpen lets callers avoid opening it twice.
    /// </summary>
    public interface ISplashService
    {
        /// <summary>
        /// Gets a value that indicates if the splash is currently open.
        /// </summary>
        bool IsSplashOpen { get; }

        void Show();
    }
}
