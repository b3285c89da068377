/*
 * Maps button configurations, button states, camera and map bindings and their update events
 * between the server DTOs and the client domain types, in both directions. Each method is a
 * stateless static conversion, and collection overloads reuse the single-item converters through
 * LINQ Select. Some of those overloads return lazy sequences, while others materialise the result
 * with ToList or Evaluate. Enum mappings are explicit switches that throw
 * ArgumentOutOfRangeException for any value outside the listed members, so a new enum member on
 * either side needs a matching arm here. Incoming binding events are dispatched on the runtime DTO
 * type to build either a camera or a map binding.
 */
using WindowsClientApi.Video.ButtonHandling;
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Client.Configuration.Rules.RuleHandling.Data;
using WindowsClientApi.Video.ButtonHandling;

namespace Client.Configuration.Rules.ButtonHandling;

/// <summary>
///     Provides methods for converting data objects (DTOs) between the client and server representations for the button
///     handling configuration.
/// </summary>
public static class Converter
{
    /// <summary>
    ///     Converts a <see cref="ButtonConfigurationUpdateEventArgs" /> server DTO to the client domain object.
    /// </summary>
    public static ButtonConfigurationUpdate ToButtonConfigurationUpdate(ButtonConfigurationUpdateEventArgs updateDto)
    {
        Parameter.RequiresNotNull(updateDto);

        // For a removal the Button payload is never converted, so the update carries a null
        // configuration and only ButtonConfigurationId identifies the removed button.
        ButtonConfiguration? buttonConfiguration = updateDto.Action == ButtonConfigurationActionDto.Removed ? null : FromDto(updateDto.Button);
        // The action is mapped separately, so an unknown action value throws here even after the
        // configuration was converted.
        var result = new ButtonConfigurationUpdate(updateDto.ButtonConfigurationId, buttonConfiguration, ToButtonConfigurationAction(updateDto.Action));

        return result;
    }

    /// <summary>
    ///     Converts a collection of <see cref="ButtonConfiguration" /> client domain objects to their server DTO
    ///     representation.
    /// </summary>
    public static IEnumerable<ButtonConfigurationDto> ToDto(IEnumerable<ButtonConfiguration> buttonConfigurations)
    {
        Parameter.RequiresNotNull(buttonConfigurations);
        // Select is deferred, so each item is converted only when the caller enumerates, and the
        // source is read again on every enumeration.
        return buttonConfigurations.Select(ToDto);
    }

    /// <summary>
    ///     Converts a <see cref="ButtonConfiguration" /> client domain object to its server DTO representation.
    ///     If the button configurationId is 0 (indicating a new button configuration), the returned DTO configurationId is
    ///     null.
    /// </summary>
    public static ButtonConfigurationDto ToDto(ButtonConfiguration buttonConfiguration)
    {
        // Example: Id 0 gives a DTO with a null id, while Id 42 stays 42. FromDto reads Id with
        // .Value, so a DTO with a null id cannot be converted back.
        int? configurationId = buttonConfiguration.Id == 0 ? null : buttonConfiguration.Id;

        // The server id is not passed to the DTO; only FromDto reads it.
        var result = new ButtonConfigurationDto(configurationId, buttonConfiguration.Version, buttonConfiguration.Label, buttonConfiguration.ToolTip, buttonConfiguration.IsToggleButton, buttonConfiguration.UntoggleLabel, ConvertButtonStateToDto(buttonConfiguration.ButtonState));

        return result;
    }

    /// <summary>
    ///     Converts a collection of <see cref="ButtonConfigurationDto" /> server DTOs to client domain objects.
    /// </summary>
    public static IEnumerable<ButtonConfiguration> FromDto(this IEnumerable<ButtonConfigurationDto> buttonConfigurationDtos)
    {
        Parameter.RequiresNotNull(buttonConfigurationDtos);
        // Deferred like the ToDto overload, so a DTO with a null Id or Version throws only once
        // enumeration reaches it.
        return buttonConfigurationDtos.Select(FromDto);
    }

    /// <summary>
    ///     Converts a <see cref="ButtonConfigurationDto" /> server DTO to the client domain object.
    /// </summary>
    public static ButtonConfiguration FromDto(ButtonConfigurationDto dto)
    {
        // Id and Version are read with .Value, so a null in either throws
        // InvalidOperationException before the object is built.
        var result = new ButtonConfiguration(dto.Id!.Value, new ServerId(dto.ServerId), dto.Version!.Value, dto.Label, dto.ToolTip, dto.IsToggleButton, dto.UntoggleLabel, ConvertButtonStateFromDto(dto.ButtonState));

        return result;
    }

