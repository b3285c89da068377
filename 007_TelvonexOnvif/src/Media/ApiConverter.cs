/*
 * Converts ONVIF media data between the generated wire types (the Api types) and the program's own
 * media model, in both directions. Device responses enter through methods such as ToProfile,
 * ToVideoEncoderOptions and ToVideoSourceConfigurationOptions. These hand each nested part to
 * small converters for encodings, codec profiles, resolutions, rate limits, integer ranges and
 * multicast settings, while the ToApi methods build the outgoing request objects. Rotation is read
 * from the typed extension when present; otherwise it is found by walking raw XmlElement arrays
 * that belong to the ONVIF schema namespace. Missing required tokens or parts throw
 * OnvifResponseException, while the XML walkers log at debug level and return null on any
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.Onvif.Api;
using CA.Core.Extensions.System;
using static Telvonex.Core.Text.Txt;

namespace Telvonex.Onvif.Media
{
    /// <summary>
    /// Stateless extension and helper methods; the only shared value is the schema namespace
    /// constant used by the XML walkers.
    /// </summary>
    internal static class ApiConverter
    {
        /// <summary>
        /// A null profile or a missing token is rejected, but each nested configuration may come
        /// back null: video source, audio source and audio encoder parts become null when their own
        /// token is missing, and the video encoder part becomes null when absent.
        /// </summary>
        public static OnvifProfile ToProfile(this Api.Profile profile)
        {
            if (profile == null)
                throw new OnvifResponseException("Empty media profile.");
            if (profile.token == null)
                throw new OnvifResponseException("Missing profile token.");
            // The fixed flag defaults to true and is only overridden when the response marks it as
            // specified, so a device that omits the element yields a fixed profile.
            var fixedProfile = true;
            if (profile.fixedSpecified)
                fixedProfile = profile.@fixed;

            return new OnvifProfile(new ProfileId(profile.token), profile.Name,
                fixedProfile, ToVideoSourceConfiguration(profile.VideoSourceConfiguration),
                ToVideoEncoderConfiguration(profile.VideoEncoderConfiguration),
                ToAudioSourceConfiguration(profile.AudioSourceConfiguration),
                ToAudioEncoderConfigurationInfo(profile.AudioEncoderConfiguration),
                Ptz.ApiConverter.ToPtzConfiguration(profile.PTZConfiguration));
        }

        /// <summary>
        /// Covers only H264, JPEG and MPEG4; any other model value, including H265, reaches the
        /// failure at the end.
        /// </summary>
        public static Api.VideoEncoding ToApiVideoEncoding(VideoEncoding source)
        {
            switch (source)
            {
                case VideoEncoding.H264:
                    return Api.VideoEncoding.H264;
                case VideoEncoding.Jpeg:
                    return Api.VideoEncoding.JPEG;
                case VideoEncoding.Mpeg4:
                    return Api.VideoEncoding.MPEG4;
            }
            throw Asserter.FailException("Unsupported video encoding: {0}", source);
        }

        /// <summary>
        /// Inverse of ToApiVideoEncoding over the same three encodings.
        /// </summary>
        public static VideoEncoding ToVideoEncoding(Api.VideoEncoding source)
        {
            switch (source)
            {
                case Api.VideoEncoding.H264:
                    return VideoEncoding.H264;
                case Api.VideoEncoding.JPEG:
                    return VideoEncoding.Jpeg;
                case Api.VideoEncoding.MPEG4:
                    return VideoEncoding.Mpeg4;
            }
            throw Asserter.FailException("Unsupported video encoding: {0}", source);
        }

        /// <summary>
        /// Matches the exact upper-case names, so "h264" or a null string falls through to the
        /// failure; unlike the enum-based overloads, this one also accepts "H265".
        /// </summary>
        public static VideoEncoding ToVideoEncoding(string encoding)
        {
            switch (encoding)
            {
                case "H264":
                    return VideoEncoding.H264;
                case "JPEG":
                    return VideoEncoding.Jpeg;
                case "MPEG4":
                    return VideoEncoding.Mpeg4;
                case "H265":
                    return VideoEncoding.H265;
            }
            throw Asserter.FailException("Unsupported video encoding: {0}", encoding);
        }

        public static Api.VideoResolution ToApiVideoResolution(Onvif.Media.VideoResolution source)
        {
            return new Api.VideoResolution { Width = source.Width, Height = source.Height };
        }

        public static Onvif.Media.VideoResolution ToVideoResolution(Api.VideoResolution source)
        {
            return new Onvif.Media.VideoResolution(source.Width, source.Height);
        }

        /// <summary>
        /// Null passes through. The frame rate limit is rounded up before the integer cast, so
        /// 29.97 becomes 30 and 25.0 stays 25.
        /// </summary>
        public static VideoRateControl ToVideoRateControl(VideoRateLimit source)
        {
            return source == null ? null : new VideoRateControl
            {
                FrameRateLimit = (int)Math.Ceiling(source.FrameRateLimit),
                EncodingInterval = source.EncodingInterval,
                BitrateLimit = source.BitRateLimit
            };
        }

        public static VideoRateLimit ToVideoRateLimit(VideoRateControl source)
        {
            // Argument order is bitrate, encoding interval, then frame rate, so a round trip gives
            // back the integer frame rate rather than any original fraction.
            return source == null ? null : new VideoRateLimit(source.BitrateLimit, source.EncodingInterval, source.FrameRateLimit);
        }

        /// <summary>
        /// The nested ranges may come back null; a missing profile list gives an empty one.
        /// </summary>
        public static Onvif.Media.Mpeg4Options ToMpeg4Options(Api.Mpeg4Options source)
        {
            // A missing resolution list stays null here, because ToVideoResolutions returns null
            // rather than an empty array; only the profile list gets an empty default.
            return source == null ? null
                : new Onvif.Media.Mpeg4Options(
                    ToIntRange(source.EncodingIntervalRange),
                    ToIntRange(source.FrameRateRange),
                    ToIntRange(source.GovLengthRange),
                    source.Mpeg4ProfilesSupported?.Select(ToMpeg4Profile).ToArray() ?? new Mpeg4Profile[0],
                    ToVideoResolutions(source.ResolutionsAvailable));
        }

        /// <summary>
        /// Only the simple and advanced simple profiles have wire values; anything else throws.
        /// </summary>
        public static Api.Mpeg4Profile ToApiMpeg4Profile(Mpeg4Profile source)
        {
            switch (source)
            {
                case Mpeg4Profile.SimpleProfile:
                    return Api.Mpeg4Profile.SP;
                case Mpeg4Profile.AdvancedSimpleProfile:
                    return Api.Mpeg4Profile.ASP;
            }
            throw Asserter.FailException("Unsupported MPEG-4 profile: {0}", source);
        }

        /// <summary>
        /// Inverse of ToApiMpeg4Profile; any wire profile other than SP or ASP throws.
        /// </summary>
        public static Mpeg4Profile ToMpeg4Profile(Api.Mpeg4Profile source)
        {
            switch (source)
            {
                case Api.Mpeg4Profile.SP:
                    return Mpeg4Profile.SimpleProfile;
                case Api.Mpeg4Profile.ASP:
                    return Mpeg4Profile.AdvancedSimpleProfile;
            }
            throw Asserter.FailException("Unsupported MPEG-4 profile: {0}", source);
        }

        public static Api.Mpeg4Configuration ToApiMpeg4Configuration(Onvif.Media.Mpeg4Configuration source)
        {
            // Null passes through; GOV length is copied as is and the profile conversion may
            // throw.
            return source == null ? null : new Api.Mpeg4Configuration
            {
                GovLength = source.GovLength,
                Mpeg4Profile = ToApiMpeg4Profile(source.Profile)
            };
        }

        public static Onvif.Media.Mpeg4Configuration ToMpeg4Configuration(Api.Mpeg4Configuration source)
        {
            // Null passes through; an unsupported wire profile throws through ToMpeg4Profile.
            return source == null ? null : new Onvif.Media.Mpeg4Configuration(source.GovLength, ToMpeg4Profile(source.Mpeg4Profile));
        }

        public static H264Configuration ToH264Configuration(Api.H264Configuration source)
        {
            // Null passes through; the profile conversion throws for values outside the four known
            // profiles.
            return source == null ? null : new H264Configuration(source.GovLength, ToH264Profile(source.H264Profile));
        }

        /// <summary>
        /// Unlike the MPEG-4 and JPEG paths, H.264 options must be complete: each of the five parts
        /// is checked, and a missing one throws with its property name, for example "Missing
        /// FrameRateRange.".
        /// </summary>
        public static Onvif.Media.H264Options ToH264Options(Api.H264Options source)
        {
            if (source == null)
                return null;
            ThrowIfNull(source.EncodingIntervalRange, nameof(source.EncodingIntervalRange));
            ThrowIfNull(source.FrameRateRange, nameof(source.FrameRateRange));
            ThrowIfNull(source.GovLengthRange, nameof(source.GovLengthRange));
            ThrowIfNull(source.H264ProfilesSupported, nameof(source.H264ProfilesSupported));
            ThrowIfNull(source.ResolutionsAvailable, nameof(source.ResolutionsAvailable));
            return new Onvif.Media.H264Options(
                ToIntRange(source.EncodingIntervalRange),
                ToIntRange(source.FrameRateRange),
                ToIntRange(source.GovLengthRange),
                ToH264ProfilesSupported(source.H264ProfilesSupported),
                ToVideoResolutions(source.ResolutionsAvailable));
        }

        /// <summary>
        /// Maps the four known H.264 profiles; any other wire value throws.
        /// </summary>
        public static H264Profile ToH264Profile(Api.H264Profile source)
        {
            switch (source)
            {
                case Api.H264Profile.Baseline:
                    return H264Profile.Baseline;
                case Api.H264Profile.Extended:
                    return H264Profile.Extended;
                case Api.H264Profile.High:
                    return H264Profile.High;
                case Api.H264Profile.Main:
                    return H264Profile.Main;
            }
            throw Asserter.FailException("Unsupported H.264 profile: {0}", source);
        }

        public static Api.H264Configuration ToApiH264Configuration(Onvif.Media.H264Configuration source)
        {
            // Null passes through; GOV length is copied and the profile is mapped through
            // ToApiH264Profile.
            return source == null ? null : new Api.H264Configuration
            {
                GovLength = source.GovLength,
                H264Profile = ToApiH264Profile(source.Profile)
            };
        }

        /// <summary>
        /// Inverse of ToH264Profile over the same four profiles.
        /// </summary>
        public static Api.H264Profile ToApiH264Profile(H264Profile source)
        {
            switch (source)
            {
                case H264Profile.Baseline:
                    return Api.H264Profile.Baseline;
                case H264Profile.Extended:
                    return Api.H264Profile.Extended;
                case H264Profile.High:
                    return Api.H264Profile.High;
                case H264Profile.Main:
                    return Api.H264Profile.Main;
            }
            throw Asserter.FailException("Unsupported H.264 profile: {0}", source);
        }

        public static AudioSourceId ToAudioSource(this Api.AudioSource source)
        {
            // Wraps the token as given, with no null check on the source.
            return new AudioSourceId(source.token);
        }

        public static Onvif.Media.AudioSourceConfiguration ToAudioSourceConfiguration(this Api.AudioSourceConfiguration source)
        {
            // A configuration without its own token counts as absent and yields null, but one that
            // has a token and no source token is treated as a malformed response and throws.
            if (source?.token == null)
                return null;
            if (source.SourceToken == null)
                throw new OnvifResponseException("Missing source token.");
            return new Onvif.Media.AudioSourceConfiguration(new AudioSourceConfigurationId(source.token),
                new AudioSourceId(source.SourceToken));
        }

        public static Onvif.Media.AudioEncoderConfigurationInfo ToAudioEncoderConfigurationInfo(Api.AudioEncoderConfiguration source)
        {
            // Same absent-when-no-token rule as the source configurations; an encoding outside
            // G711, G726 and AAC throws ArgumentOutOfRangeException.
            if (source?.token == null)
                return null;
            return new Onvif.Media.AudioEncoderConfigurationInfo(new AudioEncoderConfigurationId(source.token),
                source.UseCount, ToAudioEncoding(source.Encoding));
        }

        public static VideoSourceId ToVideoSource(this Api.VideoSource source)
        {
            // Wraps the token as given, with no null check on the source.
            return new VideoSourceId(source.token);
        }

        /// <summary>
        /// Missing token gives null, a missing source token throws. Rotation mode and degree are
        /// each resolved from the typed Extension first and the raw Any elements second.
        /// </summary>
        public static Onvif.Media.VideoSourceConfiguration ToVideoSourceConfiguration(this Api.VideoSourceConfiguration source)
        {
            if (source?.token == null)
                return null;
            if (source.SourceToken == null)
                throw new OnvifResponseException("Missing source token.");
            return new Onvif.Media.VideoSourceConfiguration(
                new VideoSourceConfigurationId(source.token),
                new VideoSourceId(source.SourceToken),
                source.Name,
                source.UseCount,
                source.Bounds,
                ToRotateMode(source.Extension, source.Any), ToDegree(source.Extension, source.Any));
        }

        /// <summary>
        /// Returns null when neither source exists. A typed Rotate whose mode matches AUTO, ON or
        /// OFF wins; otherwise the raw elements are searched, and their absence gives null.
        /// </summary>
        public static RotateMode? ToRotateMode(Api.VideoSourceConfigurationExtension extension, System.Xml.XmlElement[] any = null)
        {
            if (extension == null && any == null)
                return null;

            if (extension?.Rotate != null)
            {
                switch (extension.Rotate.Mode)
                {
                    case Api.RotateMode.AUTO: return RotateMode.AUTO;
                    case Api.RotateMode.ON: return RotateMode.ON;
                    case Api.RotateMode.OFF: return RotateMode.OFF;
                }
            }

            return any == null ? null : ToRotateMode(any);
        }

        /// <summary>
        /// Walks Any for an Extension element in the schema namespace, then its Rotate child, then
        /// Mode, and returns the first text node that parses as a RotateMode name. Parsing is
        /// case-sensitive, so "ON" matches and "On" does not.
        /// </summary>
        public static RotateMode? ToRotateMode(System.Xml.XmlElement[] any)
        {
            try
            {
                foreach(var element in any)
                {
                    if (element.LocalName == "Extension" &&
                        element.NamespaceURI == NamespaceURI)
                    {
                        foreach (var childElement in element.ChildNodes)
                        {
                            // A child node that is not an element makes the cast yield null, so
                            // the next member access throws and the catch block ends the whole
                            // search with null.
                            var child = childElement as System.Xml.XmlElement;
                            if (child.LocalName == "Rotate")
                            {
                                foreach(var varElement in child.ChildNodes)
                                {
                                    var rotateChild = varElement as System.Xml.XmlElement;
                                    if (rotateChild.LocalName == "Mode")
                                    {
                                        foreach (var res in rotateChild.ChildNodes)
                                        {
                                            var modeStr = (res as System.Xml.XmlText).Value;
                                            RotateMode mode;
                                            if (Enum.TryParse(modeStr, out mode))
                                                return mode;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // No Extension/Rotate/Mode path with parsable text was found.
                return null;
            }
            catch (Exception exception)
            {
                // Failures are logged at debug level and reported as null, so a bad rotation
                // element leaves rotation unknown instead of failing the whole configuration.
                Log.Debug($"Failed to convert rotation mode from ONVIF device :{exception}");
                return null;
            }
        }

        /// <summary>
        /// A typed Rotate degree is returned as stored, while a degree from raw XML must be 0, 90,
        /// 180 or 270, otherwise null is returned.
        /// </summary>
        public static int? ToDegree(Api.VideoSourceConfigurationExtension extension, System.Xml.XmlElement[] any = null)
        {
            if (extension == null && any == null)
                return null;

            if (extension?.Rotate != null)
                return extension.Rotate.Degree;

            if (any == null)
                return null;

            var degree = ToDegree(any);
            // Switching on a nullable int, null matches no case and so also ends as null; for
            // example, a raw value "45" parses to 45 and is then dropped.
            switch (degree)
            {
                case 0:
                case 90:
                case 180:
                case 270:
                    return degree;
            }
            return null;
        }

        /// <summary>
        /// Same walk as the raw-XML rotate-mode reader, but it reads the Degree element and returns
        /// the first text node that parses as an integer.
        /// </summary>
        public static int? ToDegree(System.Xml.XmlElement[] any)
        {
            try
            {
                foreach (var element in any)
                {
                    if (element.LocalName == "Extension" &&
                        element.NamespaceURI == NamespaceURI)
                    {
                        foreach (var childElement in element.ChildNodes)
                        {
                            var child = childElement as System.Xml.XmlElement;
                            if (child.LocalName == "Rotate")
                            {
                                foreach (var varElement in child.ChildNodes)
                                {
                                    var rotateChild = varElement as System.Xml.XmlElement;
                                    if (rotateChild.LocalName == "Degree")
                                    {
                                        foreach (var res in rotateChild.ChildNodes)
                                        {
                                            var degreeStr = (res as System.Xml.XmlText).Value;
                                            int degree;
                                            if (Int32.TryParse(degreeStr, out degree))
                                                return degree;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // No Extension/Rotate/Degree path with an integer text was found.
                return null;
            }
            catch (Exception exception)
            {
                // Logged at debug level and reported as null, matching the rotate-mode reader.
                Log.Debug($"Failed to convert rotation degree from ONVIF device :{exception}");
                return null;
            }
        }

        public static Onvif.Media.VideoSourceConfigurationOptions ToVideoSourceConfigurationOptions(this Api.VideoSourceConfigurationOptions source)
        {
            // A null options object is treated as an invalid response. The extension's own Any
            // array feeds the raw-XML fallback of both capability lists.
            if (source == null)
                throw new OnvifResponseException("Invalid video source options response received.");

            return new Onvif.Media.VideoSourceConfigurationOptions(
                ToRotateModeCapabilities(source.Extension, source.Extension?.Any),
                ToDegreeCapabilities(source.Extension, source.Extension?.Any));
        }

        /// <summary>
        /// Returns null, with a debug log, when neither source exists. With a typed Rotate, each
        /// mode's description string is parsed as a RotateMode name, modes that do not parse are
        /// skipped, and the list is returned without consulting the raw elements.
        /// </summary>
        public static List<RotateMode?> ToRotateModeCapabilities(VideoSourceConfigurationOptionsExtension extension, System.Xml.XmlElement[] any = null)
        {
            if (extension == null && any == null)
            {
                Log.Debug("Support for optional configuration of rotation missing for ONVIF device.");
                return null;
            }

            var capabilities = new List<RotateMode?>();
            if (extension?.Rotate != null)
            {
                foreach (var mode in extension?.Rotate.Mode)
                {
                    RotateMode rotateMode;
                    if (Enum.TryParse(mode.GetDescription(), out rotateMode))
                        capabilities.Add(rotateMode);
                }
                return capabilities;
            }

            return any == null ? null : ToRotateModeCapabilities(any);
        }

        /// <summary>
        /// Here the Rotate element is expected directly in Any, not inside an Extension wrapper as
        /// in the configuration readers. All Mode texts that parse are collected.
        /// </summary>
        public static List<RotateMode?> ToRotateModeCapabilities(System.Xml.XmlElement[] any)
        {
            var capabilities = new List<RotateMode?>();
            try
            {
                foreach(var element in any)
                {
                    if (element.LocalName == "Rotate" &&
                        element.NamespaceURI == NamespaceURI)
                    {
                        foreach (var childElement in element.ChildNodes)
                        {
                            var child = childElement as System.Xml.XmlElement;
                            if (child.LocalName == "Mode")
                            {
                                foreach (var var in child.ChildNodes)
                                {
                                    var modeStr = (var as System.Xml.XmlText).Value;
                                    RotateMode mode;
                                    if (Enum.TryParse(modeStr, out mode))
                                        capabilities.Add(mode);
                                }
                            }
                        }
                        // Only the first Rotate element in the schema namespace is used; a Rotate
                        // with no parsable Mode gives an empty list, not null.
                        return capabilities;
                    }
                }
                // No Rotate element in the schema namespace was found.
                return null;
            }
            catch (Exception exception)
            {
                Log.Debug($"Failed to convert rotation mode capabilities from ONVIF device :{exception}");
                // Any exception during the walk discards partial results and yields null.
                return null;
            }
        }

        /// <summary>
        /// Walks a top-level Rotate, then DegreeList, then Items, and collects every integer text.
        /// Unlike the configuration degree reader, values are not limited to right angles.
        /// </summary>
        public static List<int?> ToDegreeCapabilities(System.Xml.XmlElement[] any)
        {
            var capabilities = new List<int?>();
            try
            {
                foreach (var element in any)
                {
                    if (element.LocalName == "Rotate" &&
                        element.NamespaceURI == NamespaceURI)
                    {
                        foreach (var childElement in element.ChildNodes)
                        {
                            var child = childElement as System.Xml.XmlElement;
                            if (child.LocalName == "DegreeList")
                            {
                                foreach (var var in child.ChildNodes)
                                {
                                    var varElement = var as System.Xml.XmlElement;
                                    if (varElement.LocalName == "Items")
                                    {
                                        foreach (var res in varElement.ChildNodes)
                                        {
                                            var degreeStr = (res as System.Xml.XmlText).Value;
                                            int degree;
                                            if (Int32.TryParse(degreeStr, out degree))
                                                capabilities.Add(degree);
                                        }
                                    }
                                }
                                // Returns once the first DegreeList has been read, even if it gave
                                // no integers.
                                return capabilities;
                            }
                        }
                    }
                }

                // No Rotate element containing a DegreeList was found.
                return null;
            }
            catch (Exception exception)
            {
                Log.Debug($"Failed to convert rotation degree capabilities from ONVIF device :{exception}");
                // Any exception during the walk discards partial results and yields null.
                return null;
            }
        }

        /// <summary>
        /// The typed degree list is preferred; when it is missing or empty, the raw elements are
        /// tried. Whatever list results gets 0 added at the front if absent, for example [90, 180]
        /// becomes [0, 90, 180], while null stays null.
        /// </summary>
        public static List<int?> ToDegreeCapabilities(VideoSourceConfigurationOptionsExtension extension, System.Xml.XmlElement[] any = null)
        {
            if (extension == null && any == null)
            {
                Log.Debug("Support for optional configuration of rotation missing for ONVIF device.");
                return null;
            }

            List<int?> capabilities = null;
            if (extension?.Rotate != null)
                capabilities = ExtractDegreesFromExtension(extension.Rotate);

            if (capabilities == null && any != null)
                capabilities = ToDegreeCapabilities(any);

            return EnsureZeroDegreeIncluded(capabilities);
        }

        public static Onvif.Media.VideoEncoderOptions ToVideoEncoderOptions(this VideoEncoderConfigurationOptions source)
        {
            // A null options object is treated as an invalid response. The codec parts differ on
            // incomplete data: H.264 throws, JPEG becomes null, and MPEG-4 keeps its null ranges.
            if (source == null)
                throw new OnvifResponseException("Invalid video encoder options response received.");
            return new Onvif.Media.VideoEncoderOptions(
                ToH264Options(source.H264),
                ToJpegOptions(source.JPEG),
                ToMpeg4Options(source.MPEG4),
                ToIntRange(source.QualityRange));
        }

        public static Onvif.Media.VideoEncoderConfigurationInfo ToInfo(this Api.VideoEncoderConfiguration configuration)
        {
            // The token is required here; ToVideoEncoderConfiguration then also throws when the
            // resolution is missing.
            if (configuration.token == null)
                throw new OnvifResponseException("Missing token.");
            var id = new VideoEncoderConfigurationId(configuration.token);
            var info = ToVideoEncoderConfiguration(configuration);
            return new Onvif.Media.VideoEncoderConfigurationInfo(id, info, configuration.UseCount);
        }

        public static Onvif.Media.AudioEncoderConfigurationInfo ToInfo(this Api.AudioEncoderConfiguration configuration)
        {
            // Wraps the token as given; an unknown encoding throws ArgumentOutOfRangeException.
            return new Onvif.Media.AudioEncoderConfigurationInfo(new AudioEncoderConfigurationId(configuration.token),
                configuration.UseCount, ToAudioEncoding(configuration.Encoding));
        }

        /// <summary>
        /// Unlike the video converters, unknown audio encodings throw ArgumentOutOfRangeException
        /// rather than going through Asserter.
        /// </summary>
        public static Onvif.Media.AudioEncoding ToAudioEncoding(Api.AudioEncoding encoding)
        {
            switch (encoding)
            {
                case Api.AudioEncoding.G711:
                    return Onvif.Media.AudioEncoding.G711;
                case Api.AudioEncoding.G726:
                    return Onvif.Media.AudioEncoding.G726;
                case Api.AudioEncoding.AAC:
                    return Onvif.Media.AudioEncoding.Aac;
                default:
                    throw new ArgumentOutOfRangeException(nameof(encoding));
            }
        }

        /// <summary>
        /// Exact upper-case match, so "aac" or null throws ArgumentOutOfRangeException.
        /// </summary>
        public static Onvif.Media.AudioEncoding ToAudioEncoding(string encoding)
        {
            switch (encoding)
            {
                case "G711":
                    return Onvif.Media.AudioEncoding.G711;
                case "G726":
                    return Onvif.Media.AudioEncoding.G726;
                case "AAC":
                    return Onvif.Media.AudioEncoding.Aac;
                default:
                    throw new ArgumentOutOfRangeException(nameof(encoding));
            }
        }

        /// <summary>
        /// Null gives null, while a configuration without a resolution throws. Name, quality,
        /// session timeout and the raw Any/AnyAttr data pass through unchanged, and multicast
        /// becomes null when its address is missing.
        /// </summary>
        public static Onvif.Media.VideoEncoderConfiguration ToVideoEncoderConfiguration(this Api.VideoEncoderConfiguration configuration)
        {
            if (configuration == null)
                return null;
            if (configuration.Resolution == null)
                throw new OnvifResponseException("Missing video resolution.");
            return new Onvif.Media.VideoEncoderConfiguration(
                configuration.Name,
                ToVideoEncoding(configuration.Encoding),
                ToVideoResolution(configuration.Resolution),
                configuration.Quality,
                ToVideoRateLimit(configuration.RateControl),
                ToMpeg4Configuration(configuration.MPEG4),
                ToH264Configuration(configuration.H264),
                ToMulticastConfiguration(configuration.Multicast),
                configuration.SessionTimeout, configuration.Any, configuration.AnyAttr);
        }

        /// <summary>
        /// Builds the request object for a given configuration id. Quality is narrowed to float,
        /// and the Any and AnyAttr sequences are copied into new arrays.
        /// </summary>
        public static Api.VideoEncoderConfiguration ToApiVideoEncoderConfiguration(this VideoEncoderConfigurationId id,
            Onvif.Media.VideoEncoderConfiguration configuration)
        {
            var apiVideoEncoderConfig = new Api.VideoEncoderConfiguration
            {
                token = id.Token,
                Name = configuration.Name,
                Encoding = ToApiVideoEncoding(configuration.VideoEncoding),
                Resolution = ToApiVideoResolution(configuration.VideoResolution),
                Quality = (float)configuration.Quality,
                RateControl = ToVideoRateControl(configuration.VideoRateLimit),
                H264 = ToApiH264Configuration(configuration.H264Configuration),
                MPEG4 = ToApiMpeg4Configuration(configuration.Mpeg4Configuration),
                Multicast = ToApiMulticastConfiguration(configuration.Multicast),
                SessionTimeout = configuration.SessionTimeout,
                Any = configuration.Any?.ToArray(),
                AnyAttr = configuration.AnyAttribute?.ToArray()
            };
            return apiVideoEncoderConfig;
        }

        /// <summary>
        /// The source token comes from the model's video source id. Rotation is encoded by
        /// ToApiExtension, which may return null and so leave the extension out entirely.
        /// </summary>
        public static Api.VideoSourceConfiguration ToApiVideoSourceConfiguration(this VideoSourceConfigurationId id, Onvif.Media.VideoSourceConfiguration configuration)
        {
            var apiVideoSourceConfig = new Api.VideoSourceConfiguration
            {
                SourceToken = configuration.VideoSource.Token,
                token = id.Token,
                Name = configuration.Name,
                UseCount = configuration.UseCount,
                Bounds = configuration.Bounds,
                Extension = ToApiExtension(configuration.RotateMode, configuration.Degree)
            };
            return apiVideoSourceConfig;
        }

        /// <summary>
        /// The wire mode starts as OFF and is replaced when a model mode is given.
        /// </summary>
        public static Api.VideoSourceConfigurationExtension ToApiExtension(RotateMode? rotateMode, int? degree)
        {
            Api.RotateMode rMode = Api.RotateMode.OFF;
            if (rotateMode.HasValue)
            {
                switch (rotateMode)
                {
                    case RotateMode.ON:
                        rMode = Api.RotateMode.ON;
                        break;
                    case RotateMode.OFF:
                        rMode = Api.RotateMode.OFF;
                        break;
                    case RotateMode.AUTO:
                        rMode = Api.RotateMode.AUTO;
                        break;
                }
            }
            // Comparing a null mode with these values is false, so a null mode falls to the final
            // branch. AUTO or OFF carry only the mode and drop any degree, for example (AUTO, 180)
            // sends just AUTO.
            if (rotateMode == RotateMode.AUTO || rotateMode == RotateMode.OFF)
            {
                return new Api.VideoSourceConfigurationExtension
                {
                    Rotate = new Api.Rotate
                    {
                        Mode = rMode
                    }
                };
            }
            else if (rotateMode == RotateMode.ON && degree != null)
            {
                // ON with a degree sets DegreeSpecified so the degree is emitted, for example (ON,
                // 90) sends ON and 90; ON without a degree returns null instead.
                return new Api.VideoSourceConfigurationExtension
                {
                    Rotate = new Api.Rotate
                    {
                        Mode = rMode,
                        Degree = degree.Value,
                        DegreeSpecified = true
                    }
                };
            }
            else
                return null;
        }

        public static Onvif.IntRange ToIntRange(Api.IntRange source)
        {
            // Null passes through; minimum and maximum are copied without an ordering check.
            return source == null ? null : new Onvif.IntRange(source.Min, source.Max);
        }

        public static Onvif.Media.ServiceCapabilities ToServiceCapabilities(this Capabilities4 response)
        {
            // The profile limit stays null unless the response exists, has profile capabilities,
            // and marks the maximum as specified.
            int? maximumNumberOfProfiles = null;
            var profileCapabilities = response?.ProfileCapabilities;
            if (profileCapabilities != null && profileCapabilities.MaximumNumberOfProfilesSpecified)
            {
                maximumNumberOfProfiles = profileCapabilities.MaximumNumberOfProfiles;
            }
            return new Onvif.Media.ServiceCapabilities(maximumNumberOfProfiles);
        }

        public static Onvif.Media.AudioOutputId ToAudioOutputId(this AudioOutput output)
        {
            // Wraps the token as given.
            return new Onvif.Media.AudioOutputId(output.token);
        }

        private static List<int?> ExtractDegreesFromExtension(RotateOptions rotateOptions)
        {
            // Null or empty lists return null so that ToDegreeCapabilities falls back to the raw
            // XML elements.
            if (rotateOptions?.DegreeList == null || rotateOptions.DegreeList.Length == 0)
                return null;
            var degrees = new List<int?>();
            foreach(int degree in rotateOptions.DegreeList)
                degrees.Add(degree);
            return degrees;
        }

        /// <summary>
        /// JPEG options are dropped entirely, rather than rejected, when the interval range,
        /// frame-rate range or resolution list is missing.
        /// </summary>
        private static Onvif.Media.JpegOptions ToJpegOptions(Api.JpegOptions source)
        {
            if (source == null)
                return null;
            var encodingIntervalRange = ToIntRange(source.EncodingIntervalRange);
            var frameRateRange = ToIntRange(source.FrameRateRange);
            var resolutionsAvailable = ToVideoResolutions(source.ResolutionsAvailable);
            if (encodingIntervalRange == null || frameRateRange == null || resolutionsAvailable == null)
                return null;
            return new Onvif.Media.JpegOptions(
                encodingIntervalRange,
                frameRateRange,
                resolutionsAvailable);
        }

        /// <summary>
        /// Null yields null rather than an empty array, which ToJpegOptions relies on to spot a
        /// missing list.
        /// </summary>
        private static Onvif.Media.VideoResolution[] ToVideoResolutions(IEnumerable<Api.VideoResolution> resolutions)
        {
            return resolutions?.Select(ToVideoResolution).ToArray();
        }

        /// <summary>
        /// Mutates the given list in place; null and empty lists are returned untouched, so an
        /// empty capability list never gains a lone 0.
        /// </summary>
        private static List<int?> EnsureZeroDegreeIncluded(List<int?> degrees)
        {
            if (degrees != null && degrees.Count > 0 && !degrees.Contains(0))
                degrees.Insert(0, 0);
            return degrees;
        }

        /// <summary>
        /// Null yields null; any profile outside the four known ones throws.
        /// </summary>
        private static Onvif.Media.H264Profile[] ToH264ProfilesSupported(IEnumerable<Api.H264Profile> source)
        {
            return source?.Select(ToH264Profile).ToArray();
        }

        private static Onvif.Media.MulticastConfiguration ToMulticastConfiguration(Api.MulticastConfiguration configuration)
        {
            // A multicast block without an address counts as absent.
            if (configuration?.Address == null)
                return null;
            return new Onvif.Media.MulticastConfiguration(ToIPAddress(configuration.Address), configuration.Port,
                configuration.TTL, configuration.AutoStart, configuration.Any, configuration.AnyAttr);
        }

        private static OnvifIPAddress ToIPAddress(IPAddress apiIPAddress)
        {
            // Only an IPv6 type sets the flag; both address fields are carried over whatever the
            // type.
            return new OnvifIPAddress(apiIPAddress.Type == IPType.IPv6, apiIPAddress.IPv4Address, apiIPAddress.IPv6Address);
        }

        private static Api.MulticastConfiguration ToApiMulticastConfiguration(Onvif.Media.MulticastConfiguration configuration)
        {
            // Fields are copied one to one, and the raw Any and AnyAttr sequences are copied into
            // new arrays.
            var apiMultiCastConfiguration = new Api.MulticastConfiguration
            {
                Address = ToApiIPAddress(configuration.Address),
                Port = configuration.Port,
                TTL = configuration.Ttl,
                AutoStart = configuration.AutoStart,
                Any = configuration.Any?.ToArray(),
                AnyAttr = configuration.AnyAttribute?.ToArray()
            };
            return apiMultiCastConfiguration;
        }

        private static Api.IPAddress ToApiIPAddress(OnvifIPAddress onvifIPAddress)
        {
            // Any address not flagged as IPv6 is sent as IPv4.
            Api.IPType iPType = onvifIPAddress.IsIPv6 ? Api.IPType.IPv6 : Api.IPType.IPv4;
            var apiIpAddress = new Api.IPAddress
            {
                Type = iPType, IPv4Address = onvifIPAddress.Ipv4Address,
                IPv6Address = onvifIPAddress.Ipv6Address
            };
            return apiIpAddress;
        }

        /// <summary>
        /// Throws OnvifResponseException whose message names the missing part, as in "Missing
        /// GovLengthRange.".
        /// </summary>
        private static void ThrowIfNull(object value, string text)
        {
            if (value == null)
                throw new OnvifResponseException(I($"Missing {text}."));
        }

        /// <summary>
        /// The XML walkers only match elements in this namespace, so same-named elements from other
        /// namespaces are ignored.
        /// </summary>
        private const string NamespaceURI = "http://www.onvif.org/ver10/schema";
    }
}
