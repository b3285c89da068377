/*
 * Three content kinds, numbered 0 to 2 in declaration order.
 */
namespace Lannetor.Component.Shared.Enum;

public enum DeviceContentType
{
    Announcement,
    Music,
    Paging,
}