    public static ButtonStateDto ConvertButtonStateToDto(ButtonState buttonState)
    {
        // Values outside the three named members, such as an integer cast to the enum, reach the
        // discard arm and throw.
        var result = buttonState switch
                     {
                         ButtonState.Toggled   => ButtonStateDto.Toggled,
                         ButtonState.Untoggled => ButtonStateDto.Untoggled,
                         ButtonState.Disabled  => ButtonStateDto.Disabled,
                         _                     => throw new ArgumentOutOfRangeException(nameof(buttonState), buttonState, "Invalid button state.")
                     };

        return result;
    }

    public static IList<ButtonMapBindingDto> ConvertButtonMapBindingsToDto(IEnumerable<ButtonMapBinding> buttonMapBindings)
    {
        Parameter.RequiresNotNull(buttonMapBindings);
        // ToList runs the projection immediately, so the caller gets a filled list that no longer
        // depends on the source.
        var result = buttonMapBindings.Select(binding => new ButtonMapBindingDto(binding.ButtonConfigurationId, binding.MapId, binding.PosX, binding.PosY)).ToList();

        return result;
    }

    public static ButtonMapBindingUpdateDto ToButtonMapBindingUpdateDto(ButtonMapBindingUpdate bindingUpdate)
    {
        // The update's MapId is set on the DTO, while each binding DTO keeps its own MapId as
        // copied from the binding.
        var result = new ButtonMapBindingUpdateDto {
            MapId    = bindingUpdate.MapId,
            Bindings = bindingUpdate.Bindings.Select(binding => new ButtonMapBindingDto(binding.ButtonConfigurationId, binding.MapId, binding.PosX, binding.PosY)).Evaluate()
        };

        return result;
    }

    public static ButtonStateUpdate ConvertButtonStateUpdateFromDto(ButtonStateUpdateEventArgs buttonStateUpdateDto)
    {
        return new ButtonStateUpdate(buttonStateUpdateDto.ButtonId, ConvertButtonStateFromDto(buttonStateUpdateDto.NewState), buttonStateUpdateDto.OccurredAt);
    }

    public static BindingUpdate ConvertBindingUpdateDto(ButtonBindingUpdateEventArgs bindingUpdateDto)
    {
        // The action is converted first, so an unknown action throws before the binding payload is
        // inspected.
        BindingAction bindingAction = ConvertBindingAction(bindingUpdateDto.Action);
        // Stays null when the payload is neither a map nor a camera binding, including a null
        // payload, and the update is then built with a null binding.
        ButtonBinding? binding = null;
        if (bindingUpdateDto.Binding is ButtonMapBindingDto)
        {
            // The preceding type test guarantees the as-cast is not null.
            binding = ConvertButtonMapBindingFromDto(bindingUpdateDto.Binding as ButtonMapBindingDto);
        }
        else if (bindingUpdateDto.Binding is ButtonCameraBindingDto)
        {
            binding = ConvertButtonCameraBindingFromDto(bindingUpdateDto.Binding as ButtonCameraBindingDto);
        }

        var result = new BindingUpdate(binding, bindingAction);

        return result;
    }

    public static IReadOnlyList<ButtonCameraBinding> ConvertButtonCameraBindingsFromDto(IReadOnlyList<ButtonCameraBindingDto> bindings)
    {
        Parameter.RequiresNotNull(bindings);
        // Materialised with ToList, so a plain list is returned rather than a lazy query.
        var result = bindings.Select(binding => new ButtonCameraBinding(binding.ButtonConfigurationId, binding.CameraId, binding.Order)).ToList();

        return result;
    }

    public static IEnumerable<ButtonCameraBindingUpdate> ConvertButtonCameraBindingUpdatesFromDto(IEnumerable<ButtonCameraBindingUpdateDto> bindings)
    {
        Parameter.RequiresNotNull(bindings);

        // The ordered id collection is assigned as it is, whereas ToButtonCameraBindingUpdateDtos
        // copies it into a new list.
        var result = bindings.Select(binding => new ButtonCameraBindingUpdate {
            CameraId                         = binding.CameraId,
            OrderedButtonConfigurations = binding.OrderedButtonConfigurations
        }).Evaluate();

        return result;
    }

