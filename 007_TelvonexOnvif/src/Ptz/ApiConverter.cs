namespace Telvonex.Onvif.Ptz
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Logging;

    using Telvonex.Onvif.Api;
    using Telvonex.Onvif.Api.PtzServices;

    /// <summary>
    /// Helper class to convert from Onvif.Api objects to Ptz specific objects.
    /// </summary>
    internal class ApiConverter
    {
        /// <summary>
        /// Converts the response of GetNodes command to the auxiliary commands of each node.
        /// This is needed to verify that a node has the Auxiliary Command feature supported.
        /// </summary>
        public static IReadOnlyList<string[]> ToPtzAuxiliaryCommands(GetNodesResponse response)
        {
            // Yields one entry per node with a token; an entry is null when that node lists no
            // auxiliary commands, so callers must handle null elements. A null PTZNode array
            // throws here.
            return
                response.PTZNode.Where(p => FilterNullTokenPtzNode(p))
                                .Select(p => p.AuxiliaryCommands)
                                .ToList();
        }

        /// <summary>
        /// Converts one node without checking its token; a null token reaches the NodeId
        /// constructor and fails there, so callers filter first as ToPtzInfos does.
        /// </summary>
        public static Node ToPtzInfo(PTZNode node)
        {
            // A null SupportedPTZSpaces throws on the first property access below.
            PTZSpaces spaces = node.SupportedPTZSpaces;

            return new Node(
                    (NodeId)node.token,
                    ConvertSpaceDescriptions(spaces.AbsolutePanTiltPositionSpace),
                    ConvertSpaceDescriptions(spaces.RelativePanTiltTranslationSpace),
                    ConvertSpaceDescriptions(spaces.ContinuousPanTiltVelocitySpace),
                    ConvertSpaceDescriptions(spaces.PanTiltSpeedSpace),
                    ConvertSpaceDescriptions(spaces.AbsoluteZoomPositionSpace),
                    ConvertSpaceDescriptions(spaces.RelativeZoomTranslationSpace),
                    ConvertSpaceDescriptions(spaces.ContinuousZoomVelocitySpace),
                    ConvertSpaceDescriptions(spaces.ZoomSpeedSpace));
        }

        /// <summary>
        /// Converts the response of GetNodes command to a collection of <see cref="Node"/>.
        /// </summary>
        public static IReadOnlyList<Node> ToPtzInfos(GetNodesResponse response)
        {
            return response.PTZNode.Where(p => FilterNullTokenPtzNode(p))
                                   .Select(p => ToPtzInfo(p))
                                   .ToList();
        }

        /// <summary>
        /// Converts a get configuration command response to a collection of <see cref="PtzConfiguration"/>.
        /// </summary>
        public static IReadOnlyList<PtzConfiguration> ToPtzConfigurations(GetConfigurationsResponse response)
        {
            // Entries without a token map to null and are kept in the result; one with a token but
            // no node token throws OnvifResponseException and fails the whole conversion.
            return response.PTZConfiguration
                .Select(ToPtzConfiguration)
                .ToArray();
        }

        /// <summary>
        /// Creates an ONVIF PTZ Speed object from an Onvif.Ptz Speed
        /// </summary>
        public static PTZSpeed ToPtzSpeed(Speed speed)
        {
            if (speed == null)
            {
                return null;
            }

            // A missing pan/tilt or zoom becomes a null field, so that telvonex is left out of the
            // request.
            return new PTZSpeed()
            {
                PanTilt = speed.PanTilt != null ? ToApiVector2D(speed.PanTilt) : null,
                Zoom = ToApiVector1D(speed.Zoom)
            };
        }

        /// <summary>
        /// Creates an Api.PTZVector from an Onvif.Ptz.Vector.
        /// </summary>
        public static PTZVector ToPtzVector(Vector vector)
        {
            // Unlike ToPtzSpeed, a null vector throws here; missing axes still become null fields.
            return new PTZVector()
            {
                PanTilt = ToApiVector2D(vector.PanTilt),
                Zoom = ToApiVector1D(vector.Zoom)
            };
        }

        /// <summary>
        /// Converts the reponse of a GetPresets command to an <see cref="IReadOnlyList{Preset}"/>.
        /// </summary>
        public static IReadOnlyList<Preset> ToPresets(GetPresetsResponse response)
        {
            // A reply without presets gives an empty list rather than null; presets without a
            // token are dropped with a warning.
            var presetList = response.Preset;
            if (presetList is null)
                return new List<Preset>();

            return presetList.Where(p => FilterNullTokenPresets(p))
                             .Select(p => ToPreset(p))
                             .ToArray();
        }

        /// <summary>
        /// Converts an Api PTZConfiguration to a <see cref="PtzConfiguration"/>,
        /// or null when the configuration has no token.
        /// </summary>
        internal static PtzConfiguration ToPtzConfiguration(PTZConfiguration configuration)
        {
            // Without a token no PtzConfigurationId can be built, so null is returned instead of
            // throwing.
            if (configuration?.token == null)
            {
                return null;
            }

            // A configuration must target a node, so a missing node token counts as a reply that
            // cannot be interpreted.
            if (configuration.NodeToken == null)
            {
                throw new OnvifResponseException("Missing configuration node token.");
            }

            return new PtzConfiguration(
                    (PtzConfigurationId)configuration.token,
                    (NodeId)configuration.NodeToken,
                    ConvertSpaceDescription(configuration.PanTiltLimits),
                    ConvertSpaceDescription(configuration.ZoomLimits));
        }

        /// <summary>
        /// The tokens for GetNodes and GetConfigurations are optional according to the
        /// ONVIF standard, verify that they are not null when parsing the response.
        /// </summary>
        /// <param name="ptzNode">PTZ Node to verify.</param>
        /// <returns>True when the PTZ Node is accepted, false otherwise.</returns>
        private static bool FilterNullTokenPtzNode(PTZNode ptzNode)
        {
            if (ptzNode.token == null)
            {
                Log.Warn("PTZNode from the camera contains a null token, ignoring.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The token for GetPresets according to the
        /// ONVIF standard, verify that it is not null when parsing the response.
        /// </summary>
        /// <param name="ptzPreset">PTZ preset to verify.</param>
        /// <returns>True when the PTZ preset is accepted, false otherwise.</returns>
        private static bool FilterNullTokenPresets(PTZPreset ptzPreset)
        {
            if (ptzPreset.token == null)
            {
                Log.Warn("PTZPreset from the camera contains a null token, ignoring.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts an Ptz2DVector to an Api.Vector2D
        /// </summary>
        private static Api.Vector2D ToApiVector2D(Ptz.Vector2D vector2D)
        {
            // Null passes through as null so optional axes stay absent.
            return vector2D != null ?
                new Api.Vector2D() { x = vector2D.X, y = vector2D.Y } :
                null;
        }

        /// <summary>
        /// Converts an Api.Vector2D to an Ptz2DVector
        /// </summary>
        private static Ptz.Vector2D ToVector2D(Api.Vector2D vector2D)
        {
            return vector2D != null ?
                new Ptz.Vector2D(vector2D.x, vector2D.y) :
                null;
        }

        /// <summary>
        /// Converts a float? to an Api ONVIF PTZ vector 1D
        /// </summary>
        private static Vector1D ToApiVector1D(float? value)
        {
            return value != null ?
                new Vector1D() { x = value.Value } :
                null;
        }

        /// <summary>
        /// Converts an Api ONVIF PTZ vector 1D to a float?
        /// </summary>
        /// <param name="vector1D">The vector to convert</param>
        private static float? ToVector1D(Vector1D vector1D)
        {
            // Null in gives null out, keeping "no zoom" apart from a zoom of 0.
            return vector1D?.x;
        }

        /// <summary>
        /// Converts a collection of Api IPTZSpace2DDescription to an array of Space2DDescription
        /// </summary>
        private static Space2DDescription[] ConvertSpaceDescriptions(IEnumerable<Api.Space2DDescription> descriptions)
        {
            // Null stays null, meaning the node does not state this space; an empty list gives an
            // empty array.
            return descriptions == null ?
                null :
                descriptions.Select(description => ConvertSpaceDescription(description)).ToArray();
        }

        /// <summary>
        /// Converts a collection of Api ISpace1DDescription to an array of Space1DDescription
        /// </summary>
        private static Space1DDescription[] ConvertSpaceDescriptions(IEnumerable<Api.Space1DDescription> descriptions)
        {
            return descriptions == null ?
                null :
                descriptions.Select(description => new Space1DDescription(description.XRange)).ToArray();
        }

        /// <summary>
        /// Converts Api PanTiltLimits to a Space2DDescription
        /// </summary>
        private static Space2DDescription ConvertSpaceDescription(PanTiltLimits panTiltLimits)
        {
            // No limits gives null, not an unbounded range.
            return panTiltLimits == null ? null : ConvertSpaceDescription(panTiltLimits.Range);
        }

        /// <summary>
        /// Converts an Api ISpace2DDescription to a Space2DDescription
        /// </summary>
        private static Space2DDescription ConvertSpaceDescription(Telvonex.Onvif.Api.Space2DDescription description)
        {
            // XRange and YRange are passed as given and may be null.
            return new Space2DDescription(description.XRange, description.YRange);
        }

        /// <summary>
        /// Converts Api ZoomLimits to a Space1DDescription
        /// </summary>
        private static Space1DDescription ConvertSpaceDescription(ZoomLimits zoomLimits)
        {
            return zoomLimits == null ? null : ConvertSpaceDescription(zoomLimits.Range);
        }

        /// <summary>
        /// Converts an Api ISpace1DDescription to a Space1DDescription
        /// </summary>
        private static Space1DDescription ConvertSpaceDescription(Telvonex.Onvif.Api.Space1DDescription description)
        {
            return new Space1DDescription(description.XRange);
        }

        /// <summary>
        /// Converts the API data type PTZPreset to the PTZ data type Preset.
        /// </summary>
        private static Preset ToPreset(PTZPreset preset)
        {
            // A preset without a stored position keeps a null Position; the name may be null.
            return new Preset(
                    preset.PTZPosition != null ? ToPosition(preset.PTZPosition) : null,
                    (PresetId)preset.token,
                    preset.Name);
        }

        /// <summary>
        /// Converts the API data type PTZVector to the PTZ data type Vector.
        /// </summary>
        private static Vector ToPosition(PTZVector position)
        {
            return new Vector(
                        ToVector2D(position.PanTilt),
                        ToVector1D(position.Zoom));
        }
    }
}
