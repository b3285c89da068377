/*
 * Holds one recording disk's capacity, usage and status for the settings view, and keeps the
 * derived values in step. Setting Capacity, Status, MaxUsePercent or RecordingsSize recomputes
 * RecordingsLimit and StatusText through UpdateAcsSizesAndStatus. Setting Free does not, so a
 * change to Free alone leaves the status text unchanged until one of those is set. RootDirectory
 * and RecordingDirectory each rebuild RecordingDirectoryPath from both parts, and RootDirectory
 * also sets IsNetworkDisk from whether it is a UNC path.
 */
namespace Client.Configuration.Cameras.Record.Data {
	#region Using directives.

	using System;

	using Telvonex.ClientCommunication.Servers;
	using Telvonex.UI.Mvvm;

	using CA.Core.IO;
	using CA.Core.Text; 

	using Client.Common;
	using Client.Properties;

	using WindowsClientApi.Video.Recording;
	
	#endregion

	public class RecordingDiskModel : DatabaseModel, ICloneable, IFilterable {
		public RecordingDiskModel(int? id, int? version, ServerId serverId) : base(id, version, serverId) {
		}

		public RecordingDiskModel(int? id, int? version, ServerId serverId, long capacity, long free, RecordingDiskStatus status, uint maxUsePercent, string recordingDirectory, long recordingsSize, bool hasFiles, string rootDirectory, string volumeLabel, string userName, string password, string serverName) : base(id, version, serverId) {
			// Each of Capacity, Status, MaxUsePercent and RecordingsSize reruns the status
			// calculation, so the earlier runs see default values; the run triggered by
			// RecordingsSize is the first to see every input, since Free is assigned before it.
			Capacity = capacity;
			Free = free;
			Status = status;
			MaxUsePercent = maxUsePercent;
			// RecordingDirectory is set before RootDirectory, so its path is built with the root
			// still unset; the RootDirectory assignment below rebuilds the path from both parts.
			RecordingDirectory = recordingDirectory;
			RecordingsSize = recordingsSize;
			HasFiles = hasFiles;
			RootDirectory = rootDirectory;
			VolumeLabel = volumeLabel;
			UserName = userName;
			Password = password;
			ServerName = serverName;
		}

		public long Capacity { get => Get<long>(); set { Set(value); UpdateAcsSizesAndStatus(); } }
		public long Free { get => Get<long>(); set => Set(value); }
		public RecordingDiskStatus Status { get => Get<RecordingDiskStatus>(); set { Set(value); UpdateAcsSizesAndStatus(); } }
		public bool IsNetworkDisk { get => Get<bool>(); set => Set(value); }
		public bool IsRemoved { get => Get<bool>(); set => Set(value); }
		public uint MaxUsePercent { get => Get<uint>(); set { Set(value); UpdateAcsSizesAndStatus(); } }
		public string RecordingDirectory { get => Get<string>(); set { RecordingDirectoryPath = GetRecordingDirectoryPath(RootDirectory, value); Set(value); } }
		public long RecordingsLimit { get => Get<long>(); set => Set(value); }
		public long RecordingsSize { get => Get<long>(); set { Set(value); UpdateAcsSizesAndStatus(); } }
		public bool HasFiles { get => Get<bool>(); set => Set(value); }
		public string RootDirectory { get => Get<string>(); set { IsNetworkDisk = PathUtilities.IsUncPath(value); RecordingDirectoryPath = GetRecordingDirectoryPath(value, RecordingDirectory); Set(value); } }
		public string RecordingDirectoryPath { get => Get<string>(); set => Set(value); }
		public string StatusText { get => Get<string>(); set => Set(value); }
		public string VolumeLabel { get => Get<string>(); set => Set(value); }
		public string UserName { get => Get<string>(); set => Set(value); }
		public string Password { get => Get<string>(); set => Set(value); }
		public string ServerName { get => Get<string>(); set => Set(value); }

		public object Clone() {
			return new RecordingDiskModel(Id, Version, ServerId, Capacity, Free, Status, MaxUsePercent, RecordingDirectory, RecordingsSize, HasFiles, RootDirectory, VolumeLabel, UserName, Password, ServerName);
		}

		/// <summary>
		/// The limit is a percentage of capacity, multiplied before dividing so that integer
		/// division loses less: Capacity 1000 at 80 percent gives 800. The connection and access
		/// statuses take precedence, and otherwise the sizes decide the text.
		/// </summary>
		public void UpdateAcsSizesAndStatus() {
			RecordingsLimit = Capacity * MaxUsePercent / 100;
			if (Status == RecordingDiskStatus.NotConnected) {
				StatusText = Resources.RecordingStorageSettings_DiskUnavailable;
			} else if (Status == RecordingDiskStatus.AccessDenied) {
				StatusText = Resources.RecordingStorageSettings_AccessDenied;
			} else if (Status == RecordingDiskStatus.Insufficient) {
				StatusText = Resources.RecordingStorageSettings_Insufficient;
			} else if (Status == RecordingDiskStatus.InsufficientSpaceAvailable) {
				StatusText = Resources.RecordingStorageSettings_InsufficientSpace;
			} else if (RecordingsSize >= RecordingsLimit) {
				StatusText = Resources.RecordingStorageSettings_DiskFull;
			} else if (RecordingsLimit < RecordingsSize + Free) {
				StatusText = Resources.RecordingStorageSettings_DiskOK;
			} else {
				StatusText = Resources.RecordingStorageSettings_IntrudingData;
			}
		}

		public object[] GetFilterableObjects() { 
			return new object[] { RecordingDirectoryPath, RecordingsLimit, RecordingsSize, StatusText, ServerName };
		}

		/// <summary>
		/// Joins the parts with no separator, so one of them must carry it, for example a root
		/// ending in a backslash followed by a folder name.
		/// </summary>
		private static string GetRecordingDirectoryPath(string rootDirectory, string recordingDirectory) {
			return Txt.I($"{rootDirectory}{recordingDirectory}");
		}
	}
}