    public static IReadOnlyList<ButtonMapBinding> ConvertButtonMapBindingsFromDto(IReadOnlyList<ButtonMapBindingDto> bindings)
    {
        Parameter.RequiresNotNull(bindings);
        var result = bindings.Select(binding => new ButtonMapBinding(binding.ButtonConfigurationId, binding.MapId, binding.PosX, binding.PosY)).ToList();

        return result;
    }

    public static IEnumerable<ButtonMapBindingUpdate> ConvertButtonMapBindingUpdatesFromDto(IEnumerable<ButtonMapBindingUpdateDto> bindings)
    {
        Parameter.RequiresNotNull(bindings);

        // ToList is needed because ConvertButtonMapBindingsFromDto takes an IReadOnlyList rather
        // than any sequence.
        var result = bindings.Select(binding => new ButtonMapBindingUpdate(binding.MapId, ConvertButtonMapBindingsFromDto(binding.Bindings.ToList()))).Evaluate();

        return result;
    }

    public static IEnumerable<ButtonCameraBindingUpdateDto> ToButtonCameraBindingUpdateDtos(IEnumerable<ButtonCameraBindingUpdate> bindingUpdates)
    {
        var result = bindingUpdates.Select(binding => new ButtonCameraBindingUpdateDto {
            CameraId                         = binding.CameraId,
            OrderedButtonConfigurations = new List<int>(binding.OrderedButtonConfigurations)
        }).Evaluate();

        return result;
    }

    public static IEnumerable<ButtonMapBindingUpdateDto> ToButtonMapBindingUpdateDtos(IEnumerable<ButtonMapBindingUpdate> buttonMapBindingUpdates)
    {
        // Reuses the single-update converter as a method group, so both paths produce identical
        // DTOs.
        return buttonMapBindingUpdates.Select(ToButtonMapBindingUpdateDto).Evaluate();
    }

    private static ButtonConfigurationAction ToButtonConfigurationAction(ButtonConfigurationActionDto actionDto)
    {
        // Only Added, Removed and Updated are mapped, and any other value throws.
        ButtonConfigurationAction result = actionDto switch
                                           {
                                               ButtonConfigurationActionDto.Added   => ButtonConfigurationAction.Added,
                                               ButtonConfigurationActionDto.Removed => ButtonConfigurationAction.Removed,
                                               ButtonConfigurationActionDto.Updated => ButtonConfigurationAction.Updated,
                                               _                                    => throw new ArgumentOutOfRangeException(nameof(actionDto), actionDto, "Invalid action.")
                                           };

        return result;
    }

    private static BindingAction ConvertBindingAction(BindingActionDto action)
    {
        // Only Delete and Add are accepted, so any further DTO action reaches the throwing arm.
        var result = action switch
                     {
                         BindingActionDto.Delete       => BindingAction.Delete,
                         BindingActionDto.Add          => BindingAction.Add,
                         _                             => throw new ArgumentOutOfRangeException(nameof(action), action, "Invalid action.")
                     };

        return result;
    }

    /// <summary>
    /// Returns the base type ButtonBinding so that BindingUpdate can hold either kind of binding.
    /// </summary>
    private static ButtonBinding ConvertButtonCameraBindingFromDto(ButtonCameraBindingDto binding)
    {
        return new ButtonCameraBinding(binding.ButtonConfigurationId, binding.CameraId, binding.Order);
    }

    private static ButtonBinding ConvertButtonMapBindingFromDto(ButtonMapBindingDto binding)
    {
        return new ButtonMapBinding(binding.ButtonConfigurationId, binding.MapId, binding.PosX, binding.PosY);
    }

    /// <summary>
    /// The inverse of ConvertButtonStateToDto, with the same three members and the same exception
    /// for anything else.
    /// </summary>
    private static ButtonState ConvertButtonStateFromDto(ButtonStateDto buttonState)
    {
        var result = buttonState switch
                     {
                         ButtonStateDto.Toggled   => ButtonState.Toggled,
                         ButtonStateDto.Untoggled => ButtonState.Untoggled,
                         ButtonStateDto.Disabled  => ButtonState.Disabled,
                         _                        => throw new ArgumentOutOfRangeException(nameof(buttonState), buttonState, "Invalid button state.")
                     };

        return result;
    }
}
