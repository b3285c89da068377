namespace Client.Common.Firmware {
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Common.MyTelvonex.Dtos;
    using WindowsClientApi.DeviceHandling.Firmware.Dtos;

    /// <summary>
    /// Responsible for all communication with the server
    /// </summary>
    public interface IFirmwareSettingsService {
        /// <summary>
        /// Get firmware settings from server.
        /// </summary>
        /// <param name="ct">The ct.</param>
        Task<FirmwareSettingsDto> GetFirmwareSettingsAsync(CancellationToken ct);

        /// <summary>
        /// Set firmware settings on server.
        /// </summary>
        /// <param name="dto">Firmware settings.</param>
        /// <param name="ct">The ct.</param>
        Task SetFirmwareSettingsAsync(FirmwareSettingsDto dto, CancellationToken ct);

        /// <summary>
        /// Show MyTelvonex acount dialog
        /// </summary>
        /// <param name="owner">The owner.</param>
        Task<MyTelvonexAccountDto> ShowMyTelvonexAccountDialogAsync(IViewModelBase owner = null);

        /// <summary>
        /// Store TELVONEX identity on the server.
        /// </summary>
        /// <param name="myTelvonexAccount">TELVONEX MyTelvonex email and password.</param>
        Task SetTelvonexIdentityAsync(MyTelvonexAccountDto myTelvonexAccount);

        /// <summary>
        /// Get TELVONEX identity from the server.
        /// </summary>
        Task<MyTelvonexAccountDto> GetTelvonexIdentityAsync();
    }
}
