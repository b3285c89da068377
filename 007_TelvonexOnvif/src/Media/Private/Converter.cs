/*
 * Maps media service data between the generated Api types and the Telvonex contract types:
 * profiles, video and audio source and encoder configurations, encoder options, resolutions, rate
 * limits and service capabilities. Most inbound conversions return null for null input, so
 * optional parts of a reply such as the MPEG-4 or H.264 sections stay absent instead of failing.
 * The ToApi* methods build objects to send back to the device. Enum switches throw the
 * Asserter.FailException result for unmapped values, except ToAudioEncoding, which throws
 * ArgumentOutOfRangeException. ToProfile and ToVideoEncoderOptions sit at the top and fan out to
 * the smaller helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;

namespace Telvonex.Onvif.Media.Private
{
  internal class Converter
  {
    public static OnvifProfile ToProfile(Telvonex.Onvif.Api.Profile profile)
    {
      // This defaults to fixed when the device leaves the attribute out: with fixedSpecified
      // false, the result is true whatever @fixed holds.
      bool fixedProfile = true;
      if (profile.fixedSpecified)
        fixedProfile = profile.@fixed;

      // Any nested configuration may be missing from the reply. The helpers return null for a
      // missing one rather than throwing, so a partly configured profile still converts. A video
      // source configuration also counts as missing when its token is null.
      return new OnvifProfile(new ProfileId(profile.token), profile.Name, fixedProfile,
        ToVideoSourceConfiguration(profile.VideoSourceConfiguration),
        ToVideoEncoderConfiguration(profile.VideoEncoderConfiguration),
        ToAudioSourceConfiguration(profile.AudioSourceConfiguration),
        ToAudioEncoderConfigurationInfo(profile.AudioEncoderConfiguration));
    }

    public static Telvonex.Onvif.Api.VideoEncoding ToApiVideoEncoding(VideoEncoding source)
    {
      // Only H.264, JPEG and MPEG-4 have counterparts; any other contract value throws.
      switch (source)
      {
      case VideoEncoding.H264:
        return Telvonex.Onvif.Api.VideoEncoding.H264;
      case VideoEncoding.Jpeg:
        return Telvonex.Onvif.Api.VideoEncoding.JPEG;
      case VideoEncoding.Mpeg4:
        return Telvonex.Onvif.Api.VideoEncoding.MPEG4;
      default:
        throw Asserter.FailException("Unsupported video encoding: {0}", source);
      }
    }

    public static VideoEncoding ToVideoEncoding(Telvonex.Onvif.Api.VideoEncoding source)
    {
      // This is the reverse of ToApiVideoEncoding, with the same three encodings. A device
      // reporting any other encoding makes the whole encoder configuration conversion throw.
      switch (source)
      {
      case Telvonex.Onvif.Api.VideoEncoding.H264:
        return VideoEncoding.H264;
      case Telvonex.Onvif.Api.VideoEncoding.JPEG:
        return VideoEncoding.Jpeg;
      case Telvonex.Onvif.Api.VideoEncoding.MPEG4:
        return VideoEncoding.Mpeg4;
      default:
        throw Asserter.FailException("Unsupported video encoding: {0}", source);
      }
    }

    public static Telvonex.Onvif.Api.VideoResolution ToApiVideoResolution(VideoResolution source)
    {
      return new Telvonex.Onvif.Api.VideoResolution {Width = source.Width, Height = source.Height};
    }

    public static VideoResolution ToVideoResolution(Telvonex.Onvif.Api.VideoResolution source)
    {
      return new VideoResolution(source.Width, source.Height);
    }

    public static Telvonex.Onvif.Api.VideoRateControl ToVideoRateControl(VideoRateLimit source)
    {
      // Math.Ceiling rounds the frame rate limit up, never down, before the cast to int. For
      // example, a limit of 12.5 goes out as 13, and 30.0 stays 30.
      return new Telvonex.Onvif.Api.VideoRateControl
      {
        FrameRateLimit = (int) Math.Ceiling(source.FrameRateLimit),
        EncodingInterval = source.EncodingInterval,
        BitrateLimit = source.BitRateLimit
      };
    }

    public static VideoRateLimit ToVideoRateLimit(Telvonex.Onvif.Api.VideoRateControl source)
    {
      // The constructor takes bit rate first, then encoding interval, then frame rate, an order
      // that differs from the field order in ToVideoRateControl.
      return new VideoRateLimit(source.BitrateLimit, source.EncodingInterval, source.FrameRateLimit);
    }

    /// <summary>
    /// Null means the device offers no MPEG-4 options. A missing supported profile list yields
    /// null, and one unknown profile fails the whole conversion.
    /// </summary>
    public static Mpeg4Options ToMpeg4Options(Telvonex.Onvif.Api.Mpeg4Options source)
    {
      if (source != null)
      {
        return new Mpeg4Options(ToIntRange(source.EncodingIntervalRange), ToIntRange(source.FrameRateRange),
          ToIntRange(source.GovLengthRange),
          source.Mpeg4ProfilesSupported?.Select(ToMpeg4Profile).ToArray(), ToVideoResolutions(source.ResolutionsAvailable));
      }
      return null;
    }

    public static Telvonex.Onvif.Api.Mpeg4Profile ToApiMpeg4Profile(Mpeg4Profile source)
    {
      switch (source)
      {
      // Only the simple and advanced simple profiles map; any other value throws.
      case Mpeg4Profile.SimpleProfile:
        return Telvonex.Onvif.Api.Mpeg4Profile.SP;
      case Mpeg4Profile.AdvancedSimpleProfile:
        return Telvonex.Onvif.Api.Mpeg4Profile.ASP;
      default:
        throw Asserter.FailException("Unsupported MPEG-4 profile: {0}", source);
      }
    }

    public static Mpeg4Profile ToMpeg4Profile(Telvonex.Onvif.Api.Mpeg4Profile source)
    {
      switch (source)
      {
      case Telvonex.Onvif.Api.Mpeg4Profile.SP:
        return Mpeg4Profile.SimpleProfile;
      case Telvonex.Onvif.Api.Mpeg4Profile.ASP:
        return Mpeg4Profile.AdvancedSimpleProfile;
      default:
        throw Asserter.FailException("Unsupported MPEG-4 profile: {0}", source);
      }
    }
    
    public static Telvonex.Onvif.Api.Mpeg4Configuration ToApiMpeg4Configuration(Mpeg4Configuration source)
    {
      // Null in gives null out, so an encoder configuration without an MPEG-4 section leaves that
      // Api field unset. A present section with an unmapped profile throws.
      if (source != null)
      {
        return new Telvonex.Onvif.Api.Mpeg4Configuration
        {
          GovLength = source.GovLength,
          Mpeg4Profile = ToApiMpeg4Profile(source.Profile)
        };
      }
      return null;
    }

    public static Mpeg4Configuration ToMpeg4Configuration(Telvonex.Onvif.Api.Mpeg4Configuration source)
    {
      // A reply without an MPEG-4 section gives null here. A present section whose profile is
      // unmapped throws.
      if (source != null)
      {
        return new Mpeg4Configuration(source.GovLength, ToMpeg4Profile(source.Mpeg4Profile));
      }
      return null;
    }

    public static H264Configuration ToH264Configuration(Telvonex.Onvif.Api.H264Configuration source)
    {
      // Null in gives null out, so an encoder configuration without an H.264 section converts with
      // no H.264 configuration.
      if (source != null)
      {
        return new H264Configuration(source.GovLength, ToH264Profile(source.H264Profile));
      }
      return null;
    }

    /// <summary>
    /// As in the MPEG-4 converter, a missing supported-profile list yields null here rather than
    /// throwing.
    /// </summary>
    public static H264Options ToH264Options(Telvonex.Onvif.Api.H264Options source)
    {
      if (source != null)
      {
        return new H264Options(ToIntRange(source.EncodingIntervalRange), ToIntRange(source.FrameRateRange),
          ToIntRange(source.GovLengthRange), ToH264ProfilesSupported(source.H264ProfilesSupported), 
          ToVideoResolutions(source.ResolutionsAvailable));
      }
      return null;
    }

    public static H264Profile ToH264Profile(Telvonex.Onvif.Api.H264Profile source)
    {
      switch (source)
      {
      // The four profiles map one to one by name; any other value throws.
      case Telvonex.Onvif.Api.H264Profile.Baseline:
        return H264Profile.Baseline;
      case Telvonex.Onvif.Api.H264Profile.Extended:
        return H264Profile.Extended;
      case Telvonex.Onvif.Api.H264Profile.High:
        return H264Profile.High;
      case Telvonex.Onvif.Api.H264Profile.Main:
        return H264Profile.Main;
      default:
        throw Asserter.FailException("Unsupported H.264 profile: {0}", source);
      }
    }

    public static Telvonex.Onvif.Api.H264Configuration ToApiH264Configuration(H264Configuration source)
    {
      // Null in gives null out, matching ToApiMpeg4Configuration for configurations that have no
      // H.264 section.
      if (source != null)
      {
        return new Telvonex.Onvif.Api.H264Configuration {GovLength = source.GovLength, H264Profile = ToApiH264Profile(source.Profile)};
      }
      return null;
    }

    public static Telvonex.Onvif.Api.H264Profile ToApiH264Profile(H264Profile source)
    {
      switch (source)
      {
      case H264Profile.Baseline:
        return Telvonex.Onvif.Api.H264Profile.Baseline;
      case H264Profile.Extended:
        return Telvonex.Onvif.Api.H264Profile.Extended;
      case H264Profile.High:
        return Telvonex.Onvif.Api.H264Profile.High;
      case H264Profile.Main:
        return Telvonex.Onvif.Api.H264Profile.Main;
      default:
        throw Asserter.FailException("Unsupported H.264 profile: {0}", source);
      }
    }

    public static AudioSourceId ToAudioSource(Telvonex.Onvif.Api.AudioSource source)
    {
      return new AudioSourceId(source.token);
    }

    public static AudioSourceConfiguration ToAudioSourceConfiguration(Telvonex.Onvif.Api.AudioSourceConfiguration source)
    {
      // A profile without audio gives null here rather than failing.
      if (source == null)
      {
        return null;
      }

      return new AudioSourceConfiguration(new AudioSourceConfigurationId(source.token),
        new AudioSourceId(source.SourceToken));
    }

    public static AudioEncoderConfigurationInfo ToAudioEncoderConfigurationInfo(
      Telvonex.Onvif.Api.AudioEncoderConfiguration source)
    {
      if (source == null)
      {
        return null;
      }

      // The token becomes the identifier, UseCount is copied, and the encoding goes through
      // ToAudioEncoding, which throws for encodings other than G711, G726 and AAC.
      return new AudioEncoderConfigurationInfo(new AudioEncoderConfigurationId(source.token),
        source.UseCount, ToAudioEncoding(source.Encoding));
    }

    public static VideoSourceId ToVideoSource(Telvonex.Onvif.Api.VideoSource source)
    {
      return new VideoSourceId(source.token);
    }

    public static VideoSourceConfiguration ToVideoSourceConfiguration(Telvonex.Onvif.Api.VideoSourceConfiguration source)
    {
      // The null-conditional covers both a missing configuration and one without a token, so
      // either case gives null instead of an identifier built from null.
      if (source?.token == null)
      {
        return null;
      }

      return new VideoSourceConfiguration(new VideoSourceConfigurationId(source.token),
        new VideoSourceId(source.SourceToken), source.Name);
    }

    public static VideoEncoderOptions ToVideoEncoderOptions(Telvonex.Onvif.Api.VideoEncoderConfigurationOptions source)
    {
      // Each codec section and the quality range are optional, and an absent one comes through as
      // null. The options object itself is dereferenced directly.
      return new VideoEncoderOptions(ToH264Options(source.H264),
        ToJpegOptions(source.JPEG), ToMpeg4Options(source.MPEG4), ToIntRange(source.QualityRange));
    }

    public static VideoEncoderConfigurationInfo ToInfo(Telvonex.Onvif.Api.VideoEncoderConfiguration configuration)
    {
      // The identifier is built from the token, the body goes through ToVideoEncoderConfiguration,
      // and UseCount is copied unchanged.
      var id = new VideoEncoderConfigurationId(configuration.token);
      var videoEncoderConfiguration = ToVideoEncoderConfiguration(configuration);
      return new VideoEncoderConfigurationInfo(id, videoEncoderConfiguration, configuration.UseCount);
    }

    public static AudioEncoderConfigurationInfo ToInfo(Telvonex.Onvif.Api.AudioEncoderConfiguration configuration)
    {
      // This uses the same mapping as ToAudioEncoderConfigurationInfo, but without its null check.
      return new AudioEncoderConfigurationInfo(new AudioEncoderConfigurationId(configuration.token),
        configuration.UseCount, ToAudioEncoding(configuration.Encoding));
    }

    public static AudioEncoding ToAudioEncoding(Telvonex.Onvif.Api.AudioEncoding encoding)
    {
      switch (encoding)
      {
      case Telvonex.Onvif.Api.AudioEncoding.G711:
        return AudioEncoding.G711;
      case Telvonex.Onvif.Api.AudioEncoding.G726:
        return AudioEncoding.G726;
      case Telvonex.Onvif.Api.AudioEncoding.AAC:
        return AudioEncoding.Aac;
      default:
        // Unlike the other enum maps, an unmapped value throws ArgumentOutOfRangeException naming
        // the parameter, not the Asserter.FailException result.
        throw new ArgumentOutOfRangeException(nameof(encoding));
      }
    }

    public static VideoEncoderConfiguration ToVideoEncoderConfiguration(Telvonex.Onvif.Api.VideoEncoderConfiguration configuration)
    {
      if (configuration != null)
      {
        // Both codec sections are converted whatever the Encoding is. A section the device left
        // out becomes null, while an unmapped encoding throws.
        return new VideoEncoderConfiguration(configuration.Name,
          ToVideoEncoding(configuration.Encoding), ToVideoResolution(configuration.Resolution), configuration.Quality,
          ToVideoRateLimit(configuration.RateControl), ToMpeg4Configuration(configuration.MPEG4),
          ToH264Configuration(configuration.H264));
      }
      return null;
    }

    public static Telvonex.Onvif.Api.VideoEncoderConfiguration ToApiVideoEncoderConfiguration(VideoEncoderConfigurationId id, VideoEncoderConfiguration configuration)
    {
      // The outbound token comes from the separate id, not from the configuration. Quality is cast
      // to float for the Api field, and null codec sections stay null through their converters.
      return new Telvonex.Onvif.Api.VideoEncoderConfiguration
      {
        token = id.Token,
        Name = configuration.Name,
        Encoding = ToApiVideoEncoding(configuration.VideoEncoding),
        Resolution = ToApiVideoResolution(configuration.VideoResolution),
        Quality = (float) configuration.Quality,
        RateControl = ToVideoRateControl(configuration.VideoRateLimit),
        H264 = ToApiH264Configuration(configuration.H264Configuration),
        MPEG4 = ToApiMpeg4Configuration(configuration.Mpeg4Configuration)
      };
    }

    public static IntRange ToIntRange(Telvonex.Onvif.Api.IntRange source)
    {
      // Null in gives null out. Min and Max are copied as given.
      if (source != null)
      {
        return new IntRange(source.Min, source.Max);
      }
      return null;
    } 

    public static ServiceCapabilities ToServiceCapabilities(Telvonex.Onvif.Api.Capabilities4 response)
    {
      // The value stays null unless the reply, its ProfileCapabilities and the
      // MaximumNumberOfProfilesSpecified flag are all present. For example, a reply with the flag
      // false gives a null maximum even if the value field holds 0.
      int? maximumNumberOfProfiles = null;
      var profileCapabilities = response?.ProfileCapabilities;
      if (profileCapabilities != null)
      {
        if (profileCapabilities.MaximumNumberOfProfilesSpecified)
        {
          maximumNumberOfProfiles = profileCapabilities.MaximumNumberOfProfiles;
        }
      }
      return new ServiceCapabilities(maximumNumberOfProfiles);
    } 

    public static AudioOutputId ToAudioOutputId(Telvonex.Onvif.Api.AudioOutput output)
    {
      return new AudioOutputId(output.token);
    }

    private static JpegOptions ToJpegOptions(Telvonex.Onvif.Api.JpegOptions source)
    {
      // Null in gives null out. A present section converts both ranges and the resolution list,
      // each of which may be null too.
      if (source != null)
      {
        return new JpegOptions(ToIntRange(source.EncodingIntervalRange), ToIntRange(source.FrameRateRange),
          ToVideoResolutions(source.ResolutionsAvailable));
      }
      return null;
    }

    private static VideoResolution[] ToVideoResolutions(IEnumerable<Telvonex.Onvif.Api.VideoResolution> resolutions)
    {
      // A missing list stays null rather than becoming an empty array, while an empty input gives
      // an empty array.
      if (resolutions == null)
      {
        return null;
      }

      return resolutions.Select(ToVideoResolution).ToArray();
    }

    private static H264Profile[] ToH264ProfilesSupported(IEnumerable<Telvonex.Onvif.Api.H264Profile> source)
    {
      // A missing profile list gives null. Any unmapped profile in a present list throws through
      // ToH264Profile.
      if (source != null)
      {
        return source.Select(ToH264Profile).ToArray();
      }
      return null;
    }
  }
}
