using System;
using System.Collections.Generic;
using System.Linq;

using Lannetor.Component.Core.AcsTriggers.Dto;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Lannetor.Component.Core.Shared;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.FireInstances.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.GetTrigger.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterTrigger.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UnregisterTrigger.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.UpdateTrigger.V1.Models;

namespace Lannetor.Component.Core.AcsTriggers
{
    /// <summary>
    /// Contains utility methods for converting instances of a Trigger DTO into a V1 equivalents, as well the ACS trigger SDK, and vice versa.
    /// </summary>
    public static class DtoTriggerConversionExtensions
    {
        #region Trigger DTO Conversions

        /// <summary>
        /// Converts a V1 trigger to a trigger DTO instance.
        /// </summary>
        /// <param name="trigger">The V1 Trigger to be converted</param>
        /// <returns>A trigger DTO instance equal to the V1 trigger.</returns>
        public static AcsTriggerDto ToTriggerDto(this TriggerV1 trigger)
        {
            // The group ID is fixed rather than read from the V1 trigger, so every converted DTO
            // lands in this component's group. ComponentId is not copied and stays at the DTO's
            // default.
            return new AcsTriggerDto()
            {
                TriggerId = trigger.TriggerId,
                GroupId = "LanneTorComponentTriggers",
                Names = trigger.Names,
                Parameters = trigger.Parameters.Select(parameter => ToTriggerParameterDto(parameter)).ToList(),
            };
        }

        /// <summary>
        /// Converts a Trigger DTO to a V1 trigger instance.
        /// </summary>
        /// <param name="trigger">The DTO Trigger to be converted</param>
        /// <returns>A V1 trigger instance equal to the DTO trigger.</returns>
        public static TriggerV1 ToTriggerV1(this AcsTriggerDto trigger)
        {
            // Unlike the reverse conversion, ComponentId is carried over from the DTO, while the
            // group ID is still forced to the fixed component group.
            return new TriggerV1()
            {
                TriggerId = trigger.TriggerId,
                GroupId = "LanneTorComponentTriggers",
                ComponentId = trigger.ComponentId,
                Names = trigger.Names,
                Parameters = ToTriggerParameterV1(trigger.Parameters)
            };
        }

        #endregion

        #region Trigger Instance DTO Conversions

        /// <summary>
        /// Converts a V1 trigger instance to a trigger instance DTO.
        /// </summary>
        /// <param name="triggerInstance">The V1 trigger instance to convert.</param>
        /// <returns>A DTO instance equal to the V1 trigger instance.</returns>
        /// <exception cref="ArgumentException">Thrown when the trigger instance could not be converted to a DTO.</exception>
        public static BaseTriggerInstanceDto ToTriggerInstanceDto(this TriggerInstanceV1 triggerInstance)
        {
            // The trigger ID picks the concrete DTO subclass. Adding a new trigger type requires a
            // case here, or instances of it are rejected with an ArgumentException. Assigning
            // ParameterValues runs the subclass's ParseParameterValues, so a malformed instance
            // can throw from here as well.
            return triggerInstance.TriggerId switch
            {
                "OnTargetState" => new TargetStateTriggerInstanceDto
                {
                    InstanceId = triggerInstance.InstanceId,
                    TriggerId = triggerInstance.TriggerId,
                    Enabled = triggerInstance.Enabled,
                    ParameterValues = triggerInstance.ParameterValues.ToDictionary()
                },
                "OnVolumeChange" => new VolumeChangeTriggerInstanceDto
                {
                    InstanceId = triggerInstance.InstanceId,
                    TriggerId = triggerInstance.TriggerId,
                    Enabled = triggerInstance.Enabled,
                    ParameterValues = triggerInstance.ParameterValues.ToDictionary()
                },
                "OnTargetPlaybackState" => new TargetPlaybackStateTriggerInstanceDto
                {
                    InstanceId = triggerInstance.InstanceId,
                    TriggerId = triggerInstance.TriggerId,
                    Enabled = triggerInstance.Enabled,
                    ParameterValues = triggerInstance.ParameterValues.ToDictionary()
                },
                TargetConnectionTrigger.TargetConnectionTriggerId => new TargetConnectionTriggerInstanceDto
                {
                    InstanceId = triggerInstance.InstanceId,
                    TriggerId = triggerInstance.TriggerId,
                    Enabled = triggerInstance.Enabled,
                    ParameterValues = triggerInstance.ParameterValues.ToDictionary(),
                },
                _ => throw new ArgumentException("Unknown trigger type " + triggerInstance.TriggerId),
            };
        }

