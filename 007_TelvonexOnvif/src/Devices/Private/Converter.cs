/*
 * Translates relay output settings, modes, idle states and logical states between the
 * Telvonex.Core.Contracts types and the generated Api types. Outgoing settings are built by
 * ToApiRelayOutputSettings from the ToApi* enum maps. Incoming GetRelayOutputs replies run through
 * ToRelayOutputSettings and the reverse enum maps. Each enum map is a switch whose default throws
 * the exception built by Asserter.FailException, so a value with no counterpart stops the whole
 * conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telvonex.Core.Contracts;

using Api = Telvonex.Onvif.Api;

namespace Telvonex.Onvif.Devices.Private
{
  internal class Converter
  {
    /// <summary>
    /// DelayTime is copied as is. Both enums go through the private maps, so an unmapped mode or
    /// idle state throws before any Api object is returned.
    /// </summary>
    public static Api.RelayOutputSettings ToApiRelayOutputSettings(RelayOutputSettings settings)
    {
      return new Api.RelayOutputSettings
      {
        DelayTime = settings.DelayTime,
        IdleState = ToApiIdleState(settings.RelayIdleState),
        Mode = ToApiMode(settings.RelayMode)
      };
    }

    public static Api.RelayLogicalState ToLogicalState(RelayLogicalState state)
    {
      // Only Active and Inactive map; any other value, including one cast from an out-of-range
      // integer, reaches the default and throws.
      switch (state)
      {
      case RelayLogicalState.Active:
        return Api.RelayLogicalState.active;
      case RelayLogicalState.Inactive:
        return Api.RelayLogicalState.inactive;
      default:
        throw Asserter.FailException("Unsupported relay logical state: {0}", state);
      }
    }

    /// <summary>
    /// ToList converts every output right away, so one output with an unmapped mode or idle state
    /// throws for the whole list rather than during later enumeration.
    /// </summary>
    public static IReadOnlyList<RelayOutputSettings> ToRelayOutputSettingsList(Api.DeviceServices.GetRelayOutputsResponse result)
    {
      return result.RelayOutputs.Select(ToRelayOutputSettings).ToList();
    }

    private static Api.RelayMode ToApiMode(RelayMode mode)
    {
      switch (mode)
      {
      case RelayMode.Monostable:
        return Api.RelayMode.Monostable;
      case RelayMode.Bistable:
        return Api.RelayMode.Bistable;
      default:
        throw Asserter.FailException("Unsupported relay mode: {0}", mode);
      }
    }

    private static Api.RelayIdleState ToApiIdleState(RelayIdleState state)
    {
      switch (state)
      {
        case RelayIdleState.Open:
          return Api.RelayIdleState.open;
        case RelayIdleState.Closed:
          return Api.RelayIdleState.closed;
        default:
          throw Asserter.FailException("Unsupported relay idle state: {0}", state);
      }
    }

    private static RelayOutputSettings ToRelayOutputSettings(Api.RelayOutput output)
    {
      // The mode, delay and idle state come from the output's Properties, while the identifier
      // comes from the output's own token, cast to RelayOutputId.
      var outputSettings = output.Properties;
      return new RelayOutputSettings(ToRelayMode(outputSettings.Mode), outputSettings.DelayTime,
        ToIdleState(outputSettings.IdleState), (RelayOutputId) output.token);
    }

    private static RelayIdleState ToIdleState(Api.RelayIdleState state)
    {
      switch (state)
      {
        case Api.RelayIdleState.closed:
          return RelayIdleState.Closed;
        case Api.RelayIdleState.open:
          return RelayIdleState.Open;
      default:
        throw Asserter.FailException("Unsupported relay idle state: {0}", state);
      }
    }

    private static RelayMode ToRelayMode(Api.RelayMode mode)
    {
      switch (mode)
      {
        case Api.RelayMode.Monostable:
          return RelayMode.Monostable;
        case Api.RelayMode.Bistable:
          return RelayMode.Bistable;
      default:
        throw Asserter.FailException("Unsupported relay idle state: {0}", mode);
      }
    }
  }
}
