using Lannetor.Component.BFF.Aam.Target.Models;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Shared.Enum;

namespace Lannetor.Component.BFF.Aam.Target.Services;

public interface IBffDeviceService
{
    DeviceStatusModel GetDeviceStatus();
}
