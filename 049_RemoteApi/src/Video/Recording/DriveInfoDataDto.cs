/*
 * Describes one storage drive for a client: its root and recording paths, drive type, sizes,
 * display and server names, credentials and a set of flags. The server id goes to the Dto base
 * constructor, and every other constructor argument is copied to the property of matching name.
 * Most properties have private setters, but IsSelected, IsOSDrive and IsAvailable are public, so a
 * receiver can change those three after construction. Nothing is computed or checked here: each
 * flag, including both below-minimum flags, is taken as the caller worked it out.
 */
namespace WindowsClientApi.Video.Recording
{
  using System;
  using System.Runtime.Serialization;
  using System.ServiceModel;
  using Common;

  [DataContract]
  public class DriveInfoDataDto : Dto
  {
    /// <summary>
    /// Many neighbouring parameters share the type string or bool, so the compiler cannot catch
    /// swapped arguments; for example hasAccessToRecordingPath, isSelected and isOSDrive are three
    /// adjacent bools, and their order is what tells them apart.
    /// </summary>
    public DriveInfoDataDto( Guid serverId,
                             string rootPath,
                             string recordingPath,
                             DriveTypeDto driveTypeDto,
                             string accountSize,
                             string accountSizeFree,
                             string name,
                             string serverName,
                             bool hasAccessToRecordingPath,
                             bool isSelected,
                             bool isOSDrive,
                             bool isAvailableSizeBelowMinimum,
                             bool isAccountSizeBelowMinimum,
                             string username,
                             string password,
                             bool isAvailable ) : base( serverId )
    {
      RootPath = rootPath;
      RecordingPath = recordingPath;
      DriveType = driveTypeDto;
      AccountSize = accountSize;
      AccountSizeFree = accountSizeFree;
      Name = name;
      ServerName = serverName;
      RecordingPath = recordingPath;
      HasAccessToRecordingPath = hasAccessToRecordingPath;
      IsSelected = isSelected;
      IsOSDrive = isOSDrive;
      IsAvailableSizeBelowMinimum = isAvailableSizeBelowMinimum;
      IsAccountSizeBelowMinimum = isAccountSizeBelowMinimum;
      UserName = username;
      Password = password;
      IsAvailable = isAvailable;
    }

    [DataMember]
    public string RootPath { get; private set; }

    [DataMember]
    public DriveTypeDto DriveType { get; private set; }

    [DataMember]
    public string RecordingPath { get; private set; }

    /// <summary>
    /// Sizes are kept as text in whatever format the caller produced, so they must be parsed before
    /// any arithmetic or comparison.
    /// </summary>
    [DataMember]
    public string AccountSize { get; private set; }

    [DataMember]
    public string AccountSizeFree { get; private set; }

    [DataMember]
    public bool IsAvailableSizeBelowMinimum { get; private set; }

    [DataMember]
    public bool IsAccountSizeBelowMinimum { get; private set; }

    [DataMember]
    public string Name { get; private set; }

    [DataMember]
    public string ServerName { get; private set; }

    [DataMember]
    public string UserName { get; private set; }

    [DataMember]
    public string Password { get; private set; }

    [DataMember]
    public bool HasAccessToRecordingPath { get; private set; }

    /// <summary>
    /// From here on the setters are public, unlike the read-only properties above.
    /// </summary>
    [DataMember]
    public bool IsSelected { get; set; }

    [DataMember]
    public bool IsOSDrive { get; set; }

    [DataMember]
    public bool IsAvailable { get; set; }
  }
}
