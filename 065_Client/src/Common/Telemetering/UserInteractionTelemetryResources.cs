namespace Client.Common.Telemetering
{
   /// <summary>
   /// Static strings used to send user interaction telemetry.
   /// </summary>
   public static class UserInteractionTelemetryResources
   {
      /// <summary>
      /// When source of interaction cannot be determined.
      /// </summary>
      public static string Unknown => nameof(Unknown);

      /// <summary>
      /// When user has interacted with an unspecified item.
      /// </summary>
      public static string Item => nameof(Item);

      /// <summary>
      /// When user has interacted with an unspecified item duration end.
      /// </summary>
      public static string End => nameof(End);

      /// <summary>
      /// When user has interacted with an unspecified map item.
      /// </summary>
      public static string MapItem => "Map item";

      /// <summary>
      /// When user has engaged with export system file.
      /// </summary>
      public static string ExportSystemFile => "Export system file";

      /// <summary>
      /// When user has engaged with import license file.
      /// </summary>
      public static string ImportLicenseFile => "Import license file";

      /// <summary>
      /// When a failure has occurred when changing the EAPOL version.
      /// </summary>
      public static string EapolVersion => "Eapol version";

      /// <summary>
      /// When a user has disconnected from a server.
      /// </summary>
      public static string Disconnect => nameof(Disconnect);

      /// <summary>
      /// When a user clears a discovery list.
      /// </summary>
      public static string ClearDiscoveryList => "Clear discovered devices list";

      /// <summary>
      /// When a user tries to edit a connected server.
      /// </summary>
      public static string CannotEditConnectedServer => "Cannot edit connected server";

      /// <summary>
      /// When a user tries to edit multiple servers.
      /// </summary>
      public static string CannotEditMultipleServers => "Cannot edit multiple servers";

      /// <summary>
      /// When a user tries to remove a connected server.
      /// </summary>
      public static string CannotRemoveConnectedServer => "Cannot remove connected server";

      /// <summary>
      /// When user has engaged with remove server list.
      /// </summary>
      public static string RemoveServerList => "Remove server list";

      /// <summary>
      /// When a user removes a server.
      /// </summary>
      public static string RemoveServer => "Remove server";

      /// <summary>
      /// When a user presses forward.
      /// </summary>
      public static string Forward => nameof(Forward);

      /// <summary>
      /// When a user presses home.
      /// </summary>
      public static string Home => nameof(Home);

      /// <summary>
      /// When a user uses the snapshot bar start time selecor.
      /// </summary>
      public static string StartTimeSelector => "Start time selector";

      /// <summary>
      /// When a user uses the snapshot bar end time selecor.
      /// </summary>
      public static string EndTimeSelector => "End time selector";

      /// <summary>
      /// When a user removes the ports added for the configuration status window.
      /// </summary>
      public static string RemoveAddedPorts => "Remove added ports";

      /// <summary>
      /// When a user disconnects from the last server.
      /// </summary>
      public static string DisconnectFromLastServer => "Disconnect from last server";

      /// <summary>
      /// When a user fails to check for update.
      /// </summary>
      public static string FailedCheckingForUpdate => "Failed checking for update";

      /// <summary>
      /// When a user calls Up + Down + Enter shortcut to retrieve configuration.
      /// </summary>
      public static string FailedToRetrieveConfiguration => "Failed to retrieve configurations";

      /// <summary>
      /// When a user exports server lists.
      /// </summary>
      public static string ExportServerLists => "Export server lists";

      /// <summary>
      /// When a user fails to export a server list to file.
      /// </summary>
      public static string ExportListToFileFailed => "Export list to file failed";

      /// <summary>
      /// When a user exports a server list and tries to export local host.
      /// </summary>
      public static string ExportLocalHostWarning => "Export local host warning";

      /// <summary>
      /// When a user selects to edit status in maintenance mode.
      /// </summary>
      public static string EditMaintenanceStatus => "Edit maintenance status";

      /// <summary>
      /// When a user creates a new connection.
      /// </summary>
      public static string NewConnection => "New connection";

      /// <summary>
      /// When a user removes a camera.
      /// </summary>
      public static string RemoveCamera => "Remove camera";

      /// <summary>
      /// When a user removes a preset.
      /// </summary>
      public static string RemovePreset => "Remove preset";

      /// <summary>
      /// When a user resets hotkeys to default settings.
      /// </summary>
      public static string ResetHotkeysToDefaultSettings => "Reset hotkeys to default settings";

      /// <summary>
      /// When a user restarts the application.
      /// </summary>
      public static string RestartApplication => "Restart application";

      /// <summary>
      /// When a user reloads IO ports.
      /// </summary>
      public static string ReloadIoPorts => "Reload io ports";

      /// <summary>
      /// When a user removes an action rule.
      /// </summary>
      public static string RemoveRule => "Remove rule";

      /// <summary>
      /// When an action rule does not contain any IO ports.
      /// </summary>
      public static string NoIo => "No io";

      /// <summary>
      /// When a user fails to update SMTP servers.
      /// </summary>
      public static string FailedToUpdateSmtpServers => "Failed to update SMTP servers";

      /// <summary>
      /// When a user fails to set number of days to keep logs.
      /// </summary>
      public static string FailedToSetNumberOfDaysToKeepLogs => "Failed to set number of days to keep logs";

      /// <summary>
      /// When a user fails to set number of days to keep external data log.
      /// </summary>
      public static string FailedToSetNumberOfDaysToKeepExternalData => "Failed to set number of days to keep external data";

      /// <summary>
      /// When a user fails to update time configuration settings.
      /// </summary>
      public static string UpdatingTimeConfigurationSettingsFailed => "Updating time configuration settings failed";

      /// <summary>
      /// When a user fails to update export configuration settings.
      /// </summary>
      public static string UpdatingExportConfigurationSettingsFailed => "Updating export configuration settings failed";

      /// <summary>
      /// When a user fails to update debug log setting.
      /// </summary>
      public static string UpdatingDebugLogSettingFailed => "Updating debug log setting failed";

      /// <summary>
      /// When a user fails to update system alarm notification.
      /// </summary>
      public static string UpdatingSystemAlarmNotificationFailed => "Updating system alarm notification failed";

      /// <summary>
      /// When a user fails to set server language.
      /// </summary>
      public static string FailedToUpdateServerLanguage => "Failed to update server language";

      /// <summary>
      /// When a user deselects an SMTP servers in SMTP server configuration.
      /// </summary>
      public static string DeselectSmtpServer => "Deselect SMTP server";

      /// <summary>
      /// When a user selects/deselects mobile app notification option.
      /// </summary>
      public static string MobileAppNotificationCheckbox => "Mobile app notification checkbox";

      /// <summary>
      /// When a user selects/deselects raise alarm option.
      /// </summary>
      public static string RaiseAlarmCheckbox => "Raise alarm checkbox";

      /// <summary>
      /// When a user removes a recipient in System alarm notification.
      /// </summary>
      public static string RemoveSelectedSystemAlarmRecipient => "Remove selected system alarm recipient";

      /// <summary>
      /// When a user adds a recipient in System alarm notification.
      /// </summary>
      public static string PleaseEnterAValidAddress => "Please enter a valid address";

      /// <summary>
      /// When a user removes an identity.
      /// </summary>
      public static string RemoveIdentity => "Remove identity";

      /// <summary>
      /// When a user fails to add storage.
      /// </summary>
      public static string FailedToAddStorage => "Failed to add storage";

      /// <summary>
      /// When a user restores settings to factory.
      /// </summary>
      public static string RestoreToFactorySettings => "Restore to factory settings";

      /// <summary>
      /// When a user removes an other device.
      /// </summary>
      public static string RemoveOtherDevice => "Remove other device";

      /// <summary>
      /// When a user removes a smart search result.
      /// </summary>
      public static string RemoveSmartSearchResult => "Remove smart search result";

      /// <summary>
      /// When a user removes all the bounding boxes.
      /// </summary>
      public static string RemoveAllBoundingBoxes => "Remove all bounding boxes";

      /// <summary>
      /// When a user removes a bounding box.
      /// </summary>
      public static string RemoveBoundingBox => "Remove bounding box";

      /// <summary>
      /// When a user fails to retrieve a map image.
      /// </summary>
      public static string FailedRetrievingMapImage => "Failed retrieving map image";

      /// <summary>
      /// When a user attempts to remove a view that is in use.
      /// </summary>
      public static string RemoveViewInUse => "Remove view in use";

      /// <summary>
      /// When a user is not permitted to edit a view.
      /// </summary>
      public static string UserNotPermitted => "User not permitted";

      /// <summary>
      /// When a user fails to update the bookmark.
      /// </summary>
      public static string FailedToUpdateBookmark => "Failed to update bookmark";

      /// <summary>
      /// When a user attempts to remove a bookmark.
      /// </summary>
      public static string RemoveBookmark => "Remove bookmark";

      /// <summary>
      /// When a user fails to add a bookmark.
      /// </summary>
      public static string FailedToAddBookmark => "Failed to add bookmark";

      /// <summary>
      /// When a user is not permitted to edit a folder.
      /// </summary>
      public static string NoPermissionToEditFolder => "No permission to edit folder";

      /// <summary>
      /// When a user is not permitted to edit a view.
      /// </summary>
      public static string NoPermissionToEditView => "No permission to edit view";

      /// <summary>
      /// When a user forgets to enter a sequence name.
      /// </summary>
      public static string EnterANameForTheSequence => "Enter a name for the sequence";

      /// <summary>
      /// When a user forgets to enter a split view name.
      /// </summary>
      public static string EnterANameForTheSplitView => "Enter a name for the split view";

      /// <summary>
      /// When a user attempts to close a tab with unsaved changes.
      /// </summary>
      public static string ClosingThisTabWillDiscardChanges => "Closing this tab will discard changes";

      /// <summary>
      /// When a user attempts to leave a tab with unsaved changes.
      /// </summary>
      public static string SaveChangesBeforeLeaving => "Save changes before leaving";

      /// <summary>
      /// When a user forgets to enter a map name.
      /// </summary>
      public static string EnterNameForTheMap => "Enter name for the map";

      /// <summary>
      /// When there is an error.
      /// </summary>
      public static string Error => nameof(Error);

      /// <summary>
      /// When a user fails to load an image.
      /// </summary>
      public static string LoadImageError => "Load image error";

      /// <summary>
      /// When a user tries to load a map that already exists.
      /// </summary>
      public static string MapAlreadyPresent => "Map already present";

      /// <summary>
      /// When a user changes target on export view, causing key frames to be removed.
      /// </summary>
      public static string SettingEndpointWillRemoveKeyFrames => "Setting endpoint will remove key frames";

      /// <summary>
      /// When a user imports a file that contains no bounding boxes.
      /// </summary>
      public static string NoBoundingBoxesFound => "No bounding boxes found";

      /// <summary>
      /// When a user imports a file where some bounding boxes overlaps the existing ones.
      /// </summary>
      public static string ReplaceImportedBoundingBoxes => "Replace imported bounding boxes";

      /// <summary>
      /// When a user attempts to navigate to another camera that would cancel the search.
      /// </summary>
      public static string NavigateToAnotherCameraWillCancelTheSearch => "Navigate to another camera will cancel the search";

      /// <summary>
      /// When a user attempts to close a tab that would cancel the search.
      /// </summary>
      public static string ClosingTheTabWillCancelTheSearch => "Closing the tab will cancel the search";

      /// <summary>
      /// When a user attempts to remove an item from export list.
      /// </summary>
      public static string RemoveItemFromExportList => "Remove item from export list";

      /// <summary>
      /// When there is nothing to export.
      /// </summary>
      public static string NothingToExport => "Nothing to export";

      /// <summary>
      /// When export failed unexpectedly.
      /// </summary>
      public static string FailedToExport => "Export failed unexpectedly";

      /// <summary>
      /// When a user adds an export folder name.
      /// </summary>
      public static string ExportFolderName => "Export folder name";

      /// <summary>
      /// When a user appends camera name and timestamp to exported recordings.
      /// </summary>
      public static string AppendCameraNameAndTimeStamp => "Append camera name and timestamp to exported recordings";

      /// <summary>
      /// When saving a draft failed unexpectedly.
      /// </summary>
      public static string FailedToSaveDraft => "Save draft failed unexpectedly";

      /// <summary>
      /// When a user doesn't specify a category.
      /// </summary>
      public static string NoCategory => "No category";

      /// <summary>
      /// When a user changes password with a mismatch in the new one.
      /// </summary>
      public static string PasswordDoesNotMatch => "Password does not match";

      /// <summary>
      /// When a user fails to restart a device.
      /// </summary>
      public static string FailedToRestartDevice => "Failed to restart device";

      /// <summary>
      /// When a user selects no devices when upgrading firmware.
      /// </summary>
      public static string SelectModelsToUpgradeFirmware => "Select models to upgrade firmware";

      /// <summary>
      /// When a user selects no firmware when upgrading firmware.
      /// </summary>
      public static string SelectFirmwareToUpgradeTo => "Select firmware to upgrade to";

      /// <summary>
      /// When a user upgrades a device to an outdated firmware.
      /// </summary>
      public static string UpgradeToOutdatedFirmware => "Upgrade to outdated firmware";

      /// <summary>
      /// When a user encounter a problem parsing a file.
      /// </summary>
      public static string ErrorParsingFile => "Error parsing file";

      /// <summary>
      /// When no matching firmware is found.
      /// </summary>
      public static string UnableToFindMatchingFirmware => "Unable to find matching firmware";

      /// <summary>
      /// When a user removes a storage.
      /// </summary>
      public static string RemoveStorage => "Remove storage";

      /// <summary>
      /// When a user has no permission to view recordings for selected camera.
      /// </summary>
      public static string NoPermissionToViewRecording => "No permission to view recording";

      /// <summary>
      /// When a user fails to export asset list.
      /// </summary>
      public static string ExportAssetListFailed => "Export asset list failed";

      /// <summary>
      /// When a user fails to get configuration sheet.
      /// </summary>
      public static string GetConfigurationSheetFailed => "Get configuration sheet failed";

      /// <summary>
      /// When a user enters a short MyTelvonex security indentifier warning.
      /// </summary>
      public static string MyTelvonexSecurityIdentifierExpirationWarning => "MyTelvonex security identifier expires in 30 minutes";

      /// <summary>
      /// When a user enters an automatic logout because of short MyTelvonex security indentifier.
      /// </summary>
      public static string RemoteAccessV2AutomaticLogoutInformation => "MyTelvonex security identifier has expired and user has been automatically disconnected from their SRAv2 servers and MyTelvonex.";

      /// <summary>
      /// When a user enters an invalid path.
      /// </summary>
      public static string NoAccessToPath => "No access to path";

      /// <summary>
      /// When a user enters path to a non-existing folder.
      /// </summary>
      public static string FolderDoesNotExist => "Folder does not exist";

      /// <summary>
      /// When a user enters an invalid path, which causes an InvalidDataException.
      /// </summary>
      public static string InvalidPath => "Invalid path";

      /// <summary>
      /// When a user enters a path to a read-only share.
      /// </summary>
      public static string PathIsReadOnly => "Path is read only";

      /// <summary>
      /// When a user tries to close the dialog while there're tests running.
      /// </summary>
      public static string ClosingTheDialogWillCancelRunningTests => "Closing the dialog will cancel running tests";

      /// <summary>
      /// When installation verifier is done running tests and reports a result.
      /// </summary>
      public static string Result => nameof(Result);

      /// <summary>
      /// Reported result of installation verifier.
      /// </summary>
      public static string CurrentState => "Current state";

      /// <summary>
      /// When user request to show the export result in explorer.
      /// </summary>
      public static string ShowExportResult => "Show export result";

      /// <summary>
      /// When the user requests to show incident report result in explorer.
      /// </summary>
      public static string ShowIncidentReportResult => "Show incident report result";

      /// <summary>
      /// When a user tries to remove credentials.
      /// </summary>
      public static string RemoveAllCredentials => "Remove all credentials";

      /// <summary>
      /// When a user try to generate configuration sheet.
      /// </summary>
      public static string GeneratingConfigurationSheet => "Generating configuration sheet";

      /// <summary>
      /// When a user tries to connect to a server.
      /// </summary>
      public static string ConnectingToServer => "Connecting to server";

      /// <summary>
      /// When a user tries to update storage settings.
      /// </summary>
      public static string UpdatingStorageSettings => "Updating storage settings";

      /// <summary>
      /// When a user tries to retrieve information about server version.
      /// </summary>
      public static string RetrievingInformationAboutVersion => "Retrieving information about version";

      /// <summary>
      /// When a user checks for update.
      /// </summary>
      public static string CheckingForUpdate => "Checking for update";

      /// <summary>
      /// When a user tries to restart server.
      /// </summary>
      public static string RestartingServer => "Restarting server";

      /// <summary>
      /// When a user tries to retrieve firmware updates.
      /// </summary>
      public static string RetrievingFirmwareUpdatesList => "Retrieving firmware updates list";

      /// <summary>
      /// When a user tries to set root password on devices.
      /// </summary>
      public static string SettingRootPasswordOnDevices => "Setting root password on devices";

      /// <summary>
      /// When a user tries to retrieve device password policies.
      /// </summary>
      public static string RetrievingDevicePasswordPolicies => "Retrieving device password policies";

      /// <summary>
      /// When a user tries to retrieve devices.
      /// </summary>
      public static string RetrievingDevices => "Retrieving devices";

      /// <summary>
      /// When a user tries to update information about devices.
      /// </summary>
      public static string UpdatingDevices => "Updating devices";

      /// <summary>
      /// When a user tries to update average bitrate settings.
      /// </summary>
      public static string UpdatingAverageBitrateSettings => "Updating average bitrate settings";

      /// <summary>
      /// When user sends a test SMTP mail using SMTP servers.
      /// </summary>
      public static string SendingTestMailUsingSmtpServers => "Sending test mail using SMTP servers";

      /// <summary>
      /// When a user tries to save incident report location setting.
      /// </summary>
      public static string SavingIncidentReportLocationSetting => "Saving incident report location setting";

      /// <summary>
      /// When a user tries to save incident report description setting.
      /// </summary>
      public static string SavingIncidentReportDescriptionSetting => "Saving incident report description setting";

      /// <summary>
      /// When a user tries to collect files.
      /// </summary>
      public static string CollectingFiles => "Collecting files";

      /// <summary>
      /// When user is trying to backup database.
      /// </summary>
      public static string BackingUpDatabase => "Backing up database";

      /// <summary>
      /// When a user retrieves recording storage information.
      /// </summary>
      public static string RetrievingRecordingStorageInformation => "Retrieving recording storage information";

      /// <summary>
      /// When client retrieves CA information from server.
      /// </summary>
      public static string GettingCaInformationFromServer => "Getting ca information from server";

      /// <summary>
      /// When user requests to switch communication mode to IP for all devices in network configuration.
      /// </summary>
      public static string SwitchAllToIp => "Switch all to ip";

      /// <summary>
      /// When user switches communication mode to IP in network configuration tab for devices.
      /// </summary>
      public static string SwitchingToIp => "Switching to ip";

      /// <summary>
      /// When user switches communication mode to HTTP in network configuration tab for an HTTPS device.
      /// </summary>
      public static string SwitchingToHttp => "Switching to http";

      /// <summary>
      /// When user starts tasks to assign IP.
      /// </summary>
      public static string StartingAssignIpTask => "Starting assign ip task";

      /// <summary>
      /// When client tries to retrieve device ip settings from device.
      /// </summary>
      public static string RetrieveIpSettingsFromDevice => "Retrieve ip settings from device";

      /// <summary>
      /// When trying to retrieve date and time settings from device.
      /// </summary>
      public static string RetrievingDateAndTimeSettingsFromDevice => "Retrieving date and time settings from device";

      /// <summary>
      /// When trying to set date or time on devices.
      /// </summary>
      public static string SavingDateOrTimeInDevices => "Saving date/time in devices";

      /// <summary>
      /// When user attempts to restore to factory settings.
      /// </summary>
      public static string RestoringToFactorySettings => "Restoring to factory settings";

      /// <summary>
      /// When client is trying to retrieve devices.
      /// </summary>
      public static string ReloadingDevices => "Reloading devices";

      /// <summary>
      /// When user attempts to tag devices.
      /// </summary>
      public static string TaggingDevices => "Tagging devices";

      /// <summary>
      /// When user attempts to untag devices.
      /// </summary>
      public static string UntaggingDevices => "Untagging devices";

      /// <summary>
      /// When user attempts to update other devices.
      /// </summary>
      public static string UpdatingOtherDevices => "Updating other devices";

      /// <summary>
      /// When user attempts to remove other devices.
      /// </summary>
      public static string RemovingOtherDevices => "Removing other devices";

      /// <summary>
      /// When user tries to update a bookmark.
      /// </summary>
      public static string UpdatingBookmark => "Updating bookmark";

      /// <summary>
      /// When user tries to remove a bookmark.
      /// </summary>
      public static string RemovingBookmark => "Removing bookmark";

      /// <summary>
      /// When user tries to add a bookmark.
      /// </summary>
      public static string AddingBookmark => "Adding bookmark";

      /// <summary>
      /// When user tries to turn off logging.
      /// </summary>
      public static string LoggingOfWillCancelTasks => "Logging of will cancel tasks";

      /// <summary>
      /// When there are devices with invalid credentials.
      /// </summary>
      public static string EnterCredentials => "Enter credentials";

      /// <summary>
      /// When user attempts to create password on a device without selecting it.
      /// </summary>
      public static string NoDeviceSelected => "No device selected";

      /// <summary>
      /// When user tries to take snapshot and fails to do so.
      /// </summary>
      public static string CouldNotTakeSnapshot => "Could not take snapshot";

      /// <summary>
      /// When user tries to take snapshot and succeeds doing so.
      /// </summary>
      public static string SnapshotStoredAtLocation => "Snapshot stored at location";

      /// <summary>
      /// When user tries to take snapshot and does not have write permissions.
      /// </summary>
      public static string UserDoesNotHaveWritePermissions => "User does not have write permissions";

      /// <summary>
      /// When user tries to take a snapshot but the destination
      /// folder could not be found.
      /// </summary>
      public static string CheckSnapshotDestinationFolder => "Check snapshot destination folder";

      /// <summary>
      /// Like every label in this class, this is a get-only expression-bodied property over a
      /// literal. Literals are interned, so each read returns the same instance and allocates
      /// nothing. Renaming the property leaves the sent text unchanged.
      /// </summary>
      public static string CouldNotConnectToDevice => "Could not connect to device";

      /// <summary>
      /// When user tries to take snapshot from one camera but there are no microphones available.
      /// </summary>
      public static string NoMicrophoneAvailable => "No microphone available";

      /// <summary>
      /// When user selects restart but some devices use a too long password for http digest.
      /// </summary>
      public static string PasswordTooLong => "Password too long";

      /// <summary>
      /// When user has not selected at least one camera to take snapshot from.
      /// </summary>
      public static string SelectAtLeastOneCamera => "Select at least one camera";

      /// <summary>
      /// When a user fails to open folder.
      /// </summary>
      public static string CouldNotOpenFolder => "Could not open folder";

      /// <summary>
      /// When a user selects current server when overriding external server lists.
      /// </summary>
      public static string OverrideServerLists => "Override server lists";

      /// <summary>
      /// When a user tries to export a ServerList to an incompatible file.
      /// </summary>
      public static string CouldNotImportServerListFromFile => "Could not import server list from file";

      /// <summary>
      /// When a user imports a serverlist with a different SID than servers already in list.
      /// </summary>
      public static string ServerIdMismatch => "Server id mismatch";

      /// <summary>
      /// When a user imports a serverlist where some servers already exists in the client.
      /// </summary>
      public static string ServerAlreadyExists => "Server already exists";

      /// <summary>
      /// When the user imports a camera configuration sheet in an empty system.
      /// </summary>
      public static string NoCamerasInstalled => "No cameras installed";

      /// <summary>
      /// When the user renames a camera and the new name is not unique.
      /// </summary>
      public static string CameraNameNotUnique => "Camera name not unique";

      /// <summary>
      /// When user tries to switch camera communication mode to HTTP.
      /// </summary>
      public static string SwitchingToHttpIsNotSupported => "Switching to http is not supported";

      /// <summary>
      /// When resolved model not defined when removing camera.
      /// </summary>
      public static string FailedToRemoveCamera => "Failed to remove camera";

      /// <summary>
      /// When trying to get image configuration on camera.
      /// </summary>
      public static string FailedToGetImageConfiguration => "Failed to get image configuration";

      /// <summary>
      /// When geting image configuration on video encoder.
      /// </summary>
      public static string ImageConfigurationNotSupported => "Image configuration not supported";

      /// <summary>
      /// When geting image configuration on camera not supporting it due to old firmware.
      /// </summary>
      public static string FirmwareTooOldForImageConfigurationSupport => "Firmware to old for image configuration support";

      /// <summary>
      /// When failing to set image configuration.
      /// </summary>
      public static string FailedToSetImageConfiguration => "Failed to set image configuration";

      /// <summary>
      /// When we fail to update media profiles through CameraConfigurationHandler.
      /// </summary>
      public static string MediaProfileUpdateFailed => "Media profile update failed";

      /// <summary>
      /// When we get a vmd configuration with the lest possible number of points.
      /// </summary>
      public static string MotionDetectionLeastPointsReached => "Motion detection least points reached";

      /// <summary>
      /// When we get a vmd configuration with the most possible number of points.
      /// </summary>
      public static string MotionDetectionMaxPointsReached => "Motion detection max points reached";

      /// <summary>
      /// When we remove the last window in a TELVONEX legacy VMD configuration.
      /// </summary>
      public static string RemoveLastMotionDetectionWindow => "Remove last motion detection window";

      /// <summary>
      /// When connection to server is lost while editing vmd.
      /// </summary>
      public static string ConnectionToServerLost => "Connection to server lost";

      /// <summary>
      /// When the vmd configuration cannot be updated.
      /// </summary>
      public static string FailedToUpdateMotionDetection => "Failed to update motion detection";

      /// <summary>
      /// When the user needs to install VMD.
      /// </summary>
      public static string InstallVmdVersion => "Install vmd version";

      /// <summary>
      /// The value writes vmd and mjpeg in lower case, so an ordinal comparison against an
      /// upper-case spelling will not match it.
      /// </summary>
      public static string VmdNotSupportedOnMjpeg => "Vmd not supported on mjpeg";

      /// <summary>
      /// Kept apart from the InstallVmdVersion prompt and the InstallingTelvonexVmd progress text. Only
      /// this value starts with "Failed to".
      /// </summary>
      public static string FailedToUpgradeVmd => "Failed to upgrade vmd";

      /// <summary>
      /// When a user renames a ptz and the new name is not unique.
      /// </summary>
      public static string PtzNameNotUnique => "Ptz name not unique";

      /// <summary>
      /// When trying to get ptz on camera.
      /// </summary>
      public static string FailedToGetPtz => "Failed to get ptz";

      /// <summary>
      /// When failing to remove ptz.
      /// </summary>
      public static string FailedToRemovePtz => "Failed to remove ptz";

      /// <summary>
      /// When failing to set ptz.
      /// </summary>
      public static string FailedToSetPtz => "Failed to set ptz";

      /// <summary>
      /// When the user tries to add a media profile and the camera already has one with the same encoding.
      /// </summary>
      public static string CanOnlyExistOneMpegProfilePerCamera => "Can only exist one mpeg profile per camera";

      /// <summary>
      /// When the user tries to change recording folder in the edit recording dialog while the recording server is unreachable.
      /// </summary>
      public static string CouldNotUpdateRecordingFolder => "Could not update recording folder";

      /// <summary>
      /// When the user tries to select a failover on a same system as where failover recording is set.
      /// </summary>
      public static string FailoverCheckFailed => "Failover check failed";

      /// <summary>
      /// When the server indicates that the recording storage is full.
      /// </summary>
      public static string StorageFull => "Storage full";

      /// <summary>
      /// When the server indicates that the recording storage is locked.
      /// </summary>
      public static string StorageLocked => "Storage locked";

      /// <summary>
      /// When the server indicates that the recording storage is disconnected.
      /// </summary>
      public static string StorageDisconnected => "Storage disconnected";

      /// <summary>
      /// When the server indicates that the recording storage is missing.
      /// </summary>
      public static string StorageMissing => "Storage missing";

      /// <summary>
      /// When a status event is sent that the device has lost connection to the camera.
      /// </summary>
      public static string LostConnectionToCamera => "Lost connection to camera";

      /// <summary>
      /// When a user updates general settings.
      /// </summary>
      public static string FailedToUpdateSettings => "Failed to update settings";

      /// <summary>
      /// When a user fails to check software update setting.
      /// </summary>
      public static string FailedToCheckSoftwareUpdateSetting => "Failed to check software update setting";

      /// <summary>
      /// When a user fails to change upgarde firmware settings.
      /// </summary>
      public static string FailedToChangeUpgradeFirmwareSettings => "Failed to change upgrade firmware settings";

      /// <summary>
      /// When a user renames another device and the new name is not unique.
      /// </summary>
      public static string DeviceNameNotUnique => "Device name not unique";

      /// <summary>
      /// When a user removes an external data source.
      /// </summary>
      public static string RemoveExternalDataSource => "Remove external data source";

      /// <summary>
      /// When a user fails to save an external data source.
      /// </summary>
      public static string FailedToSaveExternalDataSource => "Failed to save external data source";

      /// <summary>
      /// When a user exceeds the IP search range limit.
      /// </summary>
      public static string IpSearchRangeExceeded => "Ip search range exceeded";

      /// <summary>
      /// When a user exceeds the number of addresses to add at once.
      /// </summary>
      public static string NumberAddressesToAddExceeded => "Number of addresses to add at once exceeded";

      /// <summary>
      /// When a user selects an IP range to search.
      /// </summary>
      public static string IpSearchMayTakeLong => "Ip search may take long";

      /// <summary>
      /// When search for devices did not find any device.
      /// </summary>
      public static string NoDevicesFound => "No devices found";

      /// <summary>
      /// When a user fails to get io ports.
      /// </summary>
      public static string FailedToRetrieveAllIoPorts => "Failed to retrieve all io ports";

      /// <summary>
      /// When a user fails to get licenses.
      /// </summary>
      public static string FailedToRetrieveLicenses => "Failed to retrieve licenses";

      /// <summary>
      /// When a user fails to get license status.
      /// </summary>
      public static string FailedToRetrieveLicenseStatus => "Failed to retrieve license status";

      /// <summary>
      /// When a user fails to get license keys.
      /// </summary>
      public static string FailedToRetrieveLicenseKeys => "Failed to retrieve license keys";

      /// <summary>
      /// When a user fails to receive action rules from server.
      /// </summary>
      public static string FailedToRetrieveRules => "Failed to retrieve rules";

      /// <summary>
      /// Companion to FailedToRetrieveRules. The two differ only in the verb, so that word alone
      /// separates them in reports.
      /// </summary>
      public static string FailedToUpdateRules => "Failed to update rules";

      /// <summary>
      /// When a user sets a lower resolution than recommended (640x480).
      /// </summary>
      public static string RecordingConfigurationNotRecommendedWarning => "Recording configuration is not recommended";

      /// <summary>
      /// When there are no elements to add a button to.
      /// </summary>
      public static string ButtonMustBeAddedToAtLeastOneElement => "Button must be added to at least one element";

      /// <summary>
      /// When a user edits a disabled camera (via multi-edit).
      /// </summary>
      public static string EditDisabledCamera => "Edit disabled camera";

      /// <summary>
      /// When a user tries to load an alarm procedure, but none has been specified.
      /// </summary>
      public static string AlarmProcedureNotSpecified => "Alarm procedure not specified";

      /// <summary>
      /// Shares the leading words "Alarm procedure" with AlarmProcedureNotSpecified and
      /// AlarmProcedurePreviewDialog, so a prefix match on that phrase catches all three.
      /// </summary>
      public static string AlarmProcedureNoLongerActive => "Alarm procedure no longer active";

      /// <summary>
      /// When a user create an email or notification action and not the select at least one camera.
      /// </summary>
      public static string SelectCameraToTakeSnapshotFrom => "Select camera to take snapshot from";

      /// <summary>
      /// When a user create an email or notification action but no camera is installed.
      /// </summary>
      public static string InstallCameraToTakeSnapshotFrom => "Install camera to take snapshot from";

      /// <summary>
      /// When a user fails to send notification.
      /// </summary>
      public static string FailedToSendNotification => "Failed to send notification";

      /// <summary>
      /// When a user tries to create a view action but has not selected at least one view.
      /// </summary>
      public static string SelectAtLeastOneView => "Select at least one view";

      /// <summary>
      /// When a user tries to create a view action but has not selected a view.
      /// </summary>
      public static string SelectAView => "Select a view";

      /// <summary>
      /// When a user tries to create a view action but has not selected a camera.
      /// </summary>
      public static string SelectACamera => "Select a camera";

      /// <summary>
      /// When a user tries to create an TELVONEX Entry Manager action but has not selected a door.
      /// </summary>
      public static string SelectADoor => "Select a door";

      /// <summary>
      /// When a user tries to create an TELVONEX Entry Manager action but has not selected an access point.
      /// </summary>
      public static string SelectAAccessPoint => "Select a access point";

      /// <summary>
      /// When a user tries to add a crossline but has not selected a camera that supports it.
      /// </summary>
      public static string SelectACameraWithCrossLine => "Select a camera with cross line";

      /// <summary>
      /// When a user tries to add a motion detection trigger but has not selected a video profile for a camera.
      /// </summary>
      public static string MissingVideoProfileForMotionDetection => "Missing video profile for motion detection";

      /// <summary>
      /// When a user removes actions from an action rule.
      /// </summary>
      public static string RemoveSelectedActions => "Remove selected actions";

      /// <summary>
      /// When a user tries to add motion detection trigger but no camera is installed.
      /// </summary>
      public static string InstallCameraToEnableMotionDetection => "Install camera to enable motion detection";

      /// <summary>
      /// When a user tries to add tampering trigger but no camera is installed.
      /// </summary>
      public static string CreateTamperingTrigger => "Create tampering trigger";

      /// <summary>
      /// Shares the "Create … trigger" form with CreateTamperingTrigger. LiveViewTriggerDialog and
      /// LiveViewTrigger are separate values for the dialog and the trigger type.
      /// </summary>
      public static string CreateLiveViewTrigger => "Create live view trigger";

      /// <summary>
      /// When a user tries to create a trigger but has not selected camera and trigger from the lists.
      /// </summary>
      public static string SelectATrigger => "Select a trigger";

      /// <summary>
      /// When a user tries to create an recording action but no camera is installed.
      /// </summary>
      public static string InstallCameraToAddRecordingAction => "Install camera to add recording action";

      /// <summary>
      /// When a user tries to create an IO action without any IO ports.
      /// </summary>
      public static string AddIoPortsToDefineIoAction => "Add io ports to define io action";

      /// <summary>
      /// When a user tries to create an email action but no SMTP server has been defined yet.
      /// </summary>
      public static string AddEmailActionMissingSmtpServers => "Add email action missing SMTP servers";

      /// <summary>
      /// When a user tries to define trigger but has not selected an action from the available actions.
      /// </summary>
      public static string SelectAnAction => "Select an action";

      /// <summary>
      /// When a user removes triggers from an action rule.
      /// </summary>
      public static string RemoveSelectedTriggers => "Remove selected triggers";

      /// <summary>
      /// When a user records and windows media format runtime is missing.
      /// </summary>
      public static string MissingWindowsMediaFormatRuntime => "Missing windows media format runtime";

      /// <summary>
      /// When a user is trying to reset server settings.
      /// </summary>
      public static string ResetServerSettings => "Reset server settings";

      /// <summary>
      /// When a user fails to save incident categories to a server.
      /// </summary>
      public static string FailedToUpdateIncidentCategories => "Failed to update incident categories";

      /// <summary>
      /// When a user tries to add a user from domain but there are no users on the domain.
      /// </summary>
      public static string NoDomainUsersFound => "No domain users found";

      /// <summary>
      /// When a user leaves a groups dialog with unsaved changes.
      /// </summary>
      public static string UnsavedGroupsWillBeDiscarded => "Unsaved groups will be discarded";

      /// <summary>
      /// Occurs when applying a web page permission to a user or a group fails.
      /// </summary>
      public static string ApplyWebPagePermissionFailed => "Apply web page permission failed";

      /// <summary>
      /// When a user leaves a tab with unsaved changes.
      /// </summary>
      public static string SaveRuleChangesBeforeLeaving => "Save changes before leaving";

      /// <summary>
      /// When a user selects a rule with unsaved changes.
      /// </summary>
      public static string SaveRuleChangesBeforeSelecting => "Save changes before selecting";

      /// <summary>
      /// When a user selects a server with unsaved changes.
      /// </summary>
      public static string SaveRuleChangesBeforeSelectingServer => "Save changes before selecting server";

      /// <summary>
      /// When a user tries to edit a primary server.
      /// </summary>
      public static string CannotEditPrimaryServer => "Cannot edit primary server";

      /// <summary>
      /// When a user removes a primary server.
      /// </summary>
      public static string CannotRemovePrimaryServer => "Cannot remove primary server";

      /// <summary>
      /// When a user removes selected servers.
      /// </summary>
      public static string RemoveSelectedServers => "Remove selected servers";

      /// <summary>
      /// When a user is not permitted access to a server.
      /// </summary>
      public static string UserNotPermittedAccessToServer => "User not permitted access to server";

      /// <summary>
      /// When a user wants to add a network share but that share is already on the system.
      /// </summary>
      public static string NetworkShareAlreadyOnSystem => "Network share already on system";

      /// <summary>
      /// When a user wants to add a network share but the share specified wasn't valid.
      /// </summary>
      public static string FailedToAddStoragePath => "Failed to add storage path";

      /// <summary>
      /// When a user wants to add an invalid storage path.
      /// </summary>
      public static string NoAccessPermissionToAddStoragePath => "No access permission to add storage path";

      /// <summary>
      /// When a user wants to update storage configuration but recording limit is smaller than recorded data.
      /// </summary>
      public static string RecordingLimitSmallerThanRecordings => "Recording limit smaller than recordings";

      /// <summary>
      /// When a user wants to remove a location, but it fails to retrieve its recordings.
      /// </summary>
      public static string FailedToRetrieveRecordingLocation => "Failed to retrieve recording location";

      /// <summary>
      /// When a user wants to remove a recording location that still contains recordings.
      /// </summary>
      public static string RemoveLocationContainingRecordings => "Remove location containing recordings";

      /// <summary>
      /// The text names no operation. Every caller that uses it for a different failure sends the
      /// same value.
      /// </summary>
      public static string CheckInternetConnection => "Check internet connection";

      /// <summary>
      /// When a user selects no valid devices to install an application.
      /// </summary>
      public static string NoValidDevices => "No valid devices";

      /// <summary>
      /// When a user tries to install an application on a server that does not support it.
      /// </summary>
      public static string NoSupportForThirtyTwoBitServers => "No support for 32-bit servers";

      /// <summary>
      /// When a test fails to start.
      /// </summary>
      public static string UnableToStartInstallationVerifierTest => "Unable to start installation verifier test";

      /// <summary>
      /// When a user tries to open a file that doesn't exist.
      /// </summary>
      public static string UnableToOpenFile => "Unable to open file";

      /// <summary>
      /// When a user tries to open an unreadable file.
      /// </summary>
      public static string UnableToReadFile => "Unable to read file";

      /// <summary>
      /// Invalid credentials sent to device.
      /// </summary>
      public static string InvalidCredentials => "Invalid credentials";

      /// <summary>
      /// When pasting an ini file with an invalid lens format.
      /// </summary>
      public static string InvalidLensParameterFormat => "Invalid lens parameter format";

      /// <summary>
      /// When pasting an ini file with a missing lens, warns user that the lens parameters will be cleared.
      /// </summary>
      public static string MissingLensParameters => "Missing lens parameters";

      /// <summary>
      /// When verifying address fails.
      /// </summary>
      public static string FailedToVerifyAddress => "Failed to verify address";

      /// <summary>
      /// When a user sets tilt orientation.
      /// </summary>
      public static string FailedToSetCameraTiltOrientation => "Failed to set camera tilt orientation";

      /// <summary>
      /// Pairs with FailedToVerifyCredentials. Each is a distinct value, so failures to set and
      /// failures to verify stay separate.
      /// </summary>
      public static string FailedToSetCredentials => "Failed to set credentials";

      /// <summary>
      /// Distinct from InvalidCredentials and CredentialsMismatch, which hold their own texts.
      /// </summary>
      public static string FailedToVerifyCredentials => "Failed to verify credentials";

      /// <summary>
      /// Unsupported onvif https option has been selected when resetting credentials on devices.
      /// </summary>
      public static string UnsupportedOnvifHttpsOptionWhenVerifyingCredentials => "Unsupported ONVIF HTTPS option when verifying credentials";

      /// <summary>
      /// when no contact with the server has occurred.
      /// </summary>
      public static string NoServerResponse => "No server response";

      /// <summary>
      /// when no contact with the server has occurred.
      /// </summary>
      public static string NoContactWithServer => "No contact with server";

      /// <summary>
      /// when trying to connect to a server which is of unexpected version.
      /// </summary>
      public static string ServerVersionMismatch => "Server version mismatch";

      /// <summary>
      /// when no contact with the server has occurred.
      /// </summary>
      public static string CannotFindServer => "Cannot find server";

      /// <summary>
      /// UnableToCommunicateWithPrimaryServer puts "primary" inside this phrase, so neither value
      /// is a prefix of the other.
      /// </summary>
      public static string UnableToCommunicateWithServer => "Unable to communicate with server";

      /// <summary>
      /// Too many users connected on server.
      /// </summary>
      public static string ServerToBusy => "Server to busy";

      /// <summary>
      /// When when contact with Telvonex myTelvonex web service failed.
      /// </summary>
      public static string NoContactWithTelvonexWebService => "No contact with telvonex web service";

      /// <summary>
      /// When a user enters an invalid project access code.
      /// </summary>
      public static string InvalidProjectAccessCode => "Invalid project access code";

      /// <summary>
      /// When a user enters an invalid project file path.
      /// </summary>
      public static string InvalidProjectFileDirectory => "Invalid project file directory";

      /// <summary>
      /// When a user imports a large company project without containing devices.
      /// </summary>
      public static string NoDevicesInImportedProject => "No devices in imported project";

      /// <summary>
      /// Sits beside NoDevicesInImportedProject. The singular "device" here and the plural
      /// "devices" there keep the two values distinct.
      /// </summary>
      public static string NoDeviceToApplyProjectOn => "No device to apply project on";

      /// <summary>
      /// Version Key not valid from site survey SDK.
      /// </summary>
      public static string VersionKeyNotValid => "Version key not valid";

      /// <summary>
      /// Downloaded project file is corrupt from site survey SDK.
      /// </summary>
      public static string DownloadedProjectFileCorrupt => "Downloaded project file corrupt";

      /// <summary>
      /// Differs from VersionOfFileNotValid only in "project" versus "file", and from
      /// VersionKeyNotValid only in its middle words.
      /// </summary>
      public static string VersionOfProjectNotValid => "Version of project not valid";

      /// <summary>
      /// Everything after the first word is lower case, including the final token, so ordinal
      /// matches must use exactly that spelling.
      /// </summary>
      public static string VersionNotValidUpdateAcs => "Version not valid update acs";

      /// <summary>
      /// When a user imports a corrupted project file.
      /// </summary>
      public static string UnableToParseProjectFile => "Unable to parse project file";

      /// <summary>
      /// When data is missing in the project file.
      /// </summary>
      public static string UnexpectedEndOfFile => "Unexpected end of file";

      /// <summary>
      /// When the file content is unexpected.
      /// </summary>
      public static string UnexpectedFileContent => "Unexpected file content";

      /// <summary>
      /// When the user does not have permission to read the project file.
      /// </summary>
      public static string NoPermissionToReadProjectFile => "No permission to read project file";

      /// <summary>
      /// When the project file has an invalid path.
      /// </summary>
      public static string InvalidProjectFilePath => "Invalid project file path";

      /// <summary>
      /// When the project version is not valid.
      /// </summary>
      public static string VersionOfFileNotValid => "Version of file not valid";

      /// <summary>
      /// When the project file is corrupt.
      /// </summary>
      public static string CorruptProjectFile => "Corrupt project file";

      /// <summary>
      /// When the project file has an invalid size.
      /// </summary>
      public static string InvalidFileSize => "Invalid file size";

      /// <summary>
      /// When the user adds zipstream compression but the camera has no video profiles.
      /// </summary>
      public static string NoVideoProfilesFound => "No video profiles found";

      /// <summary>
      /// When the user adds zipstream compression but the selected camera has no video profiles, but other compatible cameras does.
      /// </summary>
      public static string MissingVideoProfiles => "Missing video profiles";

      /// <summary>
      /// When a user enters an invalid filename or folder.
      /// </summary>
      public static string InvalidPathSyntax => "Invalid path syntax";

      /// <summary>
      /// When a user tries entering an invalid time.
      /// </summary>
      public static string EnterValidTimeFormat => "Enter valid time format";

      /// <summary>
      /// When a user tries to make a user account with no password.
      /// </summary>
      public static string EnterPassword => "Enter password";

      /// <summary>
      /// When a user tries to make a user account with no weekday.
      /// </summary>
      public static string NoWeekdaySelected => "No weekday selected";

      /// <summary>
      /// When someone other than administrator tries to modify secure settings.
      /// </summary>
      public static string UnauthorizedUser => "Unauthorized user";

      /// <summary>
      /// Could not connect to configured primary server.
      /// </summary>
      public static string UnableToCommunicateWithPrimaryServer => "Unable to communicate with primary server";

      /// <summary>
      /// There is no server listening on the address:port combination supplied.
      /// </summary>
      public static string UnableToFindServer => "Unable to find server";

      /// <summary>
      /// If recorder does not exist.
      /// </summary>
      public static string SelectedServerNotFound => "Selected server not found";

      /// <summary>
      /// When the PribeVo version trying to connect to is not the correct version.
      /// </summary>
      public static string ServerProtocolMismatch => "Server protocol mismatch";

      /// <summary>
      /// When a user wants to remove a component.
      /// </summary>
      public static string RemoveSelectedComponent => "Remove selected component";

      /// <summary>
      /// When a user wants to start a component.
      /// </summary>
      public static string StartSelectedComponent => "Start selected component";

      /// <summary>
      /// When a user wants to stop a component.
      /// </summary>
      public static string StopSelectedComponent => "Stop selected component";

      /// <summary>
      /// When a user tries to remove a storage that is used by ongoing recordings.
      /// </summary>
      public static string FailedToRemoveStorage => "Failed to remove storage";

      /// <summary>
      /// Shares the "Failed to" opening with the two storage-removal failures around it. Only the
      /// rest of the phrase tells the three apart.
      /// </summary>
      public static string FailedToRetrieveCameraStorageSettings => "Failed to retrieve camera storage settings";

      /// <summary>
      /// When a user tries to remove the active storage.
      /// </summary>
      public static string FailedToRemoveActiveStorage => "Failed to remove active storage";

      /// <summary>
      /// When user tries to export without selecting the target folder.
      /// </summary>
      public static string BrowseTargetExportFolder => "Browse target export folder";

      /// <summary>
      /// When user tries to import but there are devices without required license(s).
      /// </summary>
      public static string DevicesMissingLicenses => "Devices missing licenses";

      /// <summary>
      /// When user tries to import but there are invalid license keys.
      /// </summary>
      public static string InvalidLicenseKey => "Invalid license key";

      /// <summary>
      /// When user tries to import but there are license type mismatches.
      /// </summary>
      public static string DeviceLicensesMismatch => "Device licenses mismatch";

      /// <summary>
      /// When a user wants to import a file but the file can not be found.
      /// </summary>
      public static string FileNotFound => "File not found";

      /// <summary>
      /// When a user imports an invalid file format.
      /// </summary>
      public static string FailedToParseFile => "Failed to parse file";

      /// <summary>
      /// When a user tries to assign IP to devices from a server that has no local devices.
      /// </summary>
      public static string AssignIpToNonLocalDevices => "Assign ip to non local devices";

      /// <summary>
      /// When a user tries to assign IP to devices from a HTTPS devices.
      /// </summary>
      public static string AssignIpToDevicesWithHttps => "Assign ip to devices with https";

      /// <summary>
      /// When a user selects a range that has not enough adresses for all the devices.
      /// </summary>
      public static string NotEnoughAddressesInRange => "Not enough addresses in range";

      /// <summary>
      /// When a user enters an invalid router and subnet.
      /// </summary>
      public static string EnterValidRouterAndSubnet => "Enter valid router and subnet";

      /// <summary>
      /// When a user selects a range and one or more addreses are wrong.
      /// </summary>
      public static string AddressesInRangeMustBeSameSubnet => "Addresses in range must be same subnet";

      /// <summary>
      /// When a user selects manual IP and the IP address is already in use.
      /// </summary>
      public static string IpAddressAlreadyInUse => "Ip address already in use";

      /// <summary>
      /// When a user selects manual IP and IP address is used by other device.
      /// </summary>
      public static string IpAddressUsedByOtherDevice => "Ip address used by other device";

      /// <summary>
      /// When a user edits a IP address and enters an invalid IP or subnet.
      /// </summary>
      public static string EnterValidIpAndSubnet => "Enter valid ip and subnet";

      /// <summary>
      /// When a user edits a IP address and enters an invalid router.
      /// </summary>
      public static string EnterIpAndRouterInSameSubnet => "Enter ip and router in same subnet";

      /// <summary>
      /// For when user selects certificate that is expired.
      /// </summary>
      public static string CertificateExpired => "Certificate expired";

      /// <summary>
      /// Distinct from CertificateExpired. InvalidCertificateDialog is a third, separate value.
      /// </summary>
      public static string InvalidCertificate => "Invalid certificate";

      /// <summary>
      /// Keeps an upper-case X in "Dot1X". The ieee labels are a different spelling and a different
      /// value.
      /// </summary>
      public static string Dot1XCertificateInUseWarning => "Dot1X certificate in use warning";

      /// <summary>
      /// Keeps "CA" upper case, while GettingCaInformationFromServer sends "ca" in lower case.
      /// </summary>
      public static string ExportPrivateCaKey => "Export private CA key";

      /// <summary>
      /// ApplyConfiguration carries the same action without "Failed to", so the two stay separate.
      /// </summary>
      public static string FailedToApplyConfiguration => "Failed to apply configuration";

      /// <summary>
      /// Only this certificate label carries "already in progress". IssuingCertificate and
      /// InstallingCertificates are separate progress texts.
      /// </summary>
      public static string CertificateOperationAlreadyInProgress => "Certificate operation already in progress";

      public static string ActionSingleDeviceOnly => "Action single device only";

      /// <summary>
      /// Distinct from ConfigurationResult and ApplyConfiguration, which hold their own texts.
      /// </summary>
      public static string ConfigurationSaved => "Configuration saved";

      /// <summary>
      /// Shares the "will … changes" wording with ClosingThisTabWillDiscardChanges but is a
      /// separate value.
      /// </summary>
      public static string ChangingSourceWillResetChanges => "Changing source will reset changes";

      /// <summary>
      /// Kept apart from FailedToParseFile and UnableToReadFile. All three stay separate in
      /// reported data.
      /// </summary>
      public static string FailedToLoadConfigurationFile => "Failed to load configuration file";

      /// <summary>
      /// The three assign-ip labels share the prefix "Assign ip to". Only the ending separates this
      /// one from AssignIpToNonLocalDevices and AssignIpToDevicesWithHttps.
      /// </summary>
      public static string AssignIpToDevicesFromMultipleServers => "Assign ip to devices from multiple servers";

      /// <summary>
      /// CreateTag, RenamingTag and TagAlreadyExists are related tag labels, each with its own
      /// value.
      /// </summary>
      public static string RemoveTag => "Remove tag";

      public static string ServerNotAccessibleOperationUnsupported => "Server not accessible operation unsupported";

      public static string DeviceOnInaccessibleServerNotEffected => "Device on inaccessible server not effected";

      public static string TagAlreadyExists => "Tag already exists";

      /// <summary>
      /// Differs from UntagDevice only by the word "selected"; both are distinct values.
      /// </summary>
      public static string UntagSelectedDevice => "Untag selected device";

      /// <summary>
      /// UserExistsOnSomeDevices sends a different text, so a full match and a partial match are
      /// reported separately.
      /// </summary>
      public static string UserAlreadyExists => "User already exists";

      public static string UserExistsOnSomeDevices => "User exists on some devices";

      /// <summary>
      /// UserUsedByTelvonexRecorder repeats this wording with a longer ending, so a prefix match on
      /// "User used by" catches both.
      /// </summary>
      public static string UserUsedByServer => "User used by server";

      /// <summary>
      /// Keeps "Telvonex" capitalised, unlike the lower-case "telvonex" in values such as
      /// InstallingTelvonexVmd.
      /// </summary>
      public static string UserUsedByTelvonexRecorder => "User used by Telvonex recorder";

      /// <summary>
      /// SelectedDeviceHasNoUsersToSetPassword starts with this exact text, so a prefix match on
      /// this value also catches that one.
      /// </summary>
      public static string SelectedDeviceHasNoUsers => "Selected device has no users";

      /// <summary>
      /// Begins with the full text of SelectedDeviceHasNoUsers. Only an exact match tells them
      /// apart.
      /// </summary>
      public static string SelectedDeviceHasNoUsersToSetPassword => "Selected device has no users to set password";

      /// <summary>
      /// AcknowledgeAlarm drops "selected" and is a separate value.
      /// </summary>
      public static string AcknowledgeSelectedAlarm => "Acknowledge selected alarm";

      /// <summary>
      /// Neither this nor RetrievingAlarmProcedure starts with "Alarm procedure", so a prefix match
      /// on that phrase misses both.
      /// </summary>
      public static string UploadingAlarmProcedure => "Uploading alarm procedure";

      public static string RetrievingAlarmProcedure => "Retrieving alarm procedure";

      /// <summary>
      /// The text names no file type. Every caller that shares it sends the same value, whatever
      /// the file.
      /// </summary>
      public static string GeneratingFile => "Generating file";

      /// <summary>
      /// The "-ing" progress form. CancelSelectedTask holds the imperative wording and is a
      /// different value.
      /// </summary>
      public static string CancelingSelectedTask => "Canceling selected task";

      /// <summary>
      /// nameof ties the sent text to the identifier, so renaming this property changes the label.
      /// Retry and RetrySelectedTask hold separate values.
      /// </summary>
      public static string Retrying => nameof(Retrying);

      /// <summary>
      /// Distinct from Disconnect and DisconnectFromLastServer. Only this value says "all servers".
      /// </summary>
      public static string DisconnectingFromAllServers => "Disconnecting from all servers";

      /// <summary>
      /// Progress wording. ImportServerList and CouldNotImportServerListFromFile hold the action
      /// and failure texts.
      /// </summary>
      public static string ImportingServerList => "Importing server list";

      public static string RetrievingServerInformation => "Retrieving server information";

      /// <summary>
      /// Separate from EditCamera, EditSelectedCamera and UpdatingMediaProfiles, each with its own
      /// value.
      /// </summary>
      public static string UpdatingCamera => "Updating camera";

      /// <summary>
      /// The matching failure text, MediaProfileUpdateFailed, orders its words differently, so the
      /// two share no common prefix.
      /// </summary>
      public static string UpdatingMediaProfiles => "Updating media profiles";

      /// <summary>
      /// Retrieval progress for motion detection. UpdatingMotionDetectionConfiguration and
      /// FailedToUpdateMotionDetection hold the update and failure texts.
      /// </summary>
      public static string RetrievingMotionDetectionConfiguration => "Retrieving motion detection configuration";

      public static string UpdatingMotionDetectionConfiguration => "Updating motion detection configuration";

      /// <summary>
      /// Uses "Get" where the neighbouring progress labels use the "-ing" form, so a match on
      /// "Retrieving" does not find it.
      /// </summary>
      public static string GetAdditionalMotionDetectionInfo => "Get additional motion detection info";

      /// <summary>
      /// Writes "telvonex vmd" in lower case. InstallVmdVersion is a separate prompt value.
      /// </summary>
      public static string InstallingTelvonexVmd => "Installing telvonex vmd";

      /// <summary>
      /// AddPreset and PresetsAddPreset are separate values for the single-preset action.
      /// </summary>
      public static string AddingPtzPresets => "Adding ptz presets";

      public static string RemovingExternalDataSources => "Removing external data sources";

      public static string SavingExternalDataSourceToDatabase => "Saving external data source to database";

      /// <summary>
      /// nameof gives "Searching". SearchingStream and SearchingForAvailableAddresses begin with
      /// the same word, so a prefix match on it catches all three.
      /// </summary>
      public static string Searching => nameof(Searching);

      public static string SearchingStream => "Searching stream";

      /// <summary>
      /// FailedToVerifyAddress holds the matching failure text.
      /// </summary>
      public static string VerifyingAddress => "Verifying address";

      /// <summary>
      /// SetTiltOrientationDialog adds " dialog" to this text, and FailedToSetCameraTiltOrientation
      /// adds "camera", so all three values differ.
      /// </summary>
      public static string SetTiltOrientation => "Set tilt orientation";

      /// <summary>
      /// Progress text. SetPassword and EnterPassword are separate values.
      /// </summary>
      public static string SettingPassword => "Setting password";

      /// <summary>
      /// FailedToVerifyCredentials is the matching failure text. Only this one mentions "device".
      /// </summary>
      public static string VerifyingDeviceCredentials => "Verifying device credentials";

      /// <summary>
      /// "io" is lower case here, as in ReloadIoPorts and FailedToRetrieveAllIoPorts.
      /// ActionsIoMonitoring writes "IO".
      /// </summary>
      public static string RetrievingIoPorts => "Retrieving io ports";

      public static string RemovingIoPorts => "Removing io ports";

      public static string UpdatingIoPortsSettings => "Updating io ports settings";

      public static string SettingIoPortState => "Setting io port state";

      /// <summary>
      /// Word order differs from WritingSystemFileDescriptionToStorage ("description file" versus
      /// "file description"). Exact-match grouping keeps them apart.
      /// </summary>
      public static string ExportingSystemDescriptionFile => "Exporting system description file";

      public static string WritingSystemFileDescriptionToStorage => "Writing system file description to storage";

      public static string ApplyingNewLicenseData => "Applying new license data";

      /// <summary>
      /// nameof yields "OpenLicensePortal" with no spaces, unlike the spaced phrases other
      /// multi-word labels send. Renaming the property changes the emitted text.
      /// </summary>
      public static string OpenLicensePortal => nameof(OpenLicensePortal);

      public static string UpdatingRecordingSettings => "Updating recording settings";

      /// <summary>
      /// TestHttp and HttpNotificationTestResultDialog hold the button and result texts. This is
      /// the progress value.
      /// </summary>
      public static string TestingHttpNotification => "Testing http notification";

      public static string RetrievingVideoSettings => "Retrieving video settings";

      /// <summary>
      /// Uses "Get" rather than the "-ing" form of most progress labels around it.
      /// </summary>
      public static string GetCameraCapabilities => "Get camera capabilities";

      public static string RetrievingDoors => "Retrieving doors";

      public static string RetrievingActionButtonConfiguration => "Retrieving action button configuration";

      /// <summary>
      /// A generic label. Nothing in its text says which menu was opened.
      /// </summary>
      public static string ContextMenu => "Context menu";

      /// <summary>
      /// AddServer holds the action text and AddAndEditServerDialog the dialog text. Each is
      /// separate.
      /// </summary>
      public static string AddingServer => "Adding server";

      /// <summary>
      /// EditServer is the action text. This is the progress form.
      /// </summary>
      public static string EditingServer => "Editing server";

      public static string UpdatingAuthorizationRule => "Updating authorization rule";

      /// <summary>
      /// RetrievingUser is a shorter value. Neither text is a prefix of the other.
      /// </summary>
      public static string RetrievingUserInformation => "Retrieving user information";

      /// <summary>
      /// Shares the "Exporting … to file" shape with ExportingExternalDataToFile.
      /// </summary>
      public static string ExportingLogToFile => "Exporting log to file";

      public static string ViewCertificates => "View certificates";

      /// <summary>
      /// SetHttpsConfiguration is a different value, so the two HTTPS settings labels stay
      /// separate.
      /// </summary>
      public static string SetHttpsOptions => "Set https options";

      public static string ExportingExternalDataToFile => "Exporting external data to file";

      /// <summary>
      /// Install and InstallMethod are separate values. Only this one marks the start.
      /// </summary>
      public static string StartingInstallation => "Starting installation";

      public static string CheckingCompatibility => "Checking compatibility";

      public static string SearchingForAvailableAddresses => "Searching for available addresses";

      public static string CheckingIfAddressIsAvailable => "Checking if address is available";

      public static string LocatingDevice => "Locating device";

      /// <summary>
      /// Renew, produced by nameof, is the bare button text. This value adds "certificate".
      /// </summary>
      public static string RenewCertificate => "Renew certificate";

      /// <summary>
      /// RetrievingCertificates is a separate value, so reading and retrieving certificates stay
      /// apart.
      /// </summary>
      public static string ReadingCertificates => "Reading certificates";

      /// <summary>
      /// Differs from the next label only in "certificate" versus "passphrase".
      /// </summary>
      public static string RetrievingCertificateAuthorityCertificateExistsOnServer => "Retrieving certificate authority certificate exists on server";

      public static string RetrievingCertificateAuthorityPassphraseExistsOnServer => "Retrieving certificate authority passphrase exists on server";

      /// <summary>
      /// RetrievingCertificateAuthorityCertificateExport and
      /// RetrievingCertificateAuthorityCertificateExistsOnServer both begin with this text, so a
      /// prefix match catches all three.
      /// </summary>
      public static string RetrievingCertificateAuthorityCertificate => "Retrieving certificate authority certificate";

      public static string RetrievingCertificateAuthorityCertificateExport => "Retrieving certificate authority certificate export";

      public static string InstallingCertificates => "Installing certificates";

      /// <summary>
      /// The value leads with "Confirm" although the property name ends with "Confirmation".
      /// DeleteCertificate and DeleteCertificateDialog are separate values.
      /// </summary>
      public static string DeleteCertificatesConfirmation => "Confirm delete certificates";

      public static string DeleteCertificate => "Delete certificate";

      /// <summary>
      /// Writes "ieee" in lower case. SecurityIeeeEnableOrUpdate carries the menu-path form of the
      /// same action as a different value.
      /// </summary>
      public static string EnableIeee => "Enable ieee";

      public static string DisableIeee => "Disable ieee";

      public static string RetrievingCertificates => "Retrieving certificates";

      public static string GeneratingCertificateAuthority => "Generating certificate authority";

      /// <summary>
      /// IssueCertificateDialog, IssuingCertificate, IssueCertificateFailed and
      /// IssueCertificateFinished are four separate values.
      /// </summary>
      public static string IssueCertificateDialog => "Issue certificate dialog";

      public static string IssuingCertificate => "Issuing certificate";

      /// <summary>
      /// The value starts "Failed to", matching the other failure texts rather than the word order
      /// of the property name.
      /// </summary>
      public static string IssueCertificateFailed => "Failed to issue certificate";

      /// <summary>
      /// The value begins with "Finished", not with the word order of the property name.
      /// </summary>
      public static string IssueCertificateFinished => "Finished issue certificate";

      /// <summary>
      /// SecurityHttpsEnableOrUpdate and SwitchFromHttpToHttps are separate values.
      /// </summary>
      public static string EnablingHttps => "Enabling https";

      public static string DisablingHttps => "Disabling https";

      /// <summary>
      /// CollectDeviceData and CollectDataDialog hold the action and dialog texts.
      /// </summary>
      public static string InitiatingDataCollection => "Initiating data collection";

      /// <summary>
      /// FailedToRetrieveConfiguration sends the plural "configurations", so the two texts do not
      /// share a noun form.
      /// </summary>
      public static string RetrievingConfiguration => "Retrieving configuration";

      public static string ConfiguringDevice => "Configuring device";

      /// <summary>
      /// Imperative "Create", while RenamingTag below is progressive. NewTag is another separate
      /// value.
      /// </summary>
      public static string CreateTag => "Create tag";

      /// <summary>
      /// RenameTag holds the action text. This is the progress form.
      /// </summary>
      public static string RenamingTag => "Renaming tag";

      /// <summary>
      /// AddUser and UserManagementAddUser hold separate action values.
      /// </summary>
      public static string AddingUser => "Adding user";

      /// <summary>
      /// RemoveUser and UserManagementRemoveUser hold separate action values.
      /// </summary>
      public static string RemovingUser => "Removing user";

      public static string CreatingDeviceReport => "Creating device report";

      public static string ReadingFirmwareFiles => "Reading firmware files";

      public static string RetrievingFirmwares => "Retrieving firmwares";

      /// <summary>
      /// Writes "telvonex" in lower case, unlike UserUsedByTelvonexRecorder.
      /// </summary>
      public static string RetrievingFirmwareListFromTelvonex => "Retrieving firmware list from telvonex";

      /// <summary>
      /// UpgradeFirmware and UpgradeFirmwareDialog are distinct values.
      /// </summary>
      public static string UpgradingFirmware => "Upgrading firmware";

      public static string ExportingRecordingsAndSnapshots => "Exporting recordings and snapshots";

      /// <summary>
      /// Shares "export state" with SavingExportStateToFile, so a match on that phrase catches
      /// both.
      /// </summary>
      public static string LoadingExportStateFile => "Loading export state file";

      public static string SavingExportStateToFile => "Saving export state to file";

      public static string AddingRecordingsToExportList => "Adding recordings to export list";

      public static string RemovingRecordingsFromExportList => "Removing recordings from export list";

      public static string UpdatingSplitView => "Updating split view";

      public static string CreatingNewView => "Creating new view";

      public static string UpdatingMap => "Updating map";

      public static string UpdatingSequence => "Updating sequence";

      /// <summary>
      /// CameraNameNotUnique holds the matching failure text.
      /// </summary>
      public static string ChangingCameraName => "Changing camera name";

      public static string ChangingWebView => "Changing web view";

      public static string ChangingFolderName => "Changing folder name";

      /// <summary>
      /// Distinct from RemoveViewInUse, RemoveSelectedView and DeleteView. RemoveViewInUse begins
      /// with this text, so a prefix match catches both.
      /// </summary>
      public static string RemoveView => "Remove view";

      public static string MovingView => "Moving view";

      public static string RetrievingUser => "Retrieving user";

      public static string ZoomIn => "Zoom in";

      public static string ZoomOut => "Zoom out";

      /// <summary>
      /// Menu path with " &gt; " between segments. "Export" appears twice, the second time
      /// capitalised inside "Export tab". OpenExportTab sends a separate value with no menu prefix.
      /// </summary>
      public static string ExportOpenExport => "Export > open Export tab";

      /// <summary>
      /// ExportAddEventRecording shares the "Export &gt; add" opening, so a prefix match on that
      /// catches both.
      /// </summary>
      public static string ExportAddRecording => "Export > add recording";

      public static string ExportAddEventRecording => "Export > add event recording";

      /// <summary>
      /// RemoveRecording sends the same action with no menu prefix, as a separate value.
      /// </summary>
      public static string ExportRemoveRecording => "Export > remove recording";

      /// <summary>
      /// The property name leaves out the "Export" prefix, but the value carries it like the other
      /// "Export &gt; …" paths.
      /// </summary>
      public static string ClearExportList => "Export > clear export list";

      /// <summary>
      /// Carries no step size. StepForward sends the same words without "by".
      /// </summary>
      public static string StepForwardBy => "Step forward by";

      /// <summary>
      /// StepBackward sends the same words without "by".
      /// </summary>
      public static string StepBackwardBy => "Step backward by";

      /// <summary>
      /// KeyFrame and KeyFramePath are separate values.
      /// </summary>
      public static string RemoveKeyFrame => "Remove key frame";

      /// <summary>
      /// A generic button label from nameof. Every dialog that uses it sends the same word, and
      /// renaming the property changes that word.
      /// </summary>
      public static string Browse => nameof(Browse);

      public static string Help => nameof(Help);

      /// <summary>
      /// nameof(Ok) yields "Ok", not "OK".
      /// </summary>
      public static string Ok => nameof(Ok);

      public static string Send => nameof(Send);

      /// <summary>
      /// CancelRename and CancelSelectedTask are separate values. This bare word says nothing about
      /// which cancel button was used.
      /// </summary>
      public static string Cancel => nameof(Cancel);

      public static string Finish => nameof(Finish);

      /// <summary>
      /// The value is a single underscore, the only label here not made of words. Nothing about the
      /// property can be recovered from it.
      /// </summary>
      public static string OnlyTypeName => "_";

      public static string Brightness => nameof(Brightness);

      public static string ColorLevel => "Color level";

      public static string Sharpness => nameof(Sharpness);

      public static string Contrast => nameof(Contrast);

      /// <summary>
      /// ShortLivedObjectFilter holds the filter toggle text. This value names the time setting.
      /// </summary>
      public static string ShortLivedObjectTime => "Short lived object time";

      /// <summary>
      /// SmallObjectFilterWidth adds "filter" and is a different value.
      /// </summary>
      public static string SmallObjectWidth => "Small object width";

      /// <summary>
      /// SmallObjectFilterHeight adds "filter" and is a different value.
      /// </summary>
      public static string SmallObjectHeight => "Small object height";

      /// <summary>
      /// SwayingObjectFilter holds the separate toggle text.
      /// </summary>
      public static string SwayingObjectDistance => "Swaying object distance";

      public static string ObjectSize => "Object size";

      public static string History => nameof(History);

      public static string Sensitivity => nameof(Sensitivity);

      public static string Prebuffer => nameof(Prebuffer);

      public static string Postbuffer => nameof(Postbuffer);

      /// <summary>
      /// PushToTalk and UsePushToTalkForAllDuplex are separate values.
      /// </summary>
      public static string PushToTalkDelay => "Push to talk delay";

      public static string TriggerPeriod => "Trigger period";

      public static string Country => nameof(Country);

      /// <summary>
      /// Written as two words, while AppendCameraNameAndTimeStamp sends "timestamp" as one.
      /// </summary>
      public static string TimeStamp => "Time stamp";

      public static string Source => nameof(Source);

      public static string Icon => nameof(Icon);

      /// <summary>
      /// "Mac" is title case in the value, unlike upper-case "DNS" and "IP" in the subject-name
      /// labels.
      /// </summary>
      public static string MacAddress => "Mac address";

      public static string Status => nameof(Status);

      public static string Hostname => nameof(Hostname);

      /// <summary>
      /// Lower-case "ip" after the first letter, while UseIp sends "IP".
      /// </summary>
      public static string IpAddress => "Ip address";

      public static string IssuedTo => "Issued to";

      public static string IssuedBy => "Issued by";

      public static string ValidTo => "Valid to";

      public static string Manufacturer => nameof(Manufacturer);

      public static string Model => nameof(Model);

      public static string Firmware => nameof(Firmware);

      public static string FirmwareReleaseNotes => "Firmware release notes";

      /// <summary>
      /// Starts in lower case and leaves out the word firmware. Ordinal comparisons treat it as
      /// different from "Upgrade type".
      /// </summary>
      public static string FirmwareUpgradeType => "upgrade type";

      public static string Dhcp => nameof(Dhcp);

      public static string Https => nameof(Https);

      public static string Ieee => nameof(Ieee);

      public static string Tags => nameof(Tags);

      public static string UpnpFriendlyName => "Upnp friendly name";

      /// <summary>
      /// SmallObjectWidth, without "filter", is a different value.
      /// </summary>
      public static string SmallObjectFilterWidth => "Small object filter width";

      public static string SmallObjectFilterHeight => "Small object filter height";

      /// <summary>
      /// One of the "Help &gt; " paths. HelpAbout sends "Help &gt; About", while About and
      /// AboutDialog hold separate values.
      /// </summary>
      public static string HelpPribeVoHelp => "Help > Pribevo help";

      public static string HelpOnlineSupport => "Help > Online support";

      /// <summary>
      /// ClientConfigurationSheetFromConfigurationPage is a separate value ending in "from
      /// configuration page".
      /// </summary>
      public static string HelpClientConfigurationSheet => "Help > Client configuration sheet";

      public static string HelpSystemReport => "Help > System report";

      /// <summary>
      /// ServerConfigurationSheetFromConfigurationPage is a separate value for the same sheet name.
      /// </summary>
      public static string HelpServerConfigurationSheet => "Help > Server configuration sheet";

      /// <summary>
      /// InstallationVerifierFromConfigurationPage and InstallationVerifierDialog are separate
      /// values.
      /// </summary>
      public static string HelpInstallationVerifier => "Help > Installation verifier";

      /// <summary>
      /// The property name starts with "User", but the path segment in the value is "Other", the
      /// same segment OtherConnectionFileSettings uses.
      /// </summary>
      public static string UserAssetList => "Other > Asset list";

      public static string OtherConnectionFileSettings => "Other > Connection file settings";

      public static string HelpAbout => "Help > About";

      /// <summary>
      /// The apostrophe is part of the value. OpenWhatsNewPageOnStartup extends this text, so a
      /// prefix match catches both.
      /// </summary>
      public static string OpenWhatsNewPage => "Open what's new page";

      /// <summary>
      /// LogOn holds the counterpart value.
      /// </summary>
      public static string LogOff => "Log off";

      public static string Exit => nameof(Exit);

      /// <summary>
      /// "Servers &gt; " path. NewConnection and NewConnectionDialog are separate values without
      /// the prefix.
      /// </summary>
      public static string ServersNewConnection => "Servers > New connection";

      public static string ServersConnectionStatus => "Servers > Connection status";

      /// <summary>
      /// ServerListsDialog and ServerList are separate values without the menu prefix.
      /// </summary>
      public static string ServersServerLists => "Servers > Server lists";

      /// <summary>
      /// "Actions &gt; " path. RecordManuallyDialog is a separate value.
      /// </summary>
      public static string ActionsRecordManually => "Actions > Record manually";

      /// <summary>
      /// Writes "IO" in upper case, while IoMonitoringDialog writes "Io".
      /// </summary>
      public static string ActionsIoMonitoring => "Actions > IO monitoring";

      /// <summary>
      /// Kept apart from LiveViewTrigger, whose value is the same two words written together with
      /// no space.
      /// </summary>
      public static string LiveView => "Live view";

      /// <summary>
      /// ComponentWebPage sends the same words without "tab".
      /// </summary>
      public static string ComponentWebPageTab => "Component web page tab";

      public static string Recordings => nameof(Recordings);

      public static string SmartSearch => "Smart search";

      public static string DataSearch => "Data search";

      public static string Configuration => nameof(Configuration);

      public static string Hotkeys => nameof(Hotkeys);

      public static string Logs => nameof(Logs);

      /// <summary>
      /// Only the menu path is sent. No screen number is part of the value.
      /// </summary>
      public static string MoveToScreen => "Move to > Screen";

      public static string Close => nameof(Close);

      public static string SetHotspot => "Set hotspot";

      public static string RemoveHotspot => "Remove hotspot";

      public static string AddHotspot => "Add hotspot";

      /// <summary>
      /// StreamingProfile sends the bare "Streaming profile", which is a prefix of these four path
      /// values.
      /// </summary>
      public static string StreamingProfileAutomatic => "Streaming profile > Automatic";

      public static string StreamingProfileHigh => "Streaming profile > High";

      public static string StreamingProfileMedium => "Streaming profile > Medium";

      public static string StreamingProfileLow => "Streaming profile > Low";

      /// <summary>
      /// Compared with a plain ptz value, only this label contains "mechanical".
      /// </summary>
      public static string UseMechanicalPtz => "Use mechanical ptz";

      /// <summary>
      /// AutoFocus and ApplyAbsoluteFocus are separate values.
      /// </summary>
      public static string SetFocus => "Set focus";

      /// <summary>
      /// "Presets &gt; " path. AddPreset and RefreshPreset are separate values without the prefix.
      /// </summary>
      public static string PresetsGoToPreset => "Presets > go to preset";

      public static string PresetsAddPreset => "Presets > add preset";

      public static string PresetsRefreshPreset => "Presets > refresh preset";

      /// <summary>
      /// "Digital presets &gt; " is not a prefix of the "Presets &gt; " paths, so the two groups
      /// stay apart.
      /// </summary>
      public static string DigitalPresetsGoTo => "Digital presets > go to";

      public static string DigitalPresetsAdd => "Digital presets > add";

      /// <summary>
      /// "Bookmarks &gt; " path. AddBookmark, EditBookmark and DeleteBookmark are separate values,
      /// and the delete one says "Delete" where this group says "remove".
      /// </summary>
      public static string BookmarksAdd => "Bookmarks > add";

      public static string BookmarksEdit => "Bookmarks > edit";

      public static string BookmarksRemove => "Bookmarks > remove";

      /// <summary>
      /// NewOrEditSplitView and SplitView are separate values.
      /// </summary>
      public static string NewSplitView => "New split view";

      public static string NewSequence => "New sequence";

      /// <summary>
      /// Kept apart from CreatingNewView and AddView.
      /// </summary>
      public static string NewCameraView => "New camera view";

      /// <summary>
      /// NewMapView is a separate value with "view" appended.
      /// </summary>
      public static string NewMap => "New map";

      public static string NewWebPage => "New web page";

      public static string NewFolder => "New folder";

      /// <summary>
      /// Uses the " &gt; " path form. SendToDecoderAction is unrelated text.
      /// </summary>
      public static string ShowOnDecoder => "Show on > decoder";

      public static string NavigateToView => "Navigate to view";

      public static string BackToAllViews => "Back to all views";

      public static string ReceiveLiveViewAlert => "Receive live view alert";

      public static string ReceiveRecordingAlert => "Receive recording alert";

      /// <summary>
      /// The slash is part of the value, as in other "Or"-named labels such as StartOrStop.
      /// </summary>
      public static string LiveViewOrRecordings => "Live view/recordings";

      /// <summary>
      /// CouldNotTakeSnapshot starts with a different verb, so a match on "Take snapshot" does not
      /// find it.
      /// </summary>
      public static string TakeSnapshot => "Take snapshot";

      /// <summary>
      /// AddToExport is a separate value that names no snapshot.
      /// </summary>
      public static string AddSnapshotToExport => "Add snapshot to export";

      public static string SequenceNavigation => "Sequence navigation";

      /// <summary>
      /// Writes "IP" in upper case, while StartingAssignIpTask sends "ip".
      /// </summary>
      public static string StartingSwitchCommunicationModeToIpTask => "Starting switch communication mode to IP task";

      public static string StartingSwitchCommunicationModeToHostnameTask => "Starting switch communication mode to hostname task";

      /// <summary>
      /// "HTTPS" is upper case here. SwitchFromHttpsToHttp writes "https".
      /// </summary>
      public static string SwitchCommunicationModeOnHttpsDevices => "Switch communication mode on HTTPS devices";

      public static string Address => nameof(Address);

      /// <summary>
      /// Singular. Alarms sends the plural as a separate value.
      /// </summary>
      public static string Alarm => nameof(Alarm);

      public static string Alarms => nameof(Alarms);

      /// <summary>
      /// Inside this class the simple name Task binds to this property before any imported type.
      /// Code added here that needs the Task type must qualify it with its namespace. The value is
      /// "Task".
      /// </summary>
      public static string Task => nameof(Task);

      public static string Tasks => nameof(Tasks);

      public static string Username => nameof(Username);

      /// <summary>
      /// AcknowledgeSelectedAlarm adds "selected" and is a separate value.
      /// </summary>
      public static string AcknowledgeAlarm => "Acknowledge alarm";

      /// <summary>
      /// RemoveSelectedAlarm adds "selected" and is a separate value.
      /// </summary>
      public static string RemoveAlarm => "Remove alarm";

      public static string PlayRecording => "Play recording";

      public static string ShowAlarmProcedure => "Show alarm procedure";

      public static string ShowLogDetails => "Show log details";

      public static string ShowHelpTopicForAlarm => "Show help topic for alarm";

      public static string GoToRecording => "Go to recording";

      public static string ClearAlarms => "Clear alarms";

      public static string RemoveSelectedAlarm => "Remove selected alarm";

      public static string MainWindow => "Main window";

      /// <summary>
      /// ToggleFullscreen and StartInFullscreen are separate values.
      /// </summary>
      public static string CloseFullscreen => "Close fullscreen";

      public static string AboutDialog => "About dialog";

      public static string LicenseAgreement => "License agreement";

      public static string AssetListDialog => "Asset list dialog";

      /// <summary>
      /// nameof gives the bare word "Export", a prefix of ExportFormat, ExportRecording and others.
      /// </summary>
      public static string Export => nameof(Export);

      public static string OpenExportFolder => "Open export folder";

      /// <summary>
      /// ExportOpenExport sends the menu-path form, "Export &gt; open Export tab", as a separate
      /// value.
      /// </summary>
      public static string OpenExportTab => "Open export tab";

      public static string ConnectionFileSettingsDialog => "Connection file settings dialog";

      public static string Name => nameof(Name);

      /// <summary>
      /// The second word is capitalised, so ordinal comparison treats it as different from "System
      /// name".
      /// </summary>
      public static string SystemName => "System Name";

      public static string SystemReportDialog => "System report dialog";

      public static string FileName => "File name";

      public static string OpenFolderWhenDone => "Open folder when done";

      public static string IncludeAllDatabases => "Include all databases";

      public static string IncludeScreenshots => "Include screenshots";

      public static string Keyboard => nameof(Keyboard);

      public static string Joystick => nameof(Joystick);

      public static string Jog => nameof(Jog);

      public static string Keypad => nameof(Keypad);

      public static string Print => nameof(Print);

      /// <summary>
      /// ResetHotkeysToDefaultSettings extends this text, so a prefix match catches both.
      /// </summary>
      public static string ResetHotkeys => "Reset hotkeys";

      public static string Hotkey => nameof(Hotkey);

      public static string CancelRename => "Cancel rename";

      public static string ConfirmRename => "Confirm rename";

      public static string InstallationVerifierDialog => "Installation verifier dialog";

      /// <summary>
      /// Slash form of the "Or" in the property name.
      /// </summary>
      public static string StartOrStop => "Start/stop";

      public static string ViewReport => "View report";

      public static string SaveReport => "Save report";

      public static string ShowSelectedTask => "Show selected task";

      public static string CancelSelectedTask => "Cancel selected task";

      public static string RetrySelectedTask => "Retry selected task";

      public static string RemoveSelectedTask => "Remove selected task";

      public static string About => nameof(About);

      /// <summary>
      /// Adds " dialog" to NewConnection's text. Exact matching keeps the two apart.
      /// </summary>
      public static string NewConnectionDialog => "New connection dialog";

      public static string ThisComputer => "This computer";

      public static string RemoteServer => "Remote server";

      public static string Server => nameof(Server);

      /// <summary>
      /// RemoteServerRefresh is a separate value in different word order.
      /// </summary>
      public static string ReloadRemoteServerList => "Reload remote server list";

      public static string LoginAsCurrentUser => "Login as current user";

      /// <summary>
      /// LogOff holds the counterpart value. LoginAsCurrentUser uses "Login" as one word.
      /// </summary>
      public static string LogOn => "Log on";

      public static string CredentialsDialog => "Credentials dialog";

      public static string UseCurrentUser => "User current user";

      /// <summary>
      /// RememberCredentials is a separate value.
      /// </summary>
      public static string RememberMe => "Remember me";

      public static string UseForAllServers => "Use for all servers";

      /// <summary>
      /// ShowServerStatusDialog is the same text with "Show" in front.
      /// </summary>
      public static string ServerStatusDialog => "Server status dialog";

      public static string Retry => nameof(Retry);

      /// <summary>
      /// Starts with Retry's value, so a prefix match on "Retry" also catches RetrySelectedTask.
      /// </summary>
      public static string RetryAll => "Retry all";

      /// <summary>
      /// EditCredentials is a separate value.
      /// </summary>
      public static string ChangeCredentials => "Change credentials";

      public static string CheckSelectedItem => "Check selected item";

      public static string ServerList => "Server list";

      /// <summary>
      /// Slash form of the "Or" in the property name.
      /// </summary>
      public static string ConnectOrDisconnect => "Connect/disconnect";

      public static string ConnectToServer => "Connect to server";

      public static string ImportServerList => "Import server list";

      public static string DeleteSavedPassword => "Delete saved password";

      /// <summary>
      /// ClientProxySettings sends the same words without "Change".
      /// </summary>
      public static string ChangeClientProxySettings => "Change client proxy settings";

      public static string LastUsedServer => "Last used server";

      public static string LocalServer => "Local server";

      public static string RemoteServerRefresh => "Remote server refresh";

      public static string EditServerList => "Edit server list";

      /// <summary>
      /// Lower case with no version suffix, unlike the RemoteAccessV2 values that follow.
      /// </summary>
      public static string ConfirmSignOutTelvonexSecureRemoteAccess => "Confirm sign out telvonex secure remote access";

      /// <summary>
      /// The RemoteAccessV2 values below share the prefix "Telvonex Secure Remote Access v2", with
      /// lower-case v. "sign-in" is hyphenated.
      /// </summary>
      public static string RemoteAccessV2SignIn => "Telvonex Secure Remote Access v2 sign-in";

      public static string RemoteAccessV2ConfirmChooseOrganization => "Telvonex Secure Remote Access v2 confirm choose organization";

      public static string RemoteAccessV2CancelChooseOrganization => "Telvonex Secure Remote Access v2 cancel choose organization";

      /// <summary>
      /// "sign-out" is hyphenated here and in the confirm and cancel variants.
      /// </summary>
      public static string RemoteAccessV2SignOut => "Telvonex Secure Remote Access v2 sign-out";

      public static string RemoteAccessV2ConfirmSignOut => "Telvonex Secure Remote Access v2 confirm sign-out";

      public static string RemoteAccessV2CancelSignOut => "Telvonex Secure Remote Access v2 cancel sign-out";

      public static string UseSavedCredentials => "Use saved credentials";

      public static string LoginForm => "Login form";

      public static string CurrentUser => "Current user";

      public static string OtherUser => "Other user";

      public static string RememberCredentials => "Remember credentials";

      public static string ChangeServer => "Change server";

      public static string MultipleLogOnFailedControl => "Multiple log on failed control";

      public static string ClientProxySettings => "Client proxy settings";

      public static string ShowServerStatusDialog => "Show server status dialog";

      public static string ProxyDialog => "Proxy dialog";

      public static string DirectConnection => "Direct connection";

      public static string InternetOptions => "Internet options";

      public static string ManualProxy => "Manual proxy";

      public static string Port => nameof(Port);

      public static string DoNotUseProxy => "Do not use proxy";

      public static string AlwaysBypass => "Always bypass";

      public static string ServerCredentialsDialog => "Server credentials dialog";

      /// <summary>
      /// Leaves out the leading "Telvonex" that the RemoteAccessV2 sign-in values carry, so a prefix
      /// match on theirs misses this one.
      /// </summary>
      public static string RemoteAccessV2UsageDialog => "Secure Remote Access v2 usage dialog";

      public static string ShowConnectionStatus => "Show connection status";

      public static string ShowLicenseStatus => "Show license status";

      /// <summary>
      /// Uses capital "V2", while the sign-in values use "v2". Ordinal matching sees different
      /// text.
      /// </summary>
      public static string RemoteAccessV2ShowDataUsage => "Show Secure Remote Access V2 data usage";

      public static string DeviceBrowserDialog => "Device browser dialog";

      public static string Select => nameof(Select);

      public static string Pin => nameof(Pin);

      public static string HelpSplashWindow => "Help splash window";

      public static string LicenseSplashWindow => "License splash window";

      /// <summary>
      /// The parentheses are part of the value. LicenseLater is the same text without them, so a
      /// prefix match on "License later" catches both.
      /// </summary>
      public static string LicenseLaterRegistrationNeeded => "License later (registration needed)";

      public static string LicenseLater => "License later";

      /// <summary>
      /// The parentheses are part of the value. LicenseNow is a prefix of it.
      /// </summary>
      public static string LicenseNowRegistrationNeeded => "License now (registration needed)";

      public static string LicenseNow => "License now";

      public static string LicenseOk => "License ok";

      public static string Notification => nameof(Notification);

      /// <summary>
      /// Notification is a prefix of this value.
      /// </summary>
      public static string NotificationClose => "Notification close";

      public static string Details => nameof(Details);

      public static string Minimize => nameof(Minimize);

      public static string Maximize => nameof(Maximize);

      public static string DateTimeIntervalSelector => "Date time interval selector";

      public static string Time => nameof(Time);

      /// <summary>
      /// nameof yields "Datetime", one word with a lower-case t, distinct from
      /// DateTimeIntervalSelector's spaced text.
      /// </summary>
      public static string Datetime => nameof(Datetime);

      public static string Commit => nameof(Commit);

      /// <summary>
      /// Inside this class the simple name Action binds to this property, so a delegate type of
      /// that name used here must be written with its namespace. nameof(Action) yields "Action".
      /// </summary>
      public static string Action => nameof(Action);

      public static string Numeric => nameof(Numeric);

      public static string Increase => nameof(Increase);

      public static string Decrease => nameof(Decrease);

      public static string RevealedPassword => "Revealed password";

      public static string ShowPassword => "Show password";

      public static string HidePassword => "Hide password";

      public static string Search => nameof(Search);

      public static string SourceType => "Source type";

      public static string SearchOptions => "Search options";

      public static string MultiSelectSearchOption => "Multi select search option";

      public static string EnumerationSearchOption => "Enumeration search option";

      public static string TextSearchOption => "Text search option";

      public static string AdvancedSearchFilter => "Advanced search filter";

      public static string GroupItem => "Group item";

      public static string MultiSelect => "Multi select";

      public static string Clear => nameof(Clear);

      public static string Play => nameof(Play);

      public static string Timeline => nameof(Timeline);

      public static string NavigateToCamera => "Navigate to camera";

      public static string TimelineFilter => "Timeline filter";

      public static string Filter => nameof(Filter);

      public static string AuthenticationDialog => "Authentication dialog";

      public static string NewPassword => "New password";

      public static string InvalidCertificateDialog => "Invalid certificate dialog";

      /// <summary>
      /// Writes "Javascript" with a lower-case s. JavascriptPromptInput shares the "Javascript
      /// prompt" prefix.
      /// </summary>
      public static string JavascriptPromptDialog => "Javascript prompt dialog";

      public static string JavascriptPromptInput => "Javascript prompt input";

      /// <summary>
      /// nameof yields "Yes". No holds the counterpart value.
      /// </summary>
      public static string Yes => nameof(Yes);

      public static string No => nameof(No);

      public static string AlarmProcedurePreviewDialog => "Alarm procedure preview dialog";

      public static string SetCredentialsDialog => "Set credentials dialog";

      public static string GeneratePassword => "Generate password";

      public static string ConfirmPassword => "Confirm password";

      /// <summary>
      /// UsePasswordForAllCameras differs only in the last word.
      /// </summary>
      public static string UsePasswordForAllDevices => "Use password for all devices";

      public static string DoNotShowAgainDialog => "Do not show again dialog";

      /// <summary>
      /// DoNotShowAgainDialog starts with this text, so a prefix match catches both.
      /// </summary>
      public static string DoNotShowAgain => "Do not show again";

      public static string ExceptionDialog => "Exception dialog";

      /// <summary>
      /// RestartApplication, RestartDevice and RestartServerButton are separate values that begin
      /// with this word.
      /// </summary>
      public static string Restart => nameof(Restart);

      public static string PasswordDialog => "Password dialog";

      public static string Confirm => nameof(Confirm);

      public static string SelectCamerasDialog => "Select cameras dialog";

      /// <summary>
      /// nameof makes the value follow the property name. CustomMobileNotificationAssociatedCamera
      /// holds the same text as a literal and would not follow a rename.
      /// </summary>
      public static string Camera => nameof(Camera);

      public static string Decoder => nameof(Decoder);

      public static string SirenAndLight => "Siren and light";

      /// <summary>
      /// Contains a slash, unlike Io, whose nameof value is "Io".
      /// </summary>
      public static string VirtualIO => "Virtual I/O";

      public static string SelectAll => "Select all";

      public static string DeselectAll => "Deselect all";

      /// <summary>
      /// Back is a separate value for a similar button.
      /// </summary>
      public static string Previous => nameof(Previous);

      public static string Back => nameof(Back);

      public static string Next => nameof(Next);

      /// <summary>
      /// MonthOrYear is this text without " header".
      /// </summary>
      public static string MonthOrYearHeader => "Month/year header";

      /// <summary>
      /// Written "My telvonex" as two words, while other values write "MyTelvonex".
      /// </summary>
      public static string MyTelvonexAccountDialog => "My telvonex account dialog";

      public static string Registration => nameof(Registration);

      public static string AddOrEditServerDialog => "Add/edit server dialog";

      public static string Edit => nameof(Edit);

      public static string Delete => nameof(Delete);

      public static string ServerListsDialog => "Server lists dialog";

      public static string NewServerList => "New server list";

      public static string Rename => nameof(Rename);

      public static string EditServerListName => "Edit server list name";

      public static string DeleteServerList => "Delete server list";

      /// <summary>
      /// AddingServer is the progress form and a separate value.
      /// </summary>
      public static string AddServer => "Add server";

      public static string Add => nameof(Add);

      public static string Remove => nameof(Remove);

      /// <summary>
      /// "SMTP" is upper case in every SMTP value here.
      /// </summary>
      public static string AddSmtpServer => "Add SMTP server";

      public static string EditSmtpServer => "Edit SMTP server";

      public static string SmtpServerDialog => "SMTP server dialog";

      public static string RemoveSmtpServer => "Remove SMTP server";

      public static string Email => nameof(Email);

      public static string UseAuthentication => "Use authentication";

      /// <summary>
      /// "TLS" stays upper case in the value.
      /// </summary>
      public static string UseTls => "Use TLS";

      public static string TestSmtpResultDialog => "Test SMTP result dialog";

      public static string TestSmtpServersDialog => "Test SMTP servers dialog";

      public static string Recipient => nameof(Recipient);

      public static string Subject => nameof(Subject);

      public static string Message => nameof(Message);

      public static string EditSelectedCamera => "Edit selected camera";

      public static string RemoveSelectedCamera => "Remove selected camera";

      public static string EditCameraDialog => "Edit camera dialog";

      public static string Enabled => nameof(Enabled);

      public static string Description => nameof(Description);

      /// <summary>
      /// ApplyDescription is a separate value with the same "Apply" prefix.
      /// </summary>
      public static string ApplyLocation => "Apply location";

      public static string Apply => nameof(Apply);

      public static string ShouldShowVideoViews => "Should show video views";

      /// <summary>
      /// EditCameraDialog and EditSelectedCamera are separate values.
      /// </summary>
      public static string EditCamera => "Edit camera";

      public static string WhiteBalance => "White balance";

      public static string AutoRotation => "Auto rotation";

      public static string Rotation => nameof(Rotation);

      public static string MirrorImage => "Mirror image";

      public static string BacklightCompensation => "Backlight compensation";

      public static string DynamicContrast => "Dynamic contrast";

      public static string ApplyDescription => "Apply description";

      public static string Import => nameof(Import);

      public static string Reset => nameof(Reset);

      /// <summary>
      /// StreamingProfileHigh sends a path form and is a different value.
      /// </summary>
      public static string HighVideoProfile => "High video profile";

      public static string MediumVideoProfile => "Medium video profile";

      public static string LowVideoProfile => "Low video profile";

      public static string Microphone => nameof(Microphone);

      public static string Speaker => nameof(Speaker);

      public static string UseMicrophone => "Use microphone";

      public static string IncludeAnalytics => "Include analytics";

      public static string ClearMicrophone => "Clear microphone";

      public static string ClearSpeaker => "Clear speaker";

      /// <summary>
      /// The value hyphenates "auto-tracking", which the property name writes as one word.
      /// </summary>
      public static string ShowAutotrackingZones => "Show auto-tracking zones";

      /// <summary>
      /// Hyphenated "auto-tracking", like ShowAutotrackingZones.
      /// </summary>
      public static string ShowAutotrackingObjectIndicators => "Show auto-tracking object indicators";

      public static string Resolution => nameof(Resolution);

      public static string Encoder => nameof(Encoder);

      public static string Format => nameof(Format);

      public static string FrameRate => "Frame rate";

      public static string Compression => nameof(Compression);

      public static string Zipstream => nameof(Zipstream);

      public static string OptimizeForStorage => "Optimize for storage";

      /// <summary>
      /// LegacyVmdConfigurationDialog is a separate value with the same ending.
      /// </summary>
      public static string AcapVmdConfigurationDialog => "Acap vmd configuration dialog";

      public static string RemovePoint => "Remove point";

      /// <summary>
      /// ShortLivedObjectTime holds the time setting as a separate value.
      /// </summary>
      public static string ShortLivedObjectFilter => "Short lived object filter";

      /// <summary>
      /// SmallObjectFilterWidth and SmallObjectFilterHeight begin with this text.
      /// </summary>
      public static string SmallObjectFilter => "Small object filter";

      public static string SwayingObjectFilter => "Swaying object filter";

      public static string AddExcludeArea => "Add exclude area";

      public static string RemoveExcludeArea => "Remove exclude area";

      public static string LegacyVmdConfigurationDialog => "Legacy vmd configuration dialog";

      /// <summary>
      /// RemoveLastMotionDetectionWindow is a separate value.
      /// </summary>
      public static string RemoveWindow => "Remove window";

      public static string AddWindow => "Add window";

      public static string ShowAll => "Show all";

      public static string ShowSelected => "Show selected";

      public static string Include => nameof(Include);

      public static string Exclude => nameof(Exclude);

      public static string Low => nameof(Low);

      public static string Moderate => nameof(Moderate);

      public static string High => nameof(High);

      /// <summary>
      /// The only two-word value among Low, Moderate, High and VeryHigh.
      /// </summary>
      public static string VeryHigh => "Very high";

      public static string AddPresetDialog => "Add preset dialog";

      public static string RefreshPreset => "Refresh preset";

      public static string AddPreset => "Add preset";

      public static string Profile => nameof(Profile);

      public static string RecordManuallyDialog => "Record manually dialog";

      public static string StartRecording => "Start recording";

      public static string StopRecording => "Stop recording";

      public static string FailedToStartRecording => "Failed to start recording";

      public static string FailedToStopRecording => "Failed to stop recording";

      /// <summary>
      /// FailoverCheckFailed is a separate value that shares the first word.
      /// </summary>
      public static string FailoverRecording => "Failover recording";

      public static string DownloadEdgeStorageRecording => "Download edge storage recording";

      public static string PlaybackEdgeStorageRecording => "Playback edge storage recording";

      /// <summary>
      /// Differs from FailoverRecording only in the first word.
      /// </summary>
      public static string FallbackRecording => "Fallback recording";

      /// <summary>
      /// KeepForUnlimitedDays uses different wording for a separate value.
      /// </summary>
      public static string UnlimitedRetention => "Unlimited retention";

      public static string LimitedRetention => "Limited retention";

      /// <summary>
      /// DaysToKeepRecording, singular, is a different value.
      /// </summary>
      public static string DaysToKeepRecordings => "Days to keep recordings";

      public static string AddCameraDialog => "Add camera dialog";

      public static string EditCameraNameDialog => "Edit camera name dialog";

      public static string NewFolderDialog => "New folder dialog";

      public static string NewWebPageDialog => "New web page dialog";

      public static string WebAddressName => "Web address name";

      public static string AutoStart => "Auto start";

      public static string WhatsNewSplashWindow => "What's new splash window";

      public static string OpenWhatsNewPageOnStartup => "Open what's new page on startup";

      public static string ShowOfflineHelpSplash => "Show offline help splash";

      /// <summary>
      /// Ends in "again", unlike DoNotShowHelpSplashAgain's value.
      /// </summary>
      public static string DoNotShowWhatsNewSplashAgain => "Do not show what's new again";

      /// <summary>
      /// The value ends without "again", unlike the name.
      /// </summary>
      public static string DoNotShowHelpSplashAgain => "Do not show offline help splash";

      public static string OpenWhatsNewFromSplash => "Open what's new from splash";

      public static string CloseWhatsNewSplash => "Close what's new splash";

      public static string OpenHelpFromSplash => "Open help from splash";

      public static string CloseHelpSplash => "Close help splash";

      /// <summary>
      /// The sent text ends in " 1", which the property name does not show. Any lookup of this
      /// label must include that suffix.
      /// </summary>
      public static string ShowSmartSearch => "Show smart search 1";

      public static string TreeNavigationSystem => "Tree navigation system";

      public static string ShowNavigationPath => "Show navigation path";

      public static string ShowTaskbarNotificationOnAlarm => "Show taskbar notification on alarm";

      public static string ShowTaskbarNotificationForTask => "Show taskbar notification for task";

      public static string ShowNotificationInDeviceManagement => "Show notification in device management";

      public static string ShowIntercomNotificationWindow => "Show intercom notification window";

      /// <summary>
      /// The value names the unit, seconds, which the property name leaves out.
      /// </summary>
      public static string NotificationDuration => "Seconds to show a notification";

      /// <summary>
      /// AlarmSound and ShowTaskbarNotificationOnAlarm are separate values.
      /// </summary>
      public static string AlarmActionDuration => "Alarm action notification duration";

      public static string AddDevice => "Add device";

      public static string ShowMessageOnSnapshot => "Show message on snapshot";

      public static string OpenFolderOnSnapshot => "Open folder on snapshot";

      public static string StartInFullscreen => "Start in fullscreen";

      public static string RememberLastUsedTabs => "Remember last used tabs";

      public static string RememberLastUsedMonitors => "Remember last used monitors";

      public static string AlarmSound => "Alarm sound";

      public static string IncomingCallSound => "Incoming call sound";

      public static string Language => nameof(Language);

      public static string Feedback => nameof(Feedback);

      public static string NoSound => "No sound";

      public static string Beep => nameof(Beep);

      public static string SoundFile => "Sound file";

      public static string Stop => nameof(Stop);

      public static string ScaleToFit => "Scale to fit";

      public static string FillVideoArea => "Fill video area";

      public static string HardwareDecodingMode => "Hardware decoding mode";

      /// <summary>
      /// The value is hyphenated "Data-saving", unlike the property name.
      /// </summary>
      public static string DataSaveMode => "Data-saving mode";

      public static string GraphicsCard => "Graphics card";

      public static string AlwaysUseLowProfile => "Always use low profile";

      public static string SuspendWhenInactive => "Suspend when inactive";

      public static string SelectViewInsteadOfPtz => "Select view instead of ptz";

      public static string UsePushToTalkForAllDuplex => "Use push to talk for all duplex";

      public static string AlwaysAllowAudioForIntercoms => "Always allow audio for intercoms";

      public static string ViewDetails => "View details";

      public static string CheckForUpdates => "Check for updates";

      /// <summary>
      /// Starts with CheckForUpdates' value, so a prefix match catches both. CheckingForUpdate is
      /// singular.
      /// </summary>
      public static string CheckForUpdatesInterval => "Check for updates interval";

      public static string UpdateNow => "Update now";

      public static string VersionSelector => "Version selector";

      /// <summary>
      /// The "from configuration page" ending is shared by the next five values.
      /// </summary>
      public static string TroubleshootingGuideFromConfigurationPage => "Troubleshooting guide from configuration page";

      public static string SystemReportFromConfigurationPage => "System report from configuration page";

      public static string ClientConfigurationSheetFromConfigurationPage => "Client configuration sheet from configuration page";

      public static string ServerConfigurationSheetFromConfigurationPage => "Server configuration sheet from configuration page";

      public static string InstallationVerifierFromConfigurationPage => "Installation verifier from configuration page";

      /// <summary>
      /// TelvonexServicesStatus sends the same words without "from configuration page".
      /// </summary>
      public static string StatusOfTelvonexServicesFromConfigurationPage => "Status of Telvonex services from configuration page";

      public static string RestartServerButton => "Restart server button";

      public static string SystemUpdateInfoDialog => "System update info dialog";

      public static string Download => nameof(Download);

      public static string SystemUpdateStatusBar => "System update status bar";

      /// <summary>
      /// The value says "download page", which the property name leaves out.
      /// </summary>
      public static string GotoDownload => "Go to download page";

      public static string GooglePlayStore => "Google play store";

      /// <summary>
      /// Written "Ios" with lower-case o and s.
      /// </summary>
      public static string IosAppStore => "Ios app store";

      public static string FirmwareUpgradeSettings => "Firmware upgrade settings";

      public static string CheckNow => "Check now";

      public static string ParallelUpgrade => "Parallel upgrade";

      public static string SequentialUpgrade => "Sequential upgrade";

      public static string CancelAllIfOneFails => "Cancel all if one fails";

      public static string EditOtherDeviceDialog => "Edit other device dialog";

      public static string DeviceCredentialsDialog => "Device credentials dialog";

      public static string UsePasswordForAllCameras => "Use password for all cameras";

      /// <summary>
      /// Adds " dialog" to SwitchFromHostnameToIp's text.
      /// </summary>
      public static string SwitchFromHostnameToIpDialog => "Switch from hostname to ip dialog";

      public static string SwitchFromHostnameToIp => "Switch from hostname to ip";

      /// <summary>
      /// Adds " dialog" to SwitchFromHttpsToHttp's text.
      /// </summary>
      public static string SwitchFromHttpsToHttpDialog => "Switch from https to http dialog";

      public static string SwitchFromHttpsToHttp => "Switch from https to http";

      /// <summary>
      /// Adds " dialog" to SwitchFromHttpToHttps's text.
      /// </summary>
      public static string SwitchFromHttpToHttpsDialog => "Switch from http to https dialog";

      public static string SwitchFromHttpToHttps => "Switch from http to https";

      /// <summary>
      /// The value starts "Issue new HTTPS certificates", not the property name's word order.
      /// </summary>
      public static string SetHttpsConfigurationFailedCaExpired => "Issue new HTTPS certificates failed CA expired";

      public static string EditExternalDataSource => "Edit external data source";

      public static string ExternalDataSource => "External data source";

      public static string ExternalDataSourceDialog => "External data source dialog";

      public static string Views => nameof(Views);

      public static string ManualSearchDialog => "Manual search dialog";

      public static string EnterStreamUrlDialog => "Enter stream url dialog";

      public static string IpRange => "Ip range";

      public static string PortRange => "Port range";

      public static string SingleIp => "Single ip";

      public static string SingleDevice => "Single device";

      public static string SetTiltOrientationDialog => "Set tilt orientation dialog";

      public static string SetOrientationCeiling => "Set orientation ceiling";

      public static string SetOrientationWall => "Set orientation wall";

      public static string SetOrientationDesk => "Set orientation desk";

      public static string DeviceInstallationWizard => "Device installation wizard";

      /// <summary>
      /// UnlimitedRetention and LimitedRetention are separate values.
      /// </summary>
      public static string KeepForLimitedDays => "Keep for limited days";

      public static string KeepForUnlimitedDays => "Keep for unlimited days";

      public static string RecordingStorage => "Recording storage";

      public static string RecordingMethod => "Recording method";

      public static string SelectDevice => "Select device";

      public static string AccessCode => "Access code";

      public static string FilePath => "File path";

      public static string WebPage => "Web page";

      public static string QuickConfiguration => "Quick configuration";

      public static string ImageHealthConfiguration => "Image health configuration";

      public static string SiteDesigner => "Site designer";

      public static string UseHostnamesWhenAvailable => "Use hostnames when available";

      public static string RegisterSystem => "Register system";

      public static string DeviceWebPageHyperlink => "Device web page hyperlink";

      public static string SetPassword => "Set password";

      public static string Device => nameof(Device);

      public static string Install => nameof(Install);

      public static string AddManually => "Add manually";

      public static string EnterStreamUrl => "Enter stream url";

      public static string StopSearching => "Stop searching";

      public static string IncludeDemoCameras => "Include demo cameras";

      public static string Refresh => nameof(Refresh);

      public static string EnterCredentialsDialog => "Enter credentials dialog";

      public static string AddIoPortDialog => "Add io port dialog";

      public static string IoMonitoringDialog => "Io monitoring dialog";

      /// <summary>
      /// The key in parentheses is part of the value. ChangeState is the plain prefix.
      /// </summary>
      public static string ChangeStateEnter => "Change state (enter)";

      /// <summary>
      /// ChangeStateEnter differs only inside the parentheses.
      /// </summary>
      public static string ChangeStateSpace => "Change state (space)";

      public static string ChangeState => "Change state";

      public static string ConfigureIoPortDialog => "Configure io port dialog";

      public static string Active => nameof(Active);

      public static string Inactive => nameof(Inactive);

      public static string OnStartUpSetToState => "On start up set to state";

      public static string EditPort => "Edit port";

      public static string RemovePort => "Remove port";

      public static string IoPort => "Io port";

      public static string Reload => nameof(Reload);

      /// <summary>
      /// Plural "Licenses", while LicenseManagement sends singular "License".
      /// </summary>
      public static string LicensesManagement => "Licenses management";

      /// <summary>
      /// ConnectedServiceManagement sends identical text, so events from either property arrive as
      /// a single label.
      /// </summary>
      public static string ManageConnectedServices => "Manage connected services";

      public static string ManageLicenses => "Manage licenses";

      public static string ActionRule => "Action rule";

      public static string EditRule => "Edit rule";

      public static string CopyRule => "Copy rule";

      public static string New => nameof(New);

      public static string ArrangeForCameraDialog => "Arrange for camera dialog";

      public static string MoveLeft => "Move left";

      public static string MoveRight => "Move right";

      public static string AddButtonToCameraDialog => "Add button to camera dialog";

      public static string BindToCamera => "Bind to camera";

      public static string AddButtonToMapDialog => "Add button to map dialog";

      public static string BindToMap => "Bind to map";

      public static string EditButtonConfigurationDialog => "Edit button configuration dialog";

      public static string AddActionButtonDialog => "Add action button dialog";

      public static string Arrange => nameof(Arrange);

      public static string Bind => nameof(Bind);

      public static string ButtonOrToggleLabel => "Button/toggle label";

      public static string UntoggleLabel => "Untoggle label";

      public static string Tooltip => nameof(Tooltip);

      public static string AddToMultipleCameras => "Add to multiple cameras";

      public static string AddToMultipleMaps => "Add to multiple maps";

      public static string Map => nameof(Map);

      public static string TriggerOnToggle => "Trigger on toggle";

      public static string TriggerOnUntoggle => "Trigger on untoggle";

      public static string CreateNew => "Create new";

      public static string UseExisting => "Use existing";

      public static string CommandButton => "Command button";

      public static string ToggleButton => "Toggle button";

      /// <summary>
      /// MotionDetectionTriggerDialog and MissingVideoProfileForMotionDetection are separate
      /// values.
      /// </summary>
      public static string MotionDetection => "Motion detection";

      public static string Continuous => nameof(Continuous);

      public static string Manual => nameof(Manual);

      public static string ObjectDetection => "Object detection";

      /// <summary>
      /// The value starts "Move", which the property name leaves out.
      /// </summary>
      public static string ContinuousFocusNearer => "Move continuous focus nearer";

      /// <summary>
      /// The value starts "Move", which the property name leaves out.
      /// </summary>
      public static string ContinuousFocusFarther => "Move continuous focus farther";

      public static string StopContinuousFocus => "Stop continuous focus";

      public static string ApplyAbsoluteFocus => "Apply absolute focus";

      public static string RaiseAlarm => "Raise alarm";

      public static string AverageBitrate => "Average bitrate";

      public static string MotionSetting => "Motion setting";

      public static string ObjectDetectionSetting => "Object detection setting";

      /// <summary>
      /// Writes "TELVONEX" in upper case, as does TelvonexEntryManager.
      /// </summary>
      public static string TelvonexEntryManagerActionDialog => "TELVONEX Entry Manager action dialog";

      public static string ComponentActionDialog => "Component action dialog";

      public static string ComponentAction => "Component action";

      public static string ComponentTriggerDialog => "Component trigger dialog";

      public static string ComponentTrigger => "Component trigger";

      public static string ActionType => "Action type";

      public static string Door => nameof(Door);

      public static string Preview => nameof(Preview);

      public static string Upload => nameof(Upload);

      public static string EmailActionDialog => "Email action dialog";

      /// <summary>
      /// The slashes separate the three fields in one value.
      /// </summary>
      public static string ToOrCcOrBcc => "To/cc/bcc";

      public static string NewRecipientAddress => "New recipient address";

      public static string AddAddress => "Add address";

      public static string EditAddress => "Edit address";

      public static string RemoveAddress => "Remove address";

      public static string AttachSnapshot => "Attach snapshot";

      public static string SelectCamera => "Select camera";

      public static string AttachTriggerData => "Attach trigger data";

      public static string EmailForEachEvent => "Email for each event";

      public static string EmailDelay => "Email delay";

      public static string DelayTime => "Delay time";

      public static string HttpNotificationActionDialog => "Http notification action dialog";

      public static string AuthenticationRequired => "Authentication required";

      public static string Method => nameof(Method);

      public static string ContentType => "Content type";

      public static string Content => nameof(Content);

      public static string Advanced => nameof(Advanced);

      public static string TestHttp => "Test http";

      public static string HttpNotificationTestResultDialog => "Http notification test result dialog";

      public static string IoActionDialog => "Io action dialog";

      public static string OutputPort => "Output port";

      public static string StateOnAction => "State on action";

      public static string Pulse => nameof(Pulse);

      public static string AsLongAsTrigger => "As long as trigger";

      public static string PulseLength => "Pulse length";

      public static string DecoderActionDialog => "Decoder action dialog";

      public static string DecoderActionView => "Decoder action view";

      public static string DecoderActionDuration => "Decoder action duration";

      /// <summary>
      /// The value says "video decoder", longer than the property name.
      /// </summary>
      public static string SendToDecoderAction => "Send to video decoder action";

      public static string LiveViewActionDialog => "Live view action dialog";

      public static string OnTriggerGoToView => "On trigger go to view";

      public static string OnTriggerGoToTriggeredCamera => "On trigger go to triggered camera";

      public static string OnTriggerGoToCamera => "On trigger go to camera";

      public static string OnTriggerGoToPreset => "On trigger go to preset";

      public static string OnTriggerNoAction => "On trigger no action";

      public static string View => nameof(View);

      public static string OnTriggerBringToFront => "On trigger bring to front";

      public static string RecordActionDialog => "Record action dialog";

      public static string TelvonexEntryManagerTriggerDialog => "TELVONEX Entry Manager trigger dialog";

      public static string Event => nameof(Event);

      public static string DisplayName => "Display name";

      public static string CrossLineTriggerDialog => "Cross line trigger dialog";

      public static string DeviceEventTriggerDialog => "Device event trigger dialog";

      public static string HttpsTriggerDialog => "Https trigger dialog";

      public static string TestWebAddress => "Test web address";

      public static string IoTriggerDialog => "Io trigger dialog";

      public static string TriggerState => "Trigger state";

      public static string MotionDetectionTriggerDialog => "Motion detection trigger dialog";

      public static string SystemTriggerDialog => "System trigger dialog";

      public static string TriggerOnRecordingError => "Trigger on recording error";

      public static string TriggerOnFullStorage => "Trigger on full storage";

      /// <summary>
      /// Writes "nas" in lower case.
      /// </summary>
      public static string TriggerOnNoContactWithNas => "Trigger on no contact with nas";

      public static string AllCameras => "All cameras";

      public static string SelectedCameras => "Selected cameras";

      public static string TriggerOnLostConnectionToCamera => "Trigger on lost connection to camera";

      public static string TamperingTriggerDialog => "Tampering trigger dialog";

      public static string LiveViewTriggerDialog => "Live view trigger dialog";

      /// <summary>
      /// ActionsPage and TriggersPage share the " page" ending.
      /// </summary>
      public static string ActionsPage => "Actions page";

      public static string EditAction => "Edit action";

      public static string RemoveAction => "Remove action";

      public static string AddAction => "Add action";

      public static string AddTriggerDialog => "Add trigger dialog";

      public static string Tampering => nameof(Tampering);

      /// <summary>
      /// Written as one word with no space, so it differs from the "Live view" text of LiveView. A
      /// comparison that ignores spaces would merge the two.
      /// </summary>
      public static string LiveViewTrigger => "LiveView";

      public static string CrossLine => "Cross line";

      public static string SystemEventError => "System event error";

      public static string AlwaysActive => "Always active";

      public static string InputOutput => "Input output";

      public static string DeviceEvent => "Device event";

      public static string ActionButton => "Action button";

      /// <summary>
      /// TelvonexEntryManagerActionDialog and TelvonexEntryManagerTriggerDialog start with this text.
      /// </summary>
      public static string TelvonexEntryManager => "TELVONEX Entry Manager";

      public static string ExternalHttps => "External https";

      public static string DetailsPage => "Details page";

      public static string NewActionRuleWizard => "New action rule wizard";

      public static string SelectActionDialog => "Select action dialog";

      public static string Record => nameof(Record);

      public static string SendEmail => "Send email";

      public static string SetOutput => "Set output";

      public static string SendHttpNotification => "Send http notification";

      public static string SendOnEveryTrigger => "Send on every trigger";

      public static string TriggersPage => "Triggers page";

      public static string EditTrigger => "Edit trigger";

      public static string RemoveTrigger => "Remove trigger";

      public static string Preset => nameof(Preset);

      public static string CalendarControl => "Calendar control";

      public static string Toggle => nameof(Toggle);

      public static string UseAllCameras => "Use all cameras";

      public static string UseServerPath => "Use server path";

      public static string UseNetworkPath => "Use network path";

      public static string NetworkDirectoryPath => "Network directory path";

      public static string UseCredentials => "Use credentials";

      public static string CreatePlaylist => "Create playlist";

      public static string ExportFormat => "Export format";

      public static string AddDigitalSignature => "Add digital signature";

      public static string Day => nameof(Day);

      public static string Week => nameof(Week);

      public static string UsePassword => "Use password";

      public static string Setting => nameof(Setting);

      public static string AddSetting => "Add setting";

      public static string Value => nameof(Value);

      public static string AddAdvancedSetting => "Add advanced setting";

      public static string ResetSetting => "Reset setting";

      public static string ClearSelection => "Clear selection";

      public static string DaysToSaveLogs => "Days to save logs";

      public static string DaysToSaveExternalData => "Days to save external data";

      public static string MoveUpSelectedItem => "Move up selected item";

      public static string MoveDownSelectedItem => "Move down selected item";

      public static string TestAllSmtpServers => "Test all SMTP servers";

      public static string SendEmailOnSystemAlarm => "Send email on system alarm";

      public static string DeviceConnectionAlarm => "Device connection alarm";

      /// <summary>
      /// "Windows Time" is capitalised in the value.
      /// </summary>
      public static string WindowsTimeServiceAlarm => "Windows Time service alarm";

      public static string DiskFullAlarm => "Disk full alarm";

      public static string AddRecipient => "Add recipient";

      public static string EditRecipient => "Edit recipient";

      public static string RemoveRecipient => "Remove recipient";

      public static string DeselectRecipient => "Deselect recipient";

      public static string UseAsNtpServer => "Use as ntp server";

      public static string PrimaryManualNtpOption => "Primary manual ntp option";

      public static string PrimaryCameraStationNtpOption => "Primary camera station ntp option";

      /// <summary>
      /// The value has "ntp combobox" without "server", unlike the property name.
      /// </summary>
      public static string PrimaryCameraStationNtpServerComboBox => "Primary camera station ntp combobox";

      /// <summary>
      /// Same form as the primary combobox value, with "Secondary" as the first word.
      /// </summary>
      public static string SecondaryCameraStationNtpServerComboBox => "Secondary camera station ntp combobox";

      public static string SecondaryManualNtpOption => "Secondary manual ntp option";

      /// <summary>
      /// SecondaryManualNtpOption appears inside this text after "No ".
      /// </summary>
      public static string NoSecondaryManualNtpOption => "No secondary manual ntp option";

      public static string SecondaryCameraStationNtpOption => "Secondary camera station ntp option";

      public static string ApplyNtpOptions => "Apply ntp options";

      public static string NtpSourceOption => "Ntp source option";

      public static string UseHostnameEvenWhenUnreachable => "Use hostname even when unreachable";

      public static string EnableServerDebugging => "Enable server debugging";

      public static string ServerDirectory => "Server directory";

      public static string ServerDirectoryPath => "Server directory path";

      public static string Cut => nameof(Cut);

      public static string Copy => nameof(Copy);

      public static string Paste => nameof(Paste);

      public static string InsertServerNameVariable => "Insert server name variable";

      public static string InsertUsernameVariable => "Insert username variable";

      public static string InsertCategoryVariable => "Insert category variable";

      public static string NetworkDirectory => "Network directory";

      public static string Category => nameof(Category);

      public static string AddCategory => "Add category";

      public static string DescriptionTemplate => "Description template";

      public static string ComponentInstallDialog => "Component install dialog";

      public static string Start => nameof(Start);

      public static string Uninstall => nameof(Uninstall);

      public static string Update => nameof(Update);

      public static string ComponentUpdateDialog => "Component update dialog";

      public static string AddIdentityDialog => "Add identity dialog";

      public static string ShowUsers => "Show users";

      public static string ShowGroups => "Show groups";

      public static string Domain => nameof(Domain);

      /// <summary>
      /// nameof gives "Entra", the identifier as written.
      /// </summary>
      public static string Entra => nameof(Entra);

      public static string FullAccess => "Full access";

      public static string VideoAccess => "Video access";

      public static string AudioInAccess => "Audio in access";

      public static string AudioOutAccess => "Audio out access";

      public static string PtzAccess => "Ptz access";

      public static string ManualRecordingAccess => "Manual recording access";

      public static string EditAccess => "Edit access";

      public static string ReadAccess => "Read access";

      public static string WriteAccess => "Write access";

      public static string AddUser => "Add user";

      public static string RemoveUser => "Remove user";

      public static string AddAndEditServerDialog => "Add and edit server dialog";

      public static string RemoteServerName => "Remote server name";

      public static string BackToOverview => "Back to overview";

      public static string EditServer => "Edit server";

      public static string ManageServer => "Manage server";

      public static string Administrator => nameof(Administrator);

      public static string Operator => nameof(Operator);

      public static string Viewer => nameof(Viewer);

      public static string Cameras => nameof(Cameras);

      public static string Decoders => nameof(Decoders);

      public static string EventCategoryList => "Event category list";

      public static string EventCategoryAssign => "Event category assign";

      public static string EventCategoryUnassign => "Event category unassign";

      public static string EventCategoryAccess => "Event category access";

      public static string Io => nameof(Io);

      /// <summary>
      /// Inside this class the simple name System binds to this string property, not to the
      /// namespace. Any code added here that names a System type must start with global::System.
      /// nameof(System) yields "System".
      /// </summary>
      public static string System => nameof(System);

      public static string ExportRecording => "Export recording";

      public static string GenerateIncidentReport => "Generate incident report";

      public static string PreventAccessToOldRecordings => "Prevent access to old recordings";

      public static string HealthMonitoringAccess => "Health monitoring access";

      public static string Save => nameof(Save);

      public static string AddRecordingStorageDialog => "Add recording storage dialog";

      public static string SelectLocalStorage => "Select local storage";

      public static string LocalStorage => "Local storage";

      public static string SharedNetworkDrive => "Shared network drive";

      public static string NetworkDiskDialog => "Network disk dialog";

      public static string NetworkPath => "Network path";

      public static string AllocateMemory => "Allocate memory";

      public static string Storage => nameof(Storage);

      public static string RecordingFolderName => "Recording folder name";

      public static string Reconnect => nameof(Reconnect);

      public static string CollectNonIndexedFiles => "Collect non-indexed files";

      public static string SideMenu => "Side menu";

      public static string Column => nameof(Column);

      public static string Log => nameof(Log);

      public static string GoToPreviousPage => "Go to previous page";

      public static string LiveLogs => "Live logs";

      public static string Audit => nameof(Audit);

      public static string SearchOrStop => "Search/stop";

      public static string InstallDeviceApplicationDialog => "Install device application dialog";

      public static string AddLicensesControl => "Add licenses control";

      public static string AddLicenseKeyFile => "Add license key file";

      public static string VideoMotionDetection4 => "Video motion detection 4";

      public static string VideoMotionDetection2 => "Video motion detection 2";

      public static string VideoContentStream => "Video content stream";

      public static string BrowseToApplication => "Browse to application";

      public static string AllowApplicationDowngrade => "Allow application downgrade";

      public static string AllowApplicationOverwrite => "Allow application overwrite";

      public static string AdvancedIpAssignmentDialog => "Advanced ip assignment dialog";

      public static string AssignIp => "Assign ip";

      public static string ObtainIpAutomatically => "Obtain ip automatically";

      public static string AssignIpManually => "Assign ip manually";

      public static string SubnetMask => "Subnet mask";

      public static string DefaultRouter => "Default router";

      public static string ResultingIp => "Resulting ip";

      public static string EditIp => "Edit ip";

      public static string IpAssignmentDialog => "Ip assignment dialog";

      public static string DeleteCertificateDialog => "Delete certificate dialog";

      public static string CheckSelectedCertificate => "Check selected certificate";

      public static string Generate => nameof(Generate);

      /// <summary>
      /// "Ca" is title case in the value.
      /// </summary>
      public static string CaNumberOfDaysValid => "Ca number of days valid";

      /// <summary>
      /// The value says "button", not the abbreviation in the name.
      /// </summary>
      public static string CaIssueCert => "Issue certificate button";

      /// <summary>
      /// Starts with "Issue certificate", like CaIssueCert's value.
      /// </summary>
      public static string CaIssueCertDaysValid => "Issue certificate number of days valid";

      public static string NumberOfDaysBeforeExpirationWarning => "Number of days before expiration warning";

      public static string Renew => nameof(Renew);

      public static string Certificate => nameof(Certificate);

      public static string EapIdentity => "Eap identity";

      public static string IeeeImport => "Ieee import";

      public static string IeeeView => "Ieee view";

      public static string IeeeCommonName => "Ieee common name";

      public static string SubjectCommonName => "Subject common name";

      public static string SubjectOrganization => "Subject organization";

      public static string SubjectCountry => "Subject country";

      /// <summary>
      /// "DNS" upper case. SubjectAlternativeNamesIp ends in "IP".
      /// </summary>
      public static string SubjectAlternativeNamesDns => "Subject alternative names DNS";

      public static string SubjectAlternativeNamesIp => "Subject alternative names IP";

      public static string ServerAuthentication => "Server authentication";

      public static string ClientAuthentication => "Client authentication";

      public static string DeviceCertificateValidation => "Device certificate validation";

      public static string CertificateAddressValidation => "Certificate address validation";

      public static string CertificatePasswordDialog => "Certificate password dialog";

      public static string InstallCsDialog => "Install cs dialog";

      public static string PreInstallCsDialog => "Pre install cs dialog";

      public static string CertificateDetailsDialog => "Certificate details dialog";

      public static string CertificateInventoryDialog => "Certificate inventory dialog";

      public static string CollectDataDialog => "Collect data dialog";

      public static string PresetDataSource => "Preset data source";

      public static string CustomDataSource => "Custom data source";

      public static string DevicePath => "Device path";

      public static string InvalidDeviceDialog => "Invalid device dialog";

      public static string DateAndTimeSettingsDialog => "Date and time settings dialog";

      /// <summary>
      /// Inside this class the simple name TimeZone binds to this property rather than to the
      /// System.TimeZone type. The sent text is two words, not the identifier.
      /// </summary>
      public static string TimeZone => "Time zone";

      public static string AutomaticallyAdjustForDaylightSaving => "Automatically adjust for daylight saving";

      public static string SynchronizeWithServerTime => "Synchronize with server time";

      public static string SynchronizeWithNtpServer => "Synchronize with ntp server";

      public static string NtpServer => "Ntp server";

      public static string ManuallySetTime => "Manually set time";

      public static string CopySelectedActionRuleToClipboard => "Copy selected action rule to clipboard";

      public static string CheckSelectedActionRule => "Check selected action rule";

      public static string RemoveExistingRule => "Remove existing rule";

      public static string StreamingProfile => "Streaming profile";

      public static string DeviceConfigurationWizard => "Device configuration wizard";

      public static string BrowseConfigurationFile => "Browse configuration file";

      public static string ConfigurationCreationWizard => "Configuration creation wizard";

      public static string CopySelectedParametersToClipboard => "Copy selected parameters to clipboard";

      public static string InsertDeviceSerialNumberVariable => "Insert device serial number variable";

      public static string InsertDeviceNameVariable => "Insert device name variable";

      public static string InsertServerTimeZoneVariable => "Insert server time zone variable";

      public static string InsertSerialNumberVariable => "Insert serial number variable";

      public static string CheckSelectedParameter => "Check selected parameter";

      public static string ShowParameters => "Show parameters";

      public static string Parameter => nameof(Parameter);

      /// <summary>
      /// "Config devices &gt; " paths. ConfigDeviceSetConfigAdvanced adds a third segment.
      /// </summary>
      public static string ConfigDevicesConfigure => "Config devices > configure";

      public static string ConfigDevicesSaveConfig => "Config devices > save config";

      /// <summary>
      /// A three-segment path, "advanced" in the middle, unlike the two-segment ConfigDevices
      /// values above.
      /// </summary>
      public static string ConfigDeviceSetConfigAdvanced => "Config devices > advanced > set config";

      /// <summary>
      /// "User management &gt; " path. UserManagementAddUser and UserManagementRemoveUser share it.
      /// </summary>
      public static string UserManagementSetPassword => "User management > set password";

      public static string UserManagementAddUser => "User management > add user";

      public static string UserManagementRemoveUser => "User management > remove user";

      public static string UserManagementListUsers => "User management > list users";

      public static string SecurityDummy => "Security > dummy";

      /// <summary>
      /// "Security &gt; https &gt; " path. EnablingHttps is a separate progress value.
      /// </summary>
      public static string SecurityHttpsEnableOrUpdate => "Security > https > enable/update";

      public static string SecurityHttpsDisable => "Security > https > disable";

      /// <summary>
      /// "Security &gt; ieee &gt; " path. EnableIeee is a separate value.
      /// </summary>
      public static string SecurityIeeeEnableOrUpdate => "Security > ieee > enable/update";

      public static string SecurityIeeeDisable => "Security > ieee > disable";

      public static string SecurityCertificates => "Security > certificates";

      public static string UpgradeFirmware => "Upgrade firmware";

      public static string SetDateAndTime => "Set date and time";

      public static string FactoryReset => "Factory reset";

      public static string InstallDeviceApplication => "Install device application";

      public static string CollectDeviceData => "Collect device data";

      public static string TagDevice => "Tag device";

      public static string UntagDevice => "Untag device";

      public static string CredentialsMismatch => "Credentials mismatch";

      /// <summary>
      /// Both words are capitalised, so ordinal comparison sees it as different from "Access
      /// blocked".
      /// </summary>
      public static string AccessBlocked => "Access Blocked";

      public static string CreateRoot => "Create root";

      public static string SetHttpsConfiguration => "Set https configuration";

      public static string AllowHttp => "Allow http";

      public static string AllowHttps => "Allow https";

      /// <summary>
      /// Dialog used for PE.
      /// </summary>
      public static string TagDialog => "Tag dialog";

      /// <summary>
      /// Dialog used for PE.
      /// </summary>
      public static string TagNameDialog => "Tag name dialog";

      /// <summary>
      /// When user wants to create a new empty tag.
      /// </summary>
      public static string NewTag => "New tag";

      /// <summary>
      /// When user deletes a tag.
      /// </summary>
      public static string DeleteTag => "Delete tag";

      /// <summary>
      /// When user renames a tag.
      /// </summary>
      public static string RenameTag => "Rename tag";

      /// <summary>
      /// When user goes to a PE node.
      /// </summary>
      public static string GoToSelectedNode => "Go to selected node";

      /// <summary>
      /// When a user restarts a device.
      /// </summary>
      public static string RestartDevice => "Restart device";

      /// <summary>
      /// InstallDeviceApplication is a separate value.
      /// </summary>
      public static string InstallApplicationOnDevice => "Install application on device";

      public static string ReloadList => "Reload list";

      /// <summary>
      /// When user adds a new user account on device.
      /// </summary>
      public static string AddUserDialog => "Add user dialog";

      /// <summary>
      /// Service account role enum controller.
      /// </summary>
      public static string Role => nameof(Role);

      /// <summary>
      /// Checkbox for pan-tilt-zoom access.
      /// </summary>
      public static string EnablePtzControl => "Enable ptz control";

      /// <summary>
      /// The value adds "dialog". UserManagementListUsers is a separate value.
      /// </summary>
      public static string ListUserDialog => "List user dialog";

      /// <summary>
      /// When user removes user account on device.
      /// </summary>
      public static string RemoveUserDialog => "Remove user dialog";

      /// <summary>
      /// EditOtherDeviceDialog is a separate value.
      /// </summary>
      public static string EditDevice => "Edit device";

      public static string RemoveDevice => "Remove device";

      /// <summary>
      /// The three "Replace device" values below all begin with this text.
      /// </summary>
      public static string ReplaceDevice => "Replace device";

      public static string ReplaceDeviceMultiViews => "Replace device multi views";

      public static string ReplaceDeviceSelection => "Replace device selection";

      public static string ReplaceDeviceWizard => "Replace device wizard";

      public static string UpgradeFirmwareDialog => "Upgrade firmware dialog";

      public static string CheckSelectedModels => "Check selected models";

      public static string Note => nameof(Note);

      public static string EditExportNoteDialog => "Edit export note dialog";

      public static string IncludeOverlay => "Include overlay";

      public static string DigitalSignatureDialog => "Digital signature dialog";

      public static string DoNotUsePassword => "Do not use password";

      public static string EditRecordingNote => "Edit recording note";

      public static string EditRecording => "Edit recording";

      public static string RemoveRecording => "Remove recording";

      /// <summary>
      /// Mute and DynamicHotspotMuteAudio are separate values.
      /// </summary>
      public static string MuteAudio => "Mute audio";

      public static string PreferredStreamingProfile => "Preferred streaming profile";

      public static string RemoveEditing => "Remove editing";

      public static string EditNote => "Edit note";

      public static string ReferenceId => "Reference id";

      public static string DestinationPath => "Destination path";

      public static string IncludeNote => "Include note";

      /// <summary>
      /// "json" is lower case in the value.
      /// </summary>
      public static string IncludeMetadataJson => "Include metadata json";

      public static string IncludeAudio => "Include audio";

      public static string AdvancedSettings => "Advanced settings";

      public static string IncludeTelvonexFilePlayer => "Include telvonex file player";

      public static string ExportToZip => "Export to zip";

      public static string EditedVideoEncoding => "Edited video encoding";

      public static string Load => nameof(Load);

      public static string SwitchMode => "Switch mode";

      /// <summary>
      /// Slash form of the "Or" in the property name.
      /// </summary>
      public static string ExportOrCreateReport => "Export/create report";

      public static string ResultView => "Result view";

      public static string ShowDetectionArea => "Show detection area";

      public static string GoTo => "Go to";

      public static string DeleteResult => "Delete result";

      public static string AddRecording => "Add recording";

      public static string AddBookmark => "Add bookmark";

      public static string EditBookmark => "Edit bookmark";

      public static string DeleteBookmark => "Delete bookmark";

      public static string SearchView => "Search view";

      public static string SetTimelinePosition => "Set timeline position";

      public static string KeyFrame => "Key frame";

      public static string GoToTimePosition => "Go to time position";

      public static string SetEnd => "Set end";

      public static string RemoveEnd => "Remove end";

      /// <summary>
      /// Slash form of the "Or" in the property name.
      /// </summary>
      public static string PlayOrPause => "Play/pause";

      public static string StepBackward => "Step backward";

      public static string StepForward => "Step forward";

      public static string PlaybackSpeed => "Playback speed";

      public static string VideoBackgroundMaskingEffect => "Video background masking effect";

      public static string IncreaseSize => "Increase size";

      public static string DecreaseSize => "Decrease size";

      /// <summary>
      /// Slash form of the "Or" in the property name.
      /// </summary>
      public static string AddOrRemoveEndpoint => "Add/remove endpoint";

      public static string AddBoundingBox => "Add bounding box";

      public static string ImportBoundingBoxes => "Import bounding boxes";

      public static string AlarmsAndTasks => "Alarms and tasks";

      public static string ShowAlarmsAndTasks => "Show alarms and tasks";

      public static string ToggleFullscreen => "Toggle fullscreen";

      public static string Hamburger => nameof(Hamburger);

      public static string TabWindow => "Tab window";

      public static string NewTab => "New tab";

      public static string CloseTab => "Close tab";

      public static string Template => nameof(Template);

      public static string SaveView => "Save view";

      public static string ChooseImage => "Choose image";

      public static string AddLabel => "Add label";

      public static string RemoveSelectedMapItem => "Remove selected map item";

      public static string IconSize => "Icon size";

      public static string IconColorPicker => "Icon color picker";

      public static string Bottom => nameof(Bottom);

      public static string Top => nameof(Top);

      public static string CoverageArea => "Coverage area";

      /// <summary>
      /// Inside this class the simple name Range binds to this property, so the System.Range type
      /// must be spelled out in full if it is used here. The value is "Range".
      /// </summary>
      public static string Range => nameof(Range);

      public static string Width => nameof(Width);

      public static string Direction => nameof(Direction);

      public static string CoverageAreaFlash => "Coverage area flash";

      public static string CoverageColorPicker => "Coverage color picker";

      public static string IconCoverage => "Icon coverage";

      public static string Label => nameof(Label);

      public static string LabelSize => "Label size";

      public static string LabelRotation => "Label rotation";

      public static string Italic => nameof(Italic);

      public static string Underline => nameof(Underline);

      public static string LabelColorPicker => "Label color picker";

      public static string Sequence => nameof(Sequence);

      public static string DwellTime => "Dwell time";

      public static string PtzPreset => "Ptz preset";

      public static string RemoveSelectedView => "Remove selected view";

      public static string SaveSequence => "Save sequence";

      public static string IncomingCallControl => "Incoming call control";

      public static string AcceptCall => "Accept call";

      public static string DeclineCall => "Decline call";

      public static string IgnoreCall => "Ignore call";

      /// <summary>
      /// StartRecording and StopRecording are separate values.
      /// </summary>
      public static string StartOrStopRecording => "Start/stop recording";

      public static string InstantReplay => "Instant replay";

      public static string Closest => nameof(Closest);

      public static string Closer => nameof(Closer);

      public static string Far => nameof(Far);

      public static string Further => nameof(Further);

      public static string Furthest => nameof(Furthest);

      public static string AutoFocus => "Auto focus";

      public static string FocusToolWindow => "Focus tool window";

      public static string OnvifFocusToolWindow => "Onvif focus tool window";

      public static string SelectSavedColor => "Select saved color";

      public static string Red => nameof(Red);

      public static string Blue => nameof(Blue);

      public static string Green => nameof(Green);

      public static string Color => nameof(Color);

      public static string SwitchView => "Switch view";

      public static string SwitchCamera => "Switch camera";

      public static string NavigateToParent => "Navigate to parent";

      public static string EditView => "Edit view";

      public static string PlaybackControl => "Playback control";

      public static string BoundingBoxMaskingEffect => "Bounding box masking effect";

      public static string BodyWornMetadataControl => "Body worn metadata control";

      public static string Bookmarks => nameof(Bookmarks);

      public static string GoToBookmark => "Go to bookmark";

      public static string AddBookmarkDialog => "Add bookmark dialog";

      public static string PreventRecordingDeletion => "Prevent recording deletion";

      public static string JumpToPrevious => "Jump to previous";

      public static string JumpToNext => "Jump to next";

      public static string AdjustSpeed => "Adjust speed";

      /// <summary>
      /// Slash form of the "Or" in the property name.
      /// </summary>
      public static string ShowOrHideExportMarkers => "Show/hide export markers";

      public static string AddToExport => "Add to export";

      public static string AddEventsToExport => "Add events to export";

      public static string RemoveFromExport => "Remove from export";

      public static string ClearExport => "Clear export";

      public static string AddView => "Add view";

      public static string SidePanel => "Side panel";

      public static string ShowRecordings => "Show recordings";

      public static string ViewContent => "View content";

      public static string BottomPanel => "Bottom panel";

      public static string DeleteView => "Delete view";

      public static string LockTreeViewNavigation => "Lock tree view navigation";

      public static string OnScreenControlInputWindow => "On screen control input window";

      public static string CameraFeatures => "Camera features";

      public static string ShowInNavigation => "Show in navigation";

      public static string RangeParameter => "Range parameter";

      public static string TextBoxParameter => "Text box parameter";

      public static string CheckBoxParameter => "Check box parameter";

      public static string EnumerationParameter => "Enumeration parameter";

      public static string TextFieldParameter => "Text field parameter";

      public static string StringParameter => "String parameter";

      public static string PreviousView => "Previous view";

      public static string NextView => "Next view";

      /// <summary>
      /// Slash form of the "Or" in the property name.
      /// </summary>
      public static string HoldOrContinue => "Hold/continue";

      public static string ImageConfiguration => "Image configuration";

      public static string ImageSettings => "Image settings";

      public static string StreamingProfiles => "Streaming profiles";

      public static string TimeSynchronization => "Time synchronization";

      public static string PtzPresets => "Ptz presets";

      public static string PtzSettings => "Ptz settings";

      public static string StorageSelection => "Storage selection";

      public static string ClientSettings => "Client settings";

      public static string UserSettings => "User settings";

      public static string ClientStreaming => "Client streaming";

      public static string PribeVoUpdate => "Pribevo update";

      public static string RemoteAccess => "Remote access";

      public static string ExternalDataManagement => "External data management";

      public static string ArcEncryption => "Arc encryption";

      public static string SiteDesignerConfiguration => "Site designer configuration";

      public static string SiteDesignerImport => "Site designer import";

      public static string IoPorts => "Io ports";

      public static string InstallMethod => "Install method";

      /// <summary>
      /// Shares its text with LicenseOpenSiteRegistration, so both properties produce one label
      /// that cannot be told apart.
      /// </summary>
      public static string ConnectedServiceOpenSiteRegistration => "Open site registration";

      public static string ConnectedServiceOpenDisconnect => "Open disconnect dialog";

      public static string ConnectedServiceOpenSwapRegion => "Open swap region dialog";

      /// <summary>
      /// Sends the same text as ManageConnectedServices, so nothing in the value tells the two
      /// properties apart. Changing either literal makes them separate labels.
      /// </summary>
      public static string ConnectedServiceManagement => "Manage connected services";

      public static string LicenseStatus => "License status";

      public static string LicenseKeys => "License keys";

      public static string LicenseManagement => "License management";

      /// <summary>
      /// LicenseGoToLm sends "Go to TELVONEX License Manager", a different value.
      /// </summary>
      public static string GoToLicenseManager => "Go to License Manager";

      public static string ToggleSraV2 => "Toggle Secure Remote Access v2";

      public static string ToggleUplink => "Toggle Uplink";

      public static string GoToLocalWebClient => "Go to local web client";

      public static string GoToCloudWebClient => "Go to cloud web client";

      /// <summary>
      /// The value names a server directory rather than the launcher in the property name.
      /// </summary>
      public static string GoToAcsProLauncher => "Go to ACS Pro server directory";

      public static string LicenseManualLicensing => "Manual licensing";

      public static string LicenseAutomaticLicensing => "Automatic licensing";

      /// <summary>
      /// The value starts "License status", not the word order of the property name.
      /// </summary>
      public static string LicenseManualRefresh => "License status refresh";

      public static string LicenseManualRefreshCancel => "License status refresh cancel";

      /// <summary>
      /// Differs from GoToLicenseManager by "TELVONEX".
      /// </summary>
      public static string LicenseGoToLm => "Go to TELVONEX License Manager";

      /// <summary>
      /// Same text as ConnectedServiceOpenSiteRegistration, so the value does not say whether the
      /// licensing entry or the connected-service entry produced it.
      /// </summary>
      public static string LicenseOpenSiteRegistration => "Open site registration";

      public static string LicenseExportDescription => "Export system description";

      /// <summary>
      /// Sends the same text as ImportLicenseFile. The two properties cannot be told apart once the
      /// label is sent.
      /// </summary>
      public static string LicenseImportFile => "Import license file";

      /// <summary>
      /// The value adds "item", which the property name leaves out.
      /// </summary>
      public static string LicenseStatusBar => "License status bar item";

      public static string UnlicensedStatusBar => "Unlicensed status bar item";

      /// <summary>
      /// nameof(S22) yields exactly "S22". Any rename of the property changes the emitted value.
      /// </summary>
      public static string S22 => nameof(S22);

      public static string ActionRules => "Action rules";

      public static string ExistingButtonControl => "Existing button control";

      public static string NewOrExistingButton => "New or existing button";

      public static string SelectButtonTypeControl => "Select button type control";

      public static string SetupButtonControl => "Setup button control";

      public static string ServerSettings => "Server settings";

      public static string ServerDiagnostics => "Server diagnostics";

      public static string IncidentReport => "Incident report";

      public static string ComponentsConfig => "Components config";

      public static string UserPermissions => "User permissions";

      public static string StorageManagement => "Storage management";

      public static string DeviceWebPage => "Device web page";

      public static string ReadyToInstallControl => "Ready to install control";

      public static string SelectApplicationControl => "Select application control";

      public static string SelectInstallationSettings => "Select installation settings";

      public static string SelectLicenseTypeControl => "Select license type control";

      public static string Certificates => nameof(Certificates);

      public static string ActionRulesControl => "Action rules control";

      public static string AdditionalSettingsControl => "Additional settings control";

      public static string ConfigurationControl => "Configuration control";

      public static string ParametersControl => "Parameters control";

      public static string SummaryControl => "Summary control";

      public static string SelectConfigurationControl => "Select configuration control";

      public static string DeviceManagement => "Device management";

      public static string Management => nameof(Management);

      public static string OtherDevices => "Other devices";

      public static string OtherDevice => "Other device";

      public static string ComponentWebPage => "Component web page";

      public static string ExternalData => "External data";

      /// <summary>
      /// The tabs of the license plate search, the external events and a plugin web page.
      /// </summary>
      public static string LicensePlate => "License plate";

      public static string ExternalEvent => "External event";

      public static string PluginWebPage => "Plugin web page";

      public static string VideoRedaction => "Video redaction";

      /// <summary>
      /// Slash form of the "Or" in the property name.
      /// </summary>
      public static string NewOrEditSplitView => "New/edit split view";

      public static string NewMapView => "New map view";

      public static string NewSequenceView => "New sequence view";

      public static string SplitView => "Split view";

      public static string MonthOrYear => "Month/year";

      public static string Trigger => nameof(Trigger);

      public static string Identity => nameof(Identity);

      public static string User => nameof(User);

      public static string StorageDevice => "Storage device";

      public static string Clip => nameof(Clip);

      public static string BoundingBox => "Bounding box";

      public static string NavigateTo => "Navigate to";

      public static string Bookmark => nameof(Bookmark);

      public static string Continue => nameof(Continue);

      public static string Volume => nameof(Volume);

      public static string Mute => nameof(Mute);

      public static string ListenExclusively => "Listen exclusively";

      public static string PushToTalk => "Push to talk";

      public static string StartSpeaking => "Start speaking";

      public static string StopSpeaking => "Stop speaking";

      public static string HangUp => "Hang up";

      public static string SmtpServer => "SMTP server";

      public static string Theme => nameof(Theme);

      public static string InvalidResult => "Invalid result";

      public static string Button => nameof(Button);

      public static string KeyFramePath => "Key frame path";

      public static string SelectedServer => "Selected server";

      public static string StreamingQuality => "Streaming quality";

      public static string HelpFileNotFound => "Help file not found";

      /// <summary>
      /// Writes "IP" in upper case, unlike "ip" elsewhere.
      /// </summary>
      public static string UseIp => "Use IP";

      public static string UseHostname => "Use hostname";

      public static string EditCredentials => "Edit credentials";

      public static string CameraList => "Camera list";

      public static string DecoderList => "Decoder list";

      public static string UserInstalledFeature => "User installed feature";

      /// <summary>
      /// Hyphenated "auto-tracking" with a slash.
      /// </summary>
      public static string EnableOrDisableAutotracking => "Enable/disable auto-tracking";

      /// <summary>
      /// The value describes starting or stopping tracking, not the property name's wording.
      /// </summary>
      public static string SetAutotrackingTarget => "Start or stop tracking an object";

      public static string ToggleAutotrackingState => "Toggle auto-tracking state";

      public static string CustomMobileNotificationActionDialog => "Custom mobile notification action dialog";

      /// <summary>
      /// Only the single word Default is sent. Nothing in the value itself ties it to mobile
      /// notifications or cameras.
      /// </summary>
      public static string CustomMobileNotificationAssociatedCameraDefault => "Default";

      /// <summary>
      /// Equals the text that nameof(Camera) yields today. Renaming the Camera property would
      /// change only that one, and the two labels would no longer match.
      /// </summary>
      public static string CustomMobileNotificationAssociatedCamera => "Camera";

      /// <summary>
      /// "Smart Search" is capitalised, unlike SmartSearch's "Smart search".
      /// </summary>
      public static string FailedToSmartSearch => "Failed to Smart Search";

      public static string IncludeRemoteServers => "Include remote servers";

      public static string ShowBodyWornMetadataDescription => "Show body worn metadata description";

      /// <summary>
      /// The value starts "Set", which the property name leaves out.
      /// </summary>
      public static string BufferDuration => "Set buffer duration";

      public static string SendMobileAppNotification => "Send mobile app notification";

      public static string SetConfigurationAbsolutePanTiltPositionSpace => "Set configuration absolute pan tilt position space";

      public static string SetConfigurationAbsoluteZoomPositionSpace => "Set configuration absolute zoom position space";

      public static string SetConfigurationRelativePanTiltTranslationSpace => "Set configuration relative pan tilt translation space";

      public static string SetConfigurationRelativeZoomTranslationSpace => "Set configuration relative zoom translation space";

      public static string SetConfigurationContinuousPanTiltVelocitySpace => "Set configuration continuous pan tilt velocity space";

      public static string SetConfigurationContinuousZoomVelocitySpace => "Set configuration continuous zoom velocity space";

      public static string SetConfigurationPanTiltSpeedSpace => "Set configuration pan tilt speed space";

      public static string SetConfigurationZoomSpeedSpace => "Set configuration zoom speed space";

      public static string SetConfigurationPanTiltLimitXMin => "Set configuration pan tilt limit x min";

      public static string SetConfigurationPanTiltLimitXMax => "Set configuration pan tilt limit x max";

      public static string SetConfigurationPanTiltLimitYMin => "Set configuration pan tilt limit y min";

      public static string SetConfigurationPanTiltLimitYMax => "Set configuration pan tilt limit y max";

      public static string SetConfigurationZoomLimitMin => "Set configuration zoom limit min";

      public static string SetConfigurationZoomLimitMax => "Set configuration zoom limit max";

      public static string SetConfigurationDefaultPtzTimeout => "Set configuration default ptz timeout";

      public static string IgnoreWarning => "Ignore warning";

      public static string IgnoreCertificateWarning => "Ignore certificate warning";

      /// <summary>
      /// The value adds "control".
      /// </summary>
      public static string CertificateWarning => "Certificate warning control";

      public static string OpenCertificateValidationHelpDialog => "Open certificate validation help dialog";

      /// <summary>
      /// The value's wording differs from the property name.
      /// </summary>
      public static string DeepLinkFailedDueToPermissions => "Deep link action blocked by user permissions";

      /// <summary>
      /// The value's word order differs from the property name.
      /// </summary>
      public static string AcceptNewServerCertificate => "Accept certificate of new server";

      public static string WebPageFeatureSelected => "Web page feature selected";

      public static string WebPageTab => "Web page tab";

      public static string LiveData => "Live data";

      public static string TrustAll => "Trust all";

      public static string CertificateValidationGenericWarningDialog => "Certificate validation generic warning dialog";

      public static string CertificateValidationGenericHelpDialog => "Certificate validation generic help dialog";

      public static string CertificateValidationNameMismatchWarningDialog => "Certificate validation name mismatch warning dialog";

      public static string CertificateValidationNameMismatchHelpDialog => "Certificate validation name mismatch help dialog";

      /// <summary>
      /// The value names no dialog.
      /// </summary>
      public static string CertificateUnknownErrorDialog => "Unknown error when ignoring certificate warning";

      public static string Live => nameof(Live);

      public static string Custom => nameof(Custom);

      /// <summary>
      /// The hour and day counts live only in the text; nothing here turns them into time spans.
      /// </summary>
      public static string LastHour => "Last hour";

      public static string Last4Hours => "Last 4 hours";

      public static string Last12Hours => "Last 12 hours";

      public static string Last24Hours => "Last 24 hours";

      public static string Last48Hours => "Last 48 hours";

      public static string Last7Days => "Last 7 days";

      public static string Last30Days => "Last 30 days";

      public static string DateTimeRangePickerDialog => "Date time range picker dialog";

      public static string DataSearchMode => "Data search mode";

      public static string HotspotView => "Hotspot view";

      public static string SelectAHotspotView => "Select a hotspot view";

      public static string InstantReplayPlaybackDuration => "Instant replay playback duration";

      public static string TelvonexServicesStatus => "Status of Telvonex services";

      /// <summary>
      /// Product names are upper case, as in PribeVoPro.
      /// </summary>
      public static string TelvonexAudioManagerPro => "TELVONEX Audio Manager Pro";

      public static string PribeVoPro => "PribeVo Pro";

      public static string StorePassphraseErrorDialog => "Store passphrase error dialog";

      public static string HttpsValidationStatusBar => "HTTPS validation status bar";

      public static string FormattingDisk => "Formatting disk";

      /// <summary>
      /// "Certificate Authority" is capitalised in the value.
      /// </summary>
      public static string ImportingCertificateAuthority => "Importing Certificate Authority";

      /// <summary>
      /// Plural "connections" in the value, singular in the name.
      /// </summary>
      public static string EndExistingConnection => "End existing connections";

      public static string ShowCameraName => "Show camera name";

      public static string ShowRecordingIndicators => "Show recording indicators";

      public static string ShowEventIndicators => "Show event indicators";

      public static string MapCoverageAreaFlashing => "Map coverage area flashing";

      /// <summary>
      /// Spells out "or" instead of a slash, unlike most "Or" names.
      /// </summary>
      public static string TurnRulesOnOrOff => "Turn rules on or off";

      public static string TurnRulesOnOrOffActionDialog => "Turn rules on or off action dialog";

      public static string SelectActionRules => "Select action rules";

      public static string StateOnRule => "State on rule";

      /// <summary>
      /// The value is a full phrase unlike the short property name.
      /// </summary>
      public static string KeepState => "Keep state as long as any trigger is active";

      public static string TurnRuleOn => "Turn rule on";

      public static string TurnRuleOff => "Turn rule off";

      public static string DelayInMinutes => "Delay in minutes";

      public static string DelayInSeconds => "Delay in seconds";

      public static string SelectMultipleRules => "Select multiple rules";

      public static string SelectRule => "Select rule";

      public static string AddRulesToDefineTurnRuleOnOrOffAction => "Add rules to define turn rule on or off action";

      public static string SelectMultipleRulesDialog => "Select multiple rules dialog";

      /// <summary>
      /// Hotkey with open log tab.
      /// </summary>
      public static string LogsAccess => "Logs access";

      /// <summary>
      /// Hotkey with open data search tab.
      /// </summary>
      public static string DataSearchAccess => "Data search access";

      /// <summary>
      /// Hotkey with open detailed device information via API view.
      /// </summary>
      public static string DetailedDeviceInfoApiAccess => "Detailed device info via API access";

      /// <summary>
      /// Open device web page in default browser.
      /// </summary>
      public static string ViewInBrowser => "View in browser";

      /// <summary>
      /// Every word is capitalised.
      /// </summary>
      public static string MotionSettingsWebDialog => "Motion Settings Web Dialog";

      /// <summary>
      /// Toggle for enabling diagnostic logs for WPF Client.
      /// </summary>
      public static string EnableClientDebugging => "Enable client debug logs";

      /// <summary>
      /// Control for showing snapshot when loading stream.
      /// </summary>
      public static string ShowSnapshotWhenLoadingStream => "Show snapshot when loading stream";

      /// <summary>
      /// When a user switches to components tab.
      /// </summary>
      public static string ShowComponents => "Show components";

      /// <summary>
      /// When a user wants to change connection information.
      /// </summary>
      public static string ChangeConnectionInformationDialog => "Change connection information dialog";

      /// <summary>
      /// When a user wants to change connection credentials.
      /// </summary>
      public static string ChangeConnectionCredentialsDialog => "Change connection credentials dialog";

      /// <summary>
      /// Event category item keeping limited days recordings toggle label.
      /// </summary>
      public static string KeepRecordingsWithThisEventCategoryForLimitedDays => "Keep recordings with this event category for limited days";

      /// <summary>
      /// Event category item/list color override toggle label.
      /// </summary>
      public static string UseColorForEventCategory => "Use color for event category";

      /// <summary>
      /// Event category item/list color picker label.
      /// </summary>
      public static string EventCategoryColorPicker => "Event category color picker";

      /// <summary>
      /// Event category item/list column header, singular.
      /// </summary>
      public static string EventCategory => "Event Category";

      /// <summary>
      /// Event category item/list column header, plural.
      /// </summary>
      public static string EventCategories => "Event categories";

      /// <summary>
      /// Event category item column header, days to keep recordings.
      /// </summary>
      public static string DaysToKeepRecording => "Days to keep recording";

      /// <summary>
      /// Event category item add/remove label.
      /// </summary>
      public static string EventCategoryItem => "Event category item";

      /// <summary>
      /// Label displayed when the server configuration might lower retention times.
      /// </summary>
      public static string RetentionTimeMayBeLowered => "Retention time may be lowered";

      /// <summary>
      /// When a user wants to remove a selected event category.
      /// </summary>
      public static string RemoveEventCategory => "Remove event category";

      /// <summary>
      /// Telemetry for upgrade motion retention dialog.
      /// </summary>
      public static string UpgradeMotion => "Upgrade motion";

      /// <summary>
      /// When a user opens the menu and win+shift is clicked
      /// to trigger camera features on override.
      /// </summary>
      public static string JoystickBackgroundControl => "Joystick background control";

      /// <summary>
      /// Telemetry for edit body worn corrupt recording disk page.
      /// </summary>
      public static string BodyWornCorruptRecordingDisk => "Body worn corrupt recording disk";

      /// <summary>
      /// Telemetry for edit body worn corrupt recording folder page.
      /// </summary>
      public static string BodyWornCorruptRecordingFolder => "Body worn corrupt recording folder";

      /// <summary>
      /// Message that failed to edit body worn corrupt recording storage location.
      /// </summary>
      public static string FailedToUpdateBodyWornCorruptRecordingStorageLocation => "Failed to update body worn corrupt recording storage location";

      /// <summary>
      /// Message that failed to edit body worn corrupt recording retention time.
      /// </summary>
      public static string FailedToUpdateBodyWornCorruptRecordingRetentionTime => "Failed to update body worn corrupt recording retention time";

      /// <summary>
      /// Days to save corrupt body worn recordings.
      /// </summary>
      public static string DaysToSaveCorruptBodyWornRecordings => "Days to save corrupt body worn recordings";

      /// <summary>
      /// Body worn corrupt recording storage location changed info.
      /// </summary>
      public static string BodyWornCorruptRecordingStorageLocationChangedInfo => "Body worn corrupt recording storage location changed info";

      /// <summary>
      /// Telemetry for edit event dialog.
      /// </summary>
      public static string EditEventDialog => "Edit event dialog";

      /// <summary>
      /// Telemetry for failed to edit event.
      /// </summary>
      public static string FailedToEditEvent => "Failed to edit event";

      /// <summary>
      /// Telemetry for enforce storage admin protected.
      /// </summary>
      public static string EnforceAdminProtectedStorage => "Enforce admin protected storage";

      /// <summary>
      /// Error message when update the storage configuration failed.
      /// </summary>
      public static string UpdatingStorageConfigurationSettingsFailed => "Updating storage configuration settings failed";

      /// <summary>
      /// Telemetry for edit body worn settings page.
      /// </summary>
      public static string BodyWornSettings => "Body worn settings";

      /// <summary>
      /// Telemetry for edit body worn recording storage page.
      /// </summary>
      public static string BodyWornRecordingStorage => "Body worn recording storage";

      /// <summary>
      /// Telemetry for skipping server certificate warning dialog.
      /// </summary>
      public static string ShowInvalidCertificateWarningDialog => "Show invalid certificate warning dialog";

      /// <summary>
      /// Body worn default recording storage location changed info.
      /// </summary>
      public static string BodyWornDefaultRecordingStorageLocationChangedInfo => "Body worn default recording storage location changed info";

      /// <summary>
      /// Telemetry for Internet permission dialog.
      /// </summary>
      public static string InternetPermission => "Internet permission";

      /// <summary>
      /// Set https configuration dialog for ssh-commands to be sent for https integration.
      /// </summary>
      public static string SetHttpsConfigurationDialog => "Set HTTPS configuration";

      /// <summary>
      /// Issue new https certificates on the SSH command.
      /// </summary>
      public static string SetHttpsConfigurationIssueCertificate => "Set HTTPS configuration to issue new certificate";

      /// <summary>
      /// USe existing root CA for SSH command.
      /// </summary>
      public static string SetHttpsConfigurationTrustExistingCertificate => "Set HTTPS configuration to trust existing certificate";

      /// <summary>
      /// SSH command telemetry label.
      /// </summary>
      public static string SetHttpsConfigurationForAll => "Set HTTPS configuration for all devices with certificate errors";

      /// <summary>
      /// Capital S. GoToCloudStorage writes "cloud storage".
      /// </summary>
      public static string CloudStorage => "Cloud Storage";

      public static string GoToCloudStorage => "Go to cloud storage";

      public static string GoToManageConnectedServices => "Go to manage connected services";

      public static string Schedules => nameof(Schedules);

      public static string Never => nameof(Never);

      public static string Always => nameof(Always);

      /// <summary>
      /// Schedule page navigation header.
      /// </summary>
      public static string SchedulePage => "Schedule page";

      /// <summary>
      /// Generic "custom schedule" name/telemetry. (Is also KeepIn license name.)
      /// </summary>
      public static string CustomSchedule => "Custom schedule";

      /// <summary>
      /// Edit schedule dialog.
      /// </summary>
      public static string EditScheduleDialog => "Edit schedule dialog";

      /// <summary>
      /// Edit event category item.
      /// </summary>
      public static string EditEventCategoryDialog => "Edit event category dialog";

      public static string OverrideSchedules => "Override schedules";

      /// <summary>
      /// Retrieving schedules.
      /// </summary>
      public static string RetrievingSchedules => "Retrieving schedules";

      /// <summary>
      /// Adding schedule.
      /// </summary>
      public static string AddingSchedule => "Adding schedule";

      /// <summary>
      /// Updating schedule.
      /// </summary>
      public static string UpdatingSchedule => "Updating schedule";

      /// <summary>
      /// Removing schedule.
      /// </summary>
      public static string RemovingSchedule => "Removing schedule";

      public static string UnsavedScheduleChanges => "Unsaved schedule changes";

      /// <summary>
      /// Error message when retrieving schedules failed.
      /// </summary>
      public static string FailedToRetrieveSchedules => "Failed to retrieve schedules";

      /// <summary>
      /// Confirmation label for when a user wants to delete a schedule.
      /// </summary>
      public static string ConfirmDeleteSelectedSchedules => "Confirm delete selected schedules";

      /// <summary>
      /// Dialog for applying changes.
      /// </summary>
      public static string ApplyScheduleChanges => "Apply schedule changes";

      public static string ScheduleTimelines => "Schedule timelines";

      public static string ScheduleTimeline => "Schedule timeline";

      public static string DeleteDaySchedule => "Delete day schedule";

      public static string AddTimeRange => "Add time range";

      public static string EditTimeRange => "Edit time range";

      public static string DeleteTimeRange => "Delete time range";

      public static string CopyTimeRange => "Copy time range";

      public static string PasteTimeRange => "Paste time range";

      public static string EditDateRange => "Edit date range";

      public static string AddOrEditTimeRange => "Add or edit time range";

      public static string AddDateInDaySchedule => "Add date in day schedule";

      public static string AddOverrideSchedule => "Add override schedule";

      public static string NewOverrideSchedule => "New override schedule";

      public static string EditOverrideSchedule => "Edit override schedule";

      public static string RemoveOverrideSchedule => "Remove override schedule";

      public static string LinkedOverrideSchedules => "Linked override schedules";

      /// <summary>
      /// The value says "removable overlays".
      /// </summary>
      public static string ToggleShowOverlays => "Toggle removable overlays";

      public static string CannotDeleteSchedulesInUse => "Cannot delete schedules in use";

      public static string FailedToSaveUpdateSchedule => "Failed to save update schedule";

      public static string AutomaticUpdateSchedule => "Automatic update schedule";

      public static string TimeOfDaySchedule => "Time of day schedule";

      public static string DayOfWeekSchedule => "Day of week schedule";

      public static string WeekOfMonthSchedule => "Week of month schedule";

      public static string ChooseSchedule => "Choose schedule";

      public static string EditSchedule => "Edit schedule";

      public static string NewSchedule => "New schedule";

      public static string DatePickerDialog => "Date picker dialog";

      public static string TimeRangePickerDialog => "Time range picker dialog";

      public static string DeleteSchedule => "Delete schedule";

      /// <summary>
      /// Menu label for schedule settings.
      /// </summary>
      public static string Schedule => nameof(Schedule);

      /// <summary>
      /// Menu.
      /// </summary>
      public static string ScheduleExport => "Schedule export";

      /// <summary>
      /// Dialog.
      /// </summary>
      public static string ScheduledExport => "Scheduled export";

      /// <summary>
      /// Label when scheduled export path is not correct.
      /// </summary>
      public static string ScheduleExportPathInvalid => "Schedule export path invalid";

      /// <summary>
      /// Label when there is no permission to write on share.
      /// </summary>
      public static string UnauthorizedAccessToScheduleExportPath => "Unauthorized access to schedule export path";

      /// <summary>
      /// Updating scheduled recording settings.
      /// </summary>
      public static string UpdatingScheduleExportConfiguration => "Updating schedule export configuration";

      /// <summary>
      /// Retrieving scheduled recording settings.
      /// </summary>
      public static string RetrievingScheduleExportConfiguration => "Retrieving schedule export configuration";

      /// <summary>
      /// Storage dialog last-used column.
      /// </summary>
      public static string InUse => "In use";

      /// <summary>
      /// When a user maximizes or restores a view.
      /// </summary>
      public static string ToggleFocusContent => "Toggle focus content";

      /// <summary>
      /// When a user shows a view in a new window.
      /// </summary>
      public static string ShowInNewWindow => "Show in new window";

      /// <summary>
      /// When a user wants to move a view back to a cell in a hotspot or to full screen.
      /// </summary>
      public static string HotkeyShowViewInCell => "Hotkey show view in cell";

      /// <summary>
      /// When a user tries to toggle overlay.
      /// </summary>
      public static string EnableOverlay => "Enable overlay";

      /// <summary>
      /// When a user tries to collapse or expand the menu.
      /// </summary>
      public static string CollapseExpandMenu => "Collapse or expand menu";

      /// <summary>
      /// CollapseExpandMenu shares the "Collapse or expand" prefix.
      /// </summary>
      public static string CollapseExpandDetailView => "Collapse or expand detail view";

      /// <summary>
      /// When a user tries to show or hide a column in the search results.
      /// </summary>
      public static string ShowHideColumn => "Show or hide column";

      public static string BookmarkAction => "Bookmark action";

      /// <summary>
      /// The unit, minutes, appears only in the value.
      /// </summary>
      public static string MaxDuration => "Max duration in minutes";

      public static string CreateBookmarkOnRecord => "Create bookmark on record";

      public static string DynamicHotspotMinimumCells => "Dynamic hotspot minimum cells";

      public static string DynamicHotspotMaximumCells => "Dynamic hotspot maximum cells";

      public static string DynamicHotspotNumberOfCells => "Dynamic hotspot number of cells";

      /// <summary>
      /// The unit, seconds, appears only in the value.
      /// </summary>
      public static string DynamicHotspotCountdown => "Dynamic hotspot countdown in seconds";

      public static string EnableDynamicHotspot => "Enable dynamic hotspot";

      public static string DynamicHotspotMuteAudio => "Dynamic hotspot mute audio";

      public static string DynamicHotspotAllowManualClick => "Dynamic hotspot allow manual click";

      public static string DynamicHotspotAllowHotkeyNavigation => "Dynamic hotspot allow hotkey navigation";

      public static string DynamicHotspotSecondsUntilCountdownShown => "Dynamic hotspot set seconds until countdown is shown";

      public static string SetDynamicHotspot => "Set dynamic hotspot";

      public static string AddDynamicHotspot => "Add dynamic hotspot";

      /// <summary>
      /// The value's wording differs from the property name.
      /// </summary>
      public static string DynamicHotspotExpander => "Expanded settings for dynamic hotspot";

      public static string LogAuditToFile => "Log audit to file";

      public static string LogEventsToFile => "Log events to file";

      public static string LogAlarmsToFile => "Log alarms to file";

      public static string ApplyConfiguration => "Apply configuration";

      public static string LicenseSyncRequiredWarning => "License sync required warning";

      public static string ManuallyTrusted => "Manually trusted";

      public static string ConfigurationResult => "Configuration result";

      public static string ApplyStorageChanges => "Apply storage changes";

      public static string FailedToLoadImageHealthSettings => "Failed to load image health settings";

      public static string FailedToSaveImageHealthSettings => "Failed to save image health settings";

      public static string HaveUnderstoodUpgradePath => "Have understood upgrade path";

      /// <summary>
      /// "OSD" is upper case in all OSD values.
      /// </summary>
      public static string AddOsd => "Add OSD";

      public static string EditOsd => "Edit OSD";

      public static string RemoveOsd => "Remove OSD";

      public static string SelectOsd => "Select OSD";

      public static string OsdConfiguration => "OSD configuration";

      public static string OsdTextType => "OSD text type";

      public static string OsdText => "OSD text";

      public static string OsdDateFormat => "OSD date format";

      public static string OsdTimeFormat => "OSD time format";

      public static string OsdPosition => "OSD position";

      public static string OsdPositionX => "OSD position X";

      public static string OsdPositionY => "OSD position Y";

      public static string OsdFontSize => "OSD font size";

      public static string OsdFontColor => "OSD font color";

      public static string OsdBackgroundColor => "OSD background color";

      public static string OsdFontTransparency => "OSD font transparency";

      public static string OsdBackgroundTransparency => "OSD background transparency";

      /// <summary>
      /// A full sentence ending in a period. The period is part of the value.
      /// </summary>
      public static string FailedToLoadOsds => "Couldn't load overlay settings.";

      public static string FailedToAddOsd => "Couldn't add overlay settings.";

      public static string FailedToDeleteOsd => "Couldn't delete overlay settings.";

      public static string FailedToOpenOsdEditDialog => "Couldn't open OSD edit dialog.";

      public static string FailedToSaveOsdChanges => "Couldn't save OSD changes.";

      public static string FailedToSaveSelectedUpdateVersion => "Failed to save selected update version";

      /// <summary>
      /// Every word is capitalised, unlike BodyWornSettings.
      /// </summary>
      public static string BodyWornLive => "Body Worn Live";

      public static string AccountChangedByOtherClient => "Account changed by other client";

      public static string CannotRemoveScheduleInUse => "Cannot remove schedule in use";

      public static string ConfirmRemoveSelectedSchedule => "Confirm remove selected schedule";

      public static string DevicesReplaced => "Devices replaced";

      public static string DisableHealthMonitoring => "Disable health monitoring";

      public static string DisableRemoteAccessBeforeChangingAccount => "Disable remote access before changing account";

      public static string DisablingSecureRemoteAccess => "Disabling secure remote access";

      public static string DisablingSystemHealthMonitoring => "Disabling system health monitoring";

      public static string EnablingSecureRemoteAccess => "Enabling secure remote access";

      public static string EnablingSystemHealthMonitoring => "Enabling system health monitoring";

      public static string FailedToContactMyTelvonex => "Failed to contact MyTelvonex";

      public static string FailedToDisableHealthMonitoring => "Failed to disable health monitoring";

      public static string FailedToDisableRemoteAccess => "Failed to disable remote access";

      public static string FailedToEnableRemoteAccess => "Failed to enable remote access";

      public static string FailedToVerifyUsernameAndPassword => "Failed to verify username and password";

      public static string FillOutMandatoryFields => "Fill out mandatory fields";

      public static string HelpOpen => "Help open";

      public static string HttpsRepairExecute => "HTTPS repair execute";

      public static string HttpsRepairFailedCaExpired => "HTTPS repair failed CA expired";

      public static string MultipleClientCertificatesOnSingleDeviceNotSupported => "Multiple client certificates on single device not supported";

      public static string MultipleServerCertificatesOnSingleDeviceNotSupported => "Multiple server certificates on single device not supported";

      public static string NoContactWithMyTelvonexWebServiceToVerifyCredentials => "No contact with MyTelvonex web service to verify credentials";

      public static string NoDoorSelected => "No door selected";

      public static string RemovingScheduleConfiguration => "Removing schedule configuration";

      public static string RetrievingScheduleConfiguration => "Retrieving schedule configuration";

      public static string RetrievingSmtpServers => "Retrieving SMTP servers";

      public static string SecureAccessSessionExpired => "Secure access session expired";

      public static string StartDateMustBeBeforeEndDate => "Start date must be before end date";

      public static string SystemHealthMonitoring => "System health monitoring";

      public static string TelvonexConnectSystemRemoved => "Telvonex Connect system removed";

      public static string TestSmtpServers => "Test SMTP servers";

      public static string ThankYouForYourFeedback => "Thank you for your feedback";

      public static string UpdatingMyTelvonexAccount => "Updating MyTelvonex account";

      public static string UpdatingScheduleConfiguration => "Updating schedule configuration";

      public static string UpdatingSmtpServers => "Updating SMTP servers";
   }
}
