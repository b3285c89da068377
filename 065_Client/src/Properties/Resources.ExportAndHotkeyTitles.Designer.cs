namespace Client.Properties {
    public partial class Resources {
        
        public static string BookmarkContextMenuItem {
            get {
                return ResourceManager.GetString("BookmarkContextMenuItem", resourceCulture);
            }
        }
        
        public static string ExportCD_EmptyStagingArea {
            get {
                return ResourceManager.GetString("ExportCD_EmptyStagingArea", resourceCulture);
            }
        }
        
        public static string ExportCD_EmptyStagingArea_Fail {
            get {
                return ResourceManager.GetString("ExportCD_EmptyStagingArea_Fail", resourceCulture);
            }
        }
        
        public static string ExportCD_EmptyStagingArea_Fail_Title {
            get {
                return ResourceManager.GetString("ExportCD_EmptyStagingArea_Fail_Title", resourceCulture);
            }
        }
        
        public static string ExportCD_EmptyStagingArea_Title {
            get {
                return ResourceManager.GetString("ExportCD_EmptyStagingArea_Title", resourceCulture);
            }
        }
        
        public static string ExportCD_ErrorCreateBurnProcess {
            get {
                return ResourceManager.GetString("ExportCD_ErrorCreateBurnProcess", resourceCulture);
            }
        }
        
        public static string ExportCD_No_CD_Found {
            get {
                return ResourceManager.GetString("ExportCD_No_CD_Found", resourceCulture);
            }
        }
        
        public static string ExportCD_OS_Not_Supported {
            get {
                return ResourceManager.GetString("ExportCD_OS_Not_Supported", resourceCulture);
            }
        }
        
        public static string ExportError_FilePath {
            get {
                return ResourceManager.GetString("ExportError_FilePath", resourceCulture);
            }
        }
        
        public static string ExportError_RetrievingStream {
            get {
                return ResourceManager.GetString("ExportError_RetrievingStream", resourceCulture);
            }
        }
        
        public static string ExportError_Unauthorized {
            get {
                return ResourceManager.GetString("ExportError_Unauthorized", resourceCulture);
            }
        }
        
        public static string ExportError_WriteToFile {
            get {
                return ResourceManager.GetString("ExportError_WriteToFile", resourceCulture);
            }
        }
        
        public static string ExportRecordingContextMenuItem {
            get {
                return ResourceManager.GetString("ExportRecordingContextMenuItem", resourceCulture);
            }
        }
        
        public static string Export_CanNotAddDigitalSignature {
            get {
                return ResourceManager.GetString("Export_CanNotAddDigitalSignature", resourceCulture);
            }
        }
        
        public static string Export_CancellationConfirmation {
            get {
                return ResourceManager.GetString("Export_CancellationConfirmation", resourceCulture);
            }
        }
        
        public static string Export_CurrentlyExporting {
            get {
                return ResourceManager.GetString("Export_CurrentlyExporting", resourceCulture);
            }
        }
        
        public static string Export_CurrentlySigning {
            get {
                return ResourceManager.GetString("Export_CurrentlySigning", resourceCulture);
            }
        }
        
        public static string Export_FailedPlaylist {
            get {
                return ResourceManager.GetString("Export_FailedPlaylist", resourceCulture);
            }
        }
        
        public static string Export_FailedPlaylistEmpty {
            get {
                return ResourceManager.GetString("Export_FailedPlaylistEmpty", resourceCulture);
            }
        }
        
        public static string Export_FailedPlaylistWrite {
            get {
                return ResourceManager.GetString("Export_FailedPlaylistWrite", resourceCulture);
            }
        }
        
        public static string Export_PartialExport {
            get {
                return ResourceManager.GetString("Export_PartialExport", resourceCulture);
            }
        }
        
        public static string Export_PartialExportCD {
            get {
                return ResourceManager.GetString("Export_PartialExportCD", resourceCulture);
            }
        }
        
        public static string Export_TamperedFrames {
            get {
                return ResourceManager.GetString("Export_TamperedFrames", resourceCulture);
            }
        }
        
        public static string Export_TotalProgress {
            get {
                return ResourceManager.GetString("Export_TotalProgress", resourceCulture);
            }
        }
        
        public static string IOPath_NotEnoughSpace {
            get {
                return ResourceManager.GetString("IOPath_NotEnoughSpace", resourceCulture);
            }
        }
        
        public static string Playback_SpeedRatio_Faster {
            get {
                return ResourceManager.GetString("Playback_SpeedRatio_Faster", resourceCulture);
            }
        }
        
        public static string Playback_SpeedRatio_Slower {
            get {
                return ResourceManager.GetString("Playback_SpeedRatio_Slower", resourceCulture);
            }
        }
        
        public static string RecordingSearch_SearchLimitExceeded_Caption {
            get {
                return ResourceManager.GetString("RecordingSearch_SearchLimitExceeded_Caption", resourceCulture);
            }
        }
        
        public static string RecordingSearch_SearchLimitExceeded_Message {
            get {
                return ResourceManager.GetString("RecordingSearch_SearchLimitExceeded_Message", resourceCulture);
            }
        }
        
        public static string Hotkeys_Joystick_Add_Title {
            get {
                return ResourceManager.GetString("Hotkeys_Joystick_Add_Title", resourceCulture);
            }
        }
        
        public static string Hotkeys_Keyboard_Add_Title {
            get {
                return ResourceManager.GetString("Hotkeys_Keyboard_Add_Title", resourceCulture);
            }
        }
        
        public static string Hotkeys_Keypad_Add_Title {
            get {
                return ResourceManager.GetString("Hotkeys_Keypad_Add_Title", resourceCulture);
            }
        }
        
        public static string Hotkeys_JogShuttle_Add_Title {
            get {
                return ResourceManager.GetString("Hotkeys_JogShuttle_Add_Title", resourceCulture);
            }
        }
    }
}
