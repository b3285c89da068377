/*
 * Translates relay and capability data between this library's device-layer types and the generated
 * Api types of the ONVIF device service. Outgoing calls use ToApiRelayOutputSettings and
 * ToApiLogicalState. Incoming responses go through ToRelayOutputSettings, which maps each
 * RelayOutput through the private enum converters. Every enum mapping handles exactly its two
 * named values and throws through Asserter.FailException for anything else, such as an integer
 * cast into the enum.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Onvif.Api;
using Telvonex.Onvif.Api.DeviceServices;

namespace Telvonex.Onvif.Devices
{
    // ReSharper disable once InconsistentNaming
    internal class ApiConverter
    {
        /// <summary>
        /// Copies the six category references as they are, so any category the device left null
        /// stays null in the result.
        /// </summary>
        public static OnvifDeviceCapabilities ToOnvifDeviceCapabilities(Capabilities capabilities)
        {
            return new OnvifDeviceCapabilities(
                capabilities.Analytics,
                capabilities.Device,
                capabilities.Events,
                capabilities.Imaging,
                capabilities.Media,
                capabilities.PTZ);
        }

        /// <summary>
        /// DelayTime is passed through as the same string with no parsing; idle state and mode go
        /// through the switches below, which throw on values they don't name.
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
        
        public static Api.RelayLogicalState ToApiLogicalState(RelayLogicalState state)
        {
            switch (state)
            {
                case RelayLogicalState.Active: return Api.RelayLogicalState.active;
                case RelayLogicalState.Inactive: return Api.RelayLogicalState.inactive;

                default:
                    throw Asserter.FailException("Unsupported relay logical state: {0}", state);
            }
        }

        public static List<RelayOutputSettings> ToRelayOutputSettings(GetRelayOutputsResponse result)
        {
            // A null response and a null RelayOutputs array both yield an empty list rather than
            // null, so callers can enumerate the result directly.
            if (result == null || result.RelayOutputs == null)
                return new List<RelayOutputSettings>();
            
            return result.RelayOutputs.Select(ToRelayOutputSettings).ToList();
        }

        /// <summary>
        /// Reads mode, delay time and idle state from output.Properties and the token from the
        /// output itself, which becomes the entry's RelayOutputId.
        /// </summary>
        private static RelayOutputSettings ToRelayOutputSettings(RelayOutput output)
        {
            var id = ToRelayOutputId(output);
            
            return new RelayOutputSettings(
                ToRelayMode(output.Properties.Mode), 
                output.Properties.DelayTime, 
                ToRelayIdleState(output.Properties.IdleState),
                id);
        }
        
        private static Api.RelayIdleState ToApiIdleState(RelayIdleState state)
        {
            switch (state)
            {
                case RelayIdleState.Open: return Api.RelayIdleState.open;
                case RelayIdleState.Closed: return Api.RelayIdleState.closed;

                default:
                    throw Asserter.FailException("Unsupported relay idle state: {0}", state);
            }
        }

        private static Api.RelayMode ToApiMode(RelayMode mode)
        {
            switch (mode)
            {
                case RelayMode.Monostable: return Api.RelayMode.Monostable;
                case RelayMode.Bistable: return Api.RelayMode.Bistable;

                default:
                    throw Asserter.FailException("Unsupported relay mode: {0}", mode);
            }
        }
        
        private static RelayOutputId ToRelayOutputId(RelayOutput output)
        {
            return new RelayOutputId(output.token);
        }

        /// <summary>
        /// Inverse of ToApiIdleState; keep both switches in step so a value read from a device
        /// converts back to the same Api value.
        /// </summary>
        private static RelayIdleState ToRelayIdleState(Api.RelayIdleState state)
        {
            switch (state)
            {
                case Api.RelayIdleState.open: return RelayIdleState.Open;
                case Api.RelayIdleState.closed: return RelayIdleState.Closed;

                default:
                    throw Asserter.FailException("Unsupported relay idle state: {0}", state);
            }
        }

        private static RelayMode ToRelayMode(Api.RelayMode mode)
        {
            switch (mode)
            {
                case Api.RelayMode.Monostable: return RelayMode.Monostable;
                case Api.RelayMode.Bistable: return RelayMode.Bistable;

                default:
                    throw Asserter.FailException("Unsupported relay idle state: {0}", mode);
            }
        }
    }
}
