namespace Client.Configuration.Devices.AddEditDevices
{
    using WindowsClientApi.DeviceHandling.Devices;

    /// <summary>
    /// The converter.
    /// </summary>
    internal static class Converter
    {
        /// <summary>
        /// Convert an <see cref="AuxDeviceDto"/> to <see cref="AuxDevice"/>.
        /// </summary>
        /// <param name="dto">
        /// The dto.
        /// </param>
        /// <returns>
        /// A new <see cref="AuxDevice"/> instance.
        /// </returns>
        public static AuxDevice ToAuxDevice(AuxDeviceDto dto)
        {
            return new AuxDevice(
                dto.ServerId,
                dto.Address,
                dto.Port,
                dto.Model,
                dto.SerialNumber,
                dto.Name,
                dto.NetworkStatus,
                dto.MaintenanceStatus,
                dto.HasDefaultPassword,
                dto.UserName,
                dto.Password,
                false,
                dto.Id,
                dto.InterfaceId,
                dto.Version,
                dto.ClientTag);
        }
    }
}