        /// <summary>
        /// Converts a trigger instance DTO to a V1 trigger instance.
        /// </summary>
        /// <param name="triggerInstance">The DTO trigger instance to convert.</param>
        /// <returns>A V1 instance equal to the DTO trigger instance.</returns>
        public static TriggerInstanceV1 ToTriggerInstanceV1(this BaseTriggerInstanceDto triggerInstance)
        {
            // Component and group IDs are fixed for every outgoing instance. The parameter
            // dictionary is passed by reference, not copied, so later edits to the DTO's
            // dictionary are visible through the V1 instance.
            return new TriggerInstanceV1()
            {
                ComponentId = "telvonex_lannetor",
                GroupId = "LanneTorComponentTriggers",
                InstanceId = triggerInstance.InstanceId,
                TriggerId = triggerInstance.TriggerId,
                Enabled = triggerInstance.Enabled,
                ParameterValues = triggerInstance.ParameterValues,
            };
        }

        #endregion

        #region Trigger Parameter DTO Conversion

        /// <summary>
        /// Converts a V1 trigger parameter to a trigger parameter DTO.
        /// </summary>
        /// <param name="triggerParameter">The V1 trigger parameter that is to be converted.</param>
        /// <returns>A DTO that is equal to the V1 trigger parameter</returns>
        public static AcsTriggerParameterDto ToTriggerParameterDto(this TriggerParameterV1 triggerParameter)
        {
            // Any type other than Integer is treated as an enumeration parameter. Only the "en"
            // name is read, so a parameter without an English name throws KeyNotFoundException.
            if (triggerParameter.Type != TriggerParameterTypeV1.Integer)
            {
                // Order is not copied into the DTO, so it keeps the DTO's default.
                return new AcsTriggerEnumerationParameterDto()
                {
                    ParameterId = triggerParameter.ParameterId,
                    NiceName = new LanguageContainer(triggerParameter.Names["en"]),
                    Options = triggerParameter.Options.ToTriggerParameterOptionDto(),
                    DefaultOptionId = triggerParameter.DefaultOptionId,
                };
            }

            // Order is not copied into the DTO, so it keeps the DTO's default.
            return new AcsTriggerIntegerParameterDto()
            {
                ParameterId = triggerParameter.ParameterId,
                NiceName = new LanguageContainer(triggerParameter.Names["en"]),
                Min = triggerParameter.MinRange,
                Max = triggerParameter.MaxRange,
                DefaultValue = triggerParameter.DefaultValue,
            };
        }

        /// <summary>
        /// Converts a list of V1 trigger parameters to a list of trigger parameter DTOs.
        /// </summary>
        /// <param name="triggerParameters">The list of V1 trigger parameters to convert.</param>
        /// <returns>A list of DTOs equal to the V1 trigger parameters.</returns>
        public static IReadOnlyList<AcsTriggerParameterDto> ToTriggerParameterDto(this IReadOnlyList<TriggerParameterV1> triggerParameters)
        {
            return triggerParameters.Select(parameter => ToTriggerParameterDto(parameter)).ToList();
        }

