/*
 * Describes a recording drive on a server: its paths, its type, its sizes, its status flags and
 * the credentials needed to reach it. All values are fixed by the constructor except IsSelected,
 * which can be changed later, for example to mark the chosen drive. Instances sort and display by
 * Name; CompareTo ignores case and uses the current culture.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Telvonex.ClientCommunication.Servers;

namespace Client.Discovery
{
    [SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes",
        Justification = "Cannot override inherited member 'Equals(object)' because it is sealed")]
    public class DriveInfoData : IComparable
    {
        /// <summary>
        /// Despite its name, driveTypeDto is already a System.IO.DriveType. isAvailable defaults to
        /// true when omitted.
        /// </summary>
        public DriveInfoData(ServerId serverId, string rootPath, string recordingPath, System.IO.DriveType driveTypeDto,
            ulong? size, ulong? sizeFree, string name, string serverName, bool isSelected,
            bool hasAccessToRecordingPath, bool isOSDrive, bool isAvailableSizeBelowMinimum,
            bool isAccountSizeBelowMinimum, string username, string password, bool isAvailable = true)
        {
            ServerId = serverId;
            RootPath = rootPath;
            RecordingPath = recordingPath;
            DriveType = driveTypeDto;
            Size = size;
            SizeFree = sizeFree;
            Name = name;
            ServerName = serverName;
            IsSelected = isSelected;
            HasAccessToRecordingPath = hasAccessToRecordingPath;
            IsOSDrive = isOSDrive;
            IsAvailableSizeBelowMinimum = isAvailableSizeBelowMinimum;
            IsAccountSizeBelowMinimum = isAccountSizeBelowMinimum;
            UserName = username;
            Password = password;
            IsAvailable = isAvailable;
        }

        public ServerId ServerId { get; private set; }

        public System.IO.DriveType DriveType { get; private set; }

        public bool HasAccessToRecordingPath { get; private set; }

        public string Name { get; private set; }

        public string ServerName { get; private set; }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public string RecordingPath { get; private set; }

        public string RootPath { get; private set; }

        /// <summary>
        /// Nullable here, although Converter.ToDriveInfoData always supplies a parsed value.
        /// </summary>
        public ulong? Size { get; }

        public ulong? SizeFree { get; }

        public bool IsAvailableSizeBelowMinimum { get; private set; }

        public bool IsAccountSizeBelowMinimum { get; private set; }

        public bool IsSelected { get; set; }

        public bool IsAvailable { get; private set; }

        public bool IsOSDrive { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        public int CompareTo(object obj)
        {
            // Any argument that is not a DriveInfoData, including null, returns 1, so this
            // instance sorts after it.
            var driveInfoData = obj as DriveInfoData;
            if (driveInfoData == null)
                return 1;
            // "data" and "Data" compare as equal. Ties are not broken by server, so same-named
            // drives on different servers compare as equal.
            return string.Compare(Name, driveInfoData.Name, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
        }
    }
}
