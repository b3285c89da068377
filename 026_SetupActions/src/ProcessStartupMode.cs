/*
 * Defines three startup modes, manual, automatic and disabled, with the values 0 to 2.
 */
namespace SetupActions;

internal enum ProcessStartupMode
{
    Manual = 0,

    Automatic = 1,

    Disabled = 2
}