        /// <summary>
        /// Converts a trigger parameter DTO to a V1 trigger parameter.
        /// </summary>
        /// <param name="triggerParameterDto">The DTO trigger parameter to convert.</param>
        /// <returns>A V1 trigger parameter equal to the DTO parameter.</returns>
        /// <exception cref="ArgumentException">Thrown when a DTO was provided, but could not be converted.</exception>
        public static TriggerParameterV1 ToTriggerParameterV1(this AcsTriggerParameterDto triggerParameterDto)
        {
            // Matching is by the runtime DTO subclass, not by the Type property. Each branch sets
            // the fields that do not apply to its kind to empty or null, so the server never
            // receives a mix of integer and enumeration settings.
            switch (triggerParameterDto)
            {
                case AcsTriggerIntegerParameterDto integerParameter:
                    return new TriggerParameterV1()
                    {
                        ParameterId = integerParameter.ParameterId,
                        Names = integerParameter.NiceName.ToDictionary(),
                        Type = integerParameter.Type,
                        Order = integerParameter.Order,
                        MinRange = integerParameter.Min,
                        MaxRange = integerParameter.Max,
                        DefaultValue = integerParameter.DefaultValue,
                        Options = [],
                        DefaultOptionId = null,
                    };
                case AcsTriggerEnumerationParameterDto enumerationParameter:
                    return new TriggerParameterV1()
                    {
                        ParameterId = enumerationParameter.ParameterId,
                        Names = enumerationParameter.NiceName.ToDictionary(),
                        Type = enumerationParameter.Type,
                        Order = enumerationParameter.Order,
                        Options = enumerationParameter.Options.ToTriggerEnumerationParameterOptionV1(),
                        DefaultOptionId = enumerationParameter.DefaultOptionId,
                        MinRange = null,
                        MaxRange = null,
                        DefaultValue = null,
                    };
                default:
                    // Reached for any AcsTriggerParameterDto subclass other than the integer and
                    // enumeration ones.
                    throw new ArgumentException($"Unknown parameter type {triggerParameterDto.Type}, {triggerParameterDto}");
            }
        }

        /// <summary>
        /// Converts a list of trigger parameter DTOs to a list of V1 trigger parameters.
        /// </summary>
        /// <param name="parameters">The list of DTO parameters to convert.</param>
        /// <returns>A list of V1 trigger parameters equal to the DTO parameters.</returns>
        public static IReadOnlyList<TriggerParameterV1> ToTriggerParameterV1(this IReadOnlyList<AcsTriggerParameterDto> parameters)
        {
            return parameters.Select(parameter => ToTriggerParameterV1(parameter)).ToList();
        }

        /// <summary>
        /// Converts a V1 trigger parameter option to a trigger parameter option DTO.
        /// </summary>
        /// <param name="triggerParameterOption">The V1 trigger enumeration parameter option to convert.</param>
        /// <returns>A trigger parameter option DTO equivalent to the V1 trigger enumeration parameter option.</returns>
        public static AcsTriggerParameterOptionDto ToTriggerParameterOptionDto(this TriggerEnumerationParameterOptionV1 triggerParameterOption)
        {
            // Only the "en" name is read. An option without an English name throws
            // KeyNotFoundException, and names in other languages are dropped.
            return new AcsTriggerParameterOptionDto
            {
                OptionId = triggerParameterOption.OptionId,
                NiceName = new LanguageContainer(triggerParameterOption.Names["en"]),
                Order = triggerParameterOption.Order
            };
        }

        /// <summary>
        /// Converts a list of V1 trigger parameter options to a list of trigger parameter option DTOs.
        /// </summary>
        /// <param name="triggerParameterOptions">The V1 trigger parameter options to convert.</param>
        /// <returns>A list of trigger parameter option DTOs equal to the list of V1 trigger parameter options.</returns>
        public static IReadOnlyList<AcsTriggerParameterOptionDto> ToTriggerParameterOptionDto(this IReadOnlyList<TriggerEnumerationParameterOptionV1> triggerParameterOptions)
        {
            return triggerParameterOptions.Select(option => ToTriggerParameterOptionDto(option)).ToList();
        }

        /// <summary>
        /// Converts a trigger parameter option DTO to a V1 trigger enumeration parameter option.
        /// </summary>
        /// <param name="triggerParameterOption">The DTO trigger parameter option to convert.</param>
        /// <returns>A V1 trigger enumeration parameter option equal to the DTO parameter option.</returns>
        public static TriggerEnumerationParameterOptionV1 ToTriggerEnumerationParameterOptionV1(this AcsTriggerParameterOptionDto triggerParameterOption)
        {
            return new TriggerEnumerationParameterOptionV1()
            {
                OptionId = triggerParameterOption.OptionId,
                Names = triggerParameterOption.NiceName.ToDictionary(),
                Order = triggerParameterOption.Order,
            };
        }

        /// <summary>
        /// Converts a list of trigger parameter options DTOs to a list of V1 trigger enumeration parameter options.
        /// </summary>
        /// <param name="triggerParameterOptions">The list of trigger parameter options DTOs to convert.</param>
        /// <returns>A list of V1 trigger enumeration parameter options equal to the list of DTO parameter options.</returns>
        public static IReadOnlyList<TriggerEnumerationParameterOptionV1> ToTriggerEnumerationParameterOptionV1(this IReadOnlyList<AcsTriggerParameterOptionDto> triggerParameterOptions)
        {
            return triggerParameterOptions.Select(option => ToTriggerEnumerationParameterOptionV1(option)).ToList();
        }

        #endregion

        /// <summary>
        /// Maps this app's activation state onto the fire-instances command. Any value outside
        /// Active, Inactive and Pulse throws instead of falling back to a default.
        /// </summary>
        public static FireInstancesCommandActivityV1 ToCommandActivity(this TriggerActivationState activationState)
        {
            return activationState switch
            {
                TriggerActivationState.Active => FireInstancesCommandActivityV1.Activate,
                TriggerActivationState.Inactive => FireInstancesCommandActivityV1.Deactivate,
                TriggerActivationState.Pulse => FireInstancesCommandActivityV1.Pulse,
                _ => throw new ArgumentException($"Unknown activation state {activationState}"),
            };
        }

        #region Request Parameter Conversions

        /// <summary>
        /// Converts a trigger DTO into a GetTriggerRequestV1 (for retreiving information about the specified trigger).
        /// </summary>
        /// <param name="trigger">The trigger DTO to use in the request.</param>
        /// <returns>A GetTriggerRequestV1 containing the trigger properties from the trigger DTO.</returns>
        public static GetTriggerRequestV1 ToGetRequest(this AcsTriggerDto trigger)
        {
            // The request is keyed only by the fixed component and group IDs plus the trigger ID.
            // Names and parameters on the DTO are ignored here.
            return new GetTriggerRequestV1()
            {
                ComponentId = "telvonex_lannetor",
                GroupId = "LanneTorComponentTriggers",
                TriggerId = trigger.TriggerId,
            };
        }

        /// <summary>
        /// Converts a trigger DTO into a RegisterTriggerRequestv1 (for registering a trigger with the SDK).
        /// </summary>
        /// <param name="trigger">The trigger DTO to use in the request.</param>
        /// <returns>A RegisterTriggerRequestv1 containing the trigger properties from the trigger DTO.</returns>
        public static RegisterTriggerRequestV1 ToRegisterRequest(this AcsTriggerDto trigger)
        {
            // The fixed component ID is used instead of the DTO's ComponentId. Every parameter
            // must be an integer or enumeration DTO, or the conversion throws before any request
            // is built.
            return new RegisterTriggerRequestV1()
            {
                ComponentId = "telvonex_lannetor",
                GroupId = "LanneTorComponentTriggers",
                Names = trigger.Names,
                Parameters = ToTriggerParameterV1(trigger.Parameters),
                TriggerId = trigger.TriggerId,
            };
        }

        /// <summary>
        /// Converts a trigger DTO into an UpdateTriggerRequestV1 (for updating an existing trigger in the SDK).
        /// </summary>
        /// <param name="trigger">The trigger DTO to use in the request.</param>
        /// <returns>An UpdateTriggerRequestV1 containing the trigger properties from the trigger DTO.</returns>
        public static UpdateTriggerRequestV1 ToUpdateRequest(this AcsTriggerDto trigger)
        {
            // This builds the same shape as the register request, so the two must be kept in step
            // when fields are added.
            return new UpdateTriggerRequestV1()
            {
                ComponentId = "telvonex_lannetor",
                GroupId = "LanneTorComponentTriggers",
                Names = trigger.Names,
                TriggerId = trigger.TriggerId,
                Parameters = ToTriggerParameterV1(trigger.Parameters),
            };
        }

        /// <summary>
        /// Converts a trigger DTO into an UnregisterTriggerRequestV1 (for unregistering a trigger in the SDK).
        /// </summary>
        /// <param name="trigger">The trigger DTO to use in the request.</param>
        /// <returns>An UnregisterTriggerRequestv1 containing the trigger properties from the trigger DTO.</returns>
        public static UnregisterTriggerRequestV1 ToUnregisterRequest(this AcsTriggerDto trigger)
        {
            // Only the identifying keys are sent, and the DTO's names and parameters are ignored.
            return new UnregisterTriggerRequestV1()
            {
                ComponentId = "telvonex_lannetor",
                TriggerId = trigger.TriggerId,
                GroupId = "LanneTorComponentTriggers",
            };
        }

        #endregion
    }
}
