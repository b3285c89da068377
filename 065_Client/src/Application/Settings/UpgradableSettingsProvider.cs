/*
 * Stores .NET application settings as XML in a user.config file kept per product version, and
 * carries user-scoped values over from earlier versions. Reads go from GetPropertyValues to
 * GetValue, which looks a setting up either in the user document or in the executable's own config
 * file, depending on its scope. Writes go from SetPropertyValues to SetValue, which edits the user
 * document in memory; the public overload then saves it. Upgrade and GetPreviousVersion pick the
 * newest earlier version folder whose user.config holds the section, then fall back to older
 * folder formats. Both documents are loaded lazily under syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.Versioning;
using System.Collections.Specialized;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Xml.XPath;
using System.Globalization;
using System.Security;
using System.IO;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.FileSystem;
using Telvonex.Core.Logging;
using CA.Core.IO;

namespace Client.Application.Settings
{
	/// <summary>
	/// Settings provider that also implements the upgrade, reset and previous-version calls used by
	/// ApplicationSettingsBase.
	/// </summary>
	public class UpgradableSettingsProvider : SettingsProvider, IApplicationSettingsProvider
	{
		private static readonly string SettingsRoot = "configuration";

		private static readonly string UserSettings = "userSettings";

		private static readonly string ApplicationSettings = "applicationSettings";

		/// <summary>
		/// File name used both for the current version's file and when probing earlier version
		/// folders.
		/// </summary>
		private static readonly string SettingsFileName = "user.config";

		private readonly IProductInformation productInformation;

		private readonly ILocations locations;

		/// <summary>
		/// Guards lazy loading of the two documents and edits to the user document.
		/// </summary>
		private readonly object syncRoot = new object();

		/// <summary>
		/// Static, so every provider instance shares one loaded user document, while syncRoot
		/// belongs to each instance.
		/// </summary>
		private static XmlDocument userconfigXML = null;

		private XmlDocument appconfigXML = null;

		public UpgradableSettingsProvider(IProductInformation productInformation, ILocations locations)
		{
			this.productInformation = productInformation;
			this.locations = locations;
		}

		/// <summary>
		/// Returns a fixed name whatever name is passed to Initialize.
		/// </summary>
		public override string Name
		{
			get
			{
				return "LocalFileSettingsProvider";
			}
		}

		public override string ApplicationName
		{
			get
			{
				return productInformation.ProductName;
			}

			// Assignments are ignored; the name always comes from productInformation.
			set
			{
			}
		}

		/// <summary>
		/// Loads the current version's user.config on first use or when the cached document is
		/// empty. LoadDocument returns an empty document instead of null on failure, so the empty
		/// InnerXml check is what detects a failed load. A file without a configuration root is
		/// replaced as well.
		/// </summary>
		private XmlDocument UserconfigXML
		{
			get
			{
				lock (syncRoot)
				{
					if (userconfigXML == null || string.IsNullOrEmpty(userconfigXML.InnerXml))
					{
						userconfigXML = LoadDocument(GetCurrentWinUserLocalSettingsFilePathCurrentVersion(SettingsFileName));

						if (userconfigXML == null || string.IsNullOrEmpty(userconfigXML.InnerXml) || userconfigXML.SelectSingleNode(SettingsRoot) == null)
						{
							// Builds an in-memory document with a declaration and an empty
							// configuration root, so that later XPath lookups and
							// EnsureElementExists have a parent to work under; nothing is written
							// until a save.
							XmlDocument doc = new XmlDocument();
							XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", string.Empty);
							doc.AppendChild(xmldecl);
							XmlNode settings = null;
							settings = doc.CreateNode(XmlNodeType.Element, SettingsRoot, string.Empty);
							doc.AppendChild(settings);

							Log.Info("Default values will be used as it was impossible to read settings file.");
							userconfigXML = doc;
						}
					}
				}

				return userconfigXML;
			}
		}

		/// <summary>
		/// Loads the executable's configuration file (ConfigurationUserLevel.None) for
		/// application-scoped settings. Unlike the user document, the root element is not checked
		/// here.
		/// </summary>
		private XmlDocument AppconfigXML
		{
			get
			{
				lock (syncRoot)
				{
					if (appconfigXML == null || string.IsNullOrEmpty(appconfigXML.InnerXml))
					{
						appconfigXML = LoadDocument(System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath);

						if (appconfigXML == null || string.IsNullOrEmpty(appconfigXML.InnerXml))
						{
							XmlDocument doc = new XmlDocument();
							XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", string.Empty);
							doc.AppendChild(xmldecl);
							XmlNode settings = null;
							settings = doc.CreateNode(XmlNodeType.Element, SettingsRoot, string.Empty);
							doc.AppendChild(settings);

							Log.Info("Default values will be used as it was impossible to read settings file.");
							appconfigXML = doc;
						}
					}
				}

				return appconfigXML;
			}
		}

		/// <summary>
		/// Older settings location; GetPreviousSettingsDirectories scans two directory levels below
		/// it for version-named folders.
		/// </summary>
		private static string CurrentWinUserLocalSettingsFolderPathOldStyle
		{
			get { return Path.Combine(PathUtilities.GetCurrentUserApplicationDataLocalSettings(), "Example_Vendor"); }
		}

		/// <summary>
		/// Older settings location under a previous product name; scanned for version folders and
		/// removed whole by DeleteOldVersions.
		/// </summary>
		private static string CurrentWinUserLocalSettingsFolderPathOldName
		{
			get { return Path.Combine(PathUtilities.GetCurrentUserApplicationDataLocalSettings(), "Example Vendor", "Example Device Manager"); }
		}

		public override void Initialize(string name, NameValueCollection config)
		{
			// Passes the fixed Name rather than the name argument.
			base.Initialize( Name, config );
		}

		public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
		{
			// The public path always saves to disk after applying values; Upgrade uses the private
			// overload with saving turned off.
			SetPropertyValues(context, collection, true);
		}

		/// <summary>
		/// Deletes every earlier-version folder that GetPreviousSettingsDirectories accepts for
		/// this section, then the folder under the old product name. A failure is logged and the
		/// remaining folders are still processed.
		/// </summary>
		public void DeleteOldVersions(SettingsContext context)
		{
			string sectionName = GetSectionName(context);

			foreach (KeyValuePair<SoftwareVersion, string> previousSetting in GetPreviousSettingsDirectories(sectionName))
			{
				try
				{
					Directory.Delete(previousSetting.Value, true);
				}
				catch (IOException ex)
				{
					Log.Error("Unable to delete old settings {0}", ex.Message);
				}
				catch (UnauthorizedAccessException ex)
				{
					Log.Error("Unable to delete old settings {0}", ex.Message);
				}
			}

			// Delete the settings folder with the old name
			try
			{
				System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(CurrentWinUserLocalSettingsFolderPathOldName);
				if (dirInfo.Exists)
				{
					Directory.Delete(dirInfo.FullName, true);
				}
			}
			catch (IOException ex)
			{
				Log.Error("Unable to delete old settings {0}", ex.Message);
			}
			catch (UnauthorizedAccessException ex)
			{
				Log.Error("Unable to delete old settings {0}", ex.Message);
			}
		}

		/// <summary>
		/// Each returned value is marked not dirty and carries only the serialized string, so the
		/// base class deserializes it on demand.
		/// </summary>
		public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
		{
			string sectionName = GetSectionName(context);
			SettingsPropertyValueCollection returnCollection = new SettingsPropertyValueCollection();

			foreach (SettingsProperty property in collection)
			{
				SettingsPropertyValue value = new SettingsPropertyValue(property);
				value.IsDirty = false;
				value.SerializedValue = GetValue(property, sectionName);
				returnCollection.Add(value);
			}

			return returnCollection;
		}

		/// <summary>
		/// Folder of a prior format, named with the full version string.
		/// </summary>
		public string GetCoreUserAppSettingsFolderPathCustomVersion(SoftwareVersion version)
		{
			return Path.Combine(locations.CustomVersionedProductDataPath(version.ToString()), "CoreUserSettings");
		}

		public string GetUserAppSettingsFolderPathCustomVersion(SoftwareVersion version)
		{
			string extractedVersion = version.Version.Major.ToString(CultureInfo.InvariantCulture) + "." +
                version.Version.Minor.ToString(CultureInfo.InvariantCulture) + "." + version.Version.Build.ToString(CultureInfo.InvariantCulture);

			return Path.Combine(locations.CustomVersionedProductDataPath(extractedVersion), "UserSettings");
		}

		/// <summary>
		/// Tries sources in order: the newest accepted earlier user.config, then the newest file in
		/// that version's UserSettings folder, then the newest file in its CoreUserSettings folder.
		/// The first source that gives a value wins.
		/// </summary>
		public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property)
		{
			SettingsPropertyValue returnValue = null;
			// When no earlier version qualifies, this is a default pair with a null version and a
			// null path, so both lookups below are skipped.
			KeyValuePair<SoftwareVersion, string> previousSettingsFile = GetPreviousSettingsFilePath(GetSectionName(context));
			string filePath =  previousSettingsFile.Value;
			SoftwareVersion version = previousSettingsFile.Key;

			SettingsPropertyCollection properties = new SettingsPropertyCollection();
			properties.Add(property);
			SettingsPropertyValueCollection spc = new SettingsPropertyValueCollection();

			if (filePath != null)
			{
				spc = GetUserSettingValuesFromFile(filePath, GetSectionName(context), properties, spc);
				// The collection indexer yields null when the file had no entry for this name,
				// which lets the next fallback run.
				returnValue = spc[property.Name];
			}

			// Bug in settings caused settings not to be backed up and restored correctly, TFS title 33770
			// Attempt to restore settings from user_FQFN folder if no values are found in the old-style folder
			string fileInFolder = version != null ? GetLatestUsedFileInFolderPath(GetUserAppSettingsFolderPathCustomVersion(version)) : null;
			// The later sources are tried only while nothing has been found yet.
			if (returnValue == null && fileInFolder != null)
			{
				spc = GetUserSettingValuesFromOldSettingsFile(fileInFolder, properties, spc);
				returnValue = spc[property.Name];
			}

			// Bug in settings caused settings not to be backed up and restored correctly, TFS title 33770
			// Attempt to restore settings from CoreUserSettings folder if no values are found in the old-style folder
			string fileInFolder2 = version != null ? GetLatestUsedFileInFolderPath(GetCoreUserAppSettingsFolderPathCustomVersion(version)) : null;
			if (returnValue == null && fileInFolder2 != null)
			{
				spc = GetUserSettingValuesFromOldSettingsFile(fileInFolder2, properties, spc);
				returnValue = spc[property.Name];
			}

			// With no earlier value anywhere, an empty value with a null PropertyValue is returned
			// instead of null.
			if (returnValue == null)
			{
				returnValue = new SettingsPropertyValue(property);
				returnValue.PropertyValue = null;
			}

			return returnValue;
		}

		/// <summary>
		/// Removes this section from the in-memory user document only; the change reaches disk at
		/// the next saving call to SetPropertyValues.
		/// </summary>
		public void Reset(SettingsContext context)
		{
			lock (syncRoot)
			{
				string settingsGroup = UserSettings;
				try
				{
					XmlNode settingsSection = UserconfigXML.SelectSingleNode(SettingsRoot + "/" + settingsGroup + "/" + GetSectionName(context));

					if (settingsSection != null)
					{
						XmlNode parent = UserconfigXML.SelectSingleNode(SettingsRoot + "/" + settingsGroup);
						// Removes the section only if it is a direct child of
						// configuration/userSettings; otherwise nothing is changed.
						if (parent != null && settingsSection.ParentNode == parent)
						{
							parent.RemoveChild(settingsSection);
						}
						else
						{
							Log.Error("Settings will not be reseted becauese of malformed application settings file.");
						}
					}
				}
				catch (XPathException ex)
				{
					Log.Error("Failed to reset application settings file. {0}", ex.Message);
				}
			}
		}

		/// <summary>
		/// Copies user-scoped values from the newest accepted earlier version into the current user
		/// document without saving it.
		/// </summary>
		public void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
		{
			// Only upgrade if there is data to  upgrade  
			if (properties.Count > 0)
			{
				SettingsPropertyCollection scColl = new SettingsPropertyCollection();
				foreach (SettingsProperty sp in properties)
				{
					// Only user-scoped settings take part, and only those not marked with
					// NoSettingsVersionUpgradeAttribute.
					if (IsUserSetting(sp))
					{
						if ((sp.Attributes[typeof(NoSettingsVersionUpgradeAttribute)] as NoSettingsVersionUpgradeAttribute) == null)
						{
							scColl.Add(sp);
						}
					}
				}

				KeyValuePair<SoftwareVersion, string> previousSettingsFile = GetPreviousSettingsFilePath(GetSectionName(context));
				string filePath = previousSettingsFile.Value;
				SoftwareVersion version = previousSettingsFile.Key;

				// First try to find settings in settings folder for previous version
				if (filePath != null && version != null)
				{
					// Values from the earlier user.config are read first. Both readers skip names
					// already in spc, so these values take precedence over the folder-file values
					// merged in below.
					SettingsPropertyValueCollection spc = new SettingsPropertyValueCollection();
					spc = GetUserSettingValuesFromFile(filePath, GetSectionName(context), scColl, spc);
					SetPropertyValues(context, spc, false);

					// Bug in settings caused settings not to be backed up and restored correctly, TFS title 33770
					// Then attempt to restore settings from user_FQFN folder
					string fileInFolder = GetLatestUsedFileInFolderPath(GetUserAppSettingsFolderPathCustomVersion(version));
					if (fileInFolder != null)
					{
						spc = GetUserSettingValuesFromOldSettingsFile(fileInFolder, scColl, spc);
					}
					// Applies the combined collection; the values already applied above are
					// written again with the same content.
					SetPropertyValues(context, spc, false);
				}
			}
		}

		/// <summary>
		/// Reads each requested property from a configuration-format file into spc, marking the
		/// values dirty so they are written when applied. A setting is taken only when its first
		/// child is a value element and it carries a serializeAs attribute. An XPath error stops
		/// the loop and returns whatever was collected so far.
		/// </summary>
		private static SettingsPropertyValueCollection GetUserSettingValuesFromFile(string filePath, string sectionName, SettingsPropertyCollection properties, SettingsPropertyValueCollection spc)
		{
			XmlDocument settingsXml = LoadDocument(filePath);
			// First test if settings file found
			if (settingsXml != null)
			{
				// Test all settings and retrieve values if found
				foreach (SettingsProperty setting in properties)
				{
					try
					{
						// Find node for setting in XML structure
						XmlNode node = settingsXml.SelectSingleNode(SettingsRoot + "/" + UserSettings + "/" + sectionName +
																	"/setting[@name='" + XmlConvert.EncodeLocalName(setting.Name) + "']");

						// Check if node valid and contains data
						if (node != null)
						{
							XmlNode value = node.FirstChild;
							if (value != null && String.Equals("value", value.LocalName, StringComparison.Ordinal))
							{
								SettingsPropertyValue spv = new SettingsPropertyValue(setting);
								// Serialization type found, (string or Xml)
								if (node.Attributes.GetNamedItem("serializeAs") is XmlNode serializeAs)
								{
									// StringToSerializeAs returns only Xml or String, so exactly
									// one of these branches runs; Xml keeps the inner markup,
									// String the plain text.
									if (StringToSerializeAs(serializeAs.Value) == SettingsSerializeAs.Xml)
									{
										spv.SerializedValue = value.InnerXml;
										spv.Property.SerializeAs = SettingsSerializeAs.Xml;
									}
									else if (StringToSerializeAs(serializeAs.Value) == SettingsSerializeAs.String)
									{
										spv.SerializedValue = value.InnerText;
										spv.Property.SerializeAs = SettingsSerializeAs.String;
									}

									spv.IsDirty = true;
									// Names already present are not overwritten, so the first
									// source merged into spc wins.
									if (spc[spv.Name] == null)
									{
										spc.Add(spv);
									}
								}
								else
								{
									Log.Error("Old application settings file is misformed. failed to update setting. {0}", setting.Name);
								}
							}
						}
					}
					catch (XPathException ex)
					{
						Log.Error("Application settings file is misformed. Unable to read file. {0}", ex.Message);
						return spc;
					}
				}
			}
			
			return spc;
		}

		/// <summary>
		/// Gets settings from an old version where xml nodes were named version independent.
		/// </summary>
		/// <param name="filePath">Path to settings file.</param>
		/// <param name="properties">The properties to find in file.</param>
		/// <param name="spc">The value collection.</param>
		/// <returns>The found values.</returns>
		private static SettingsPropertyValueCollection GetUserSettingValuesFromOldSettingsFile(string filePath, SettingsPropertyCollection properties, SettingsPropertyValueCollection spc)
		{
			XmlDocument settingsXml = LoadDocument(filePath);

			// First test if settings file found
			if (settingsXml != null)
			{
				// Test all settings and retrieve values if found
				foreach (SettingsProperty setting in properties)
				{
					// The older format has a UserSettings root whose child elements are named
					// after the encoded property name.
					SettingsPropertyValue spv = new SettingsPropertyValue(setting);
					XmlNode node;
					try
					{
						// Find node for setting in XML structure
						node = settingsXml.SelectSingleNode("UserSettings/" + XmlConvert.EncodeLocalName(setting.Name));

						// Attempt to restore old transferred settings
						if (node == null && String.Equals(setting.Name, "SnapshotPath", StringComparison.Ordinal))
						{
							// SnapshotPath was stored under the name SnapshotFolder in this
							// format, so that element is used when the new name is absent.
							node = settingsXml.SelectSingleNode("UserSettings/" + XmlConvert.EncodeLocalName("SnapshotFolder"));
						}
					}
					catch (XPathException ex)
					{
						Log.Error("Application settings file is misformed. Unable to read file. {0}", ex.Message);
						return spc;
					}

					// Check if node valid and contains data
					if (node != null)
					{
						// Serialization type found, (string or Xml)
						if (node.FirstChild is XmlElement)
						{
							spv.Property.SerializeAs = SettingsSerializeAs.Xml;
							spv.SerializedValue = node.InnerXml;
						}
						else
						{
							spv.Property.SerializeAs = SettingsSerializeAs.String;
							// Check if valid format
							if (String.Equals(spv.Name, "PlaybackBuffer", StringComparison.Ordinal))
							{
								// An integer buffer value is taken as seconds and turned into
								// TimeSpan text, for example "30" becomes "00:00:30"; a value that
								// is not an integer is copied as it is.
								if (int.TryParse(node.InnerText, NumberStyles.Integer, CultureInfo.InvariantCulture, out int playBackBuffer))
								{
									TimeSpan ts = TimeSpan.FromSeconds(playBackBuffer);
									spv.SerializedValue = ts.ToString();
								}
								else
								{
									spv.SerializedValue = node.InnerText;
								}
							}
							else
							{
								spv.SerializedValue = node.InnerText;
							}
						}
						spv.IsDirty = true;
						if (spc[spv.Name] == null)
						{
							spc.Add(spv);
						}
					}
				}
			}

			return spc;
		}
		/// <summary>
		/// Picks the highest version among the accepted earlier folders and returns it with the
		/// path to its user.config; returns a default pair with null key and value when there is
		/// none.
		/// </summary>
		private KeyValuePair<SoftwareVersion, string> GetPreviousSettingsFilePath(string sectionName)
		{
			var prevSettingsFiles = GetPreviousSettingsDirectories(sectionName);

			if (prevSettingsFiles.Any())
			{
				KeyValuePair<SoftwareVersion, string> newestVersion = prevSettingsFiles.OrderByDescending(entry => entry.Key).First();
				return new KeyValuePair<SoftwareVersion, string>(newestVersion.Key, Path.Combine(newestVersion.Value, SettingsFileName));
			}

			return new KeyValuePair<SoftwareVersion, string>();
		}

		/// <summary>
		/// Gathers version-named folders from three roots: the current settings folder, each
		/// subfolder of the old-style folder, and the old-name folder. It then keeps only those
		/// that FilterPaths accepts.
		/// </summary>
		private Dictionary<SoftwareVersion, string> GetPreviousSettingsDirectories(string sectionName)
		{
			string currentSettingsFolderPath = locations.CurrentWinUserLocalSettingsFolderPath;
			string parentFolder = CurrentWinUserLocalSettingsFolderPathOldStyle;
			string grandParentFolder = CurrentWinUserLocalSettingsFolderPathOldName;

			DirectoryInfo currentSettingsDirectory = null;
			DirectoryInfo parentSettingsDirectory = null;
			DirectoryInfo grandParentSettingsDirectory = null;

			// A null path or invalid characters leave all three directories null, so the result is
			// empty.
			if (currentSettingsFolderPath == null || currentSettingsFolderPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
			{
				Log.Error("Malformed settings path: {0}.", currentSettingsFolderPath);
			}
			else
			{
				try
				{
					currentSettingsDirectory = new DirectoryInfo(currentSettingsFolderPath);
					parentSettingsDirectory = new DirectoryInfo(parentFolder);
					grandParentSettingsDirectory = new DirectoryInfo(grandParentFolder);
				}
				catch (SecurityException ex)
				{
					Log.Error("No permission to the settings path. {0}", ex.Message);
				}
				catch (PathTooLongException ex)
				{
					Log.Error("Path too long to settings path. {0}", ex.Message);
				}
			}

			Dictionary<SoftwareVersion, string> dir = new Dictionary<SoftwareVersion, string>();
			// The order of these scans matters: the first folder found for a version is kept, so
			// the current location takes precedence over the two older ones.
			if (currentSettingsDirectory != null && currentSettingsDirectory.Exists)
			{
				AddPreviousSettingsPathsFromDirectory(currentSettingsDirectory, dir);
			}

			if (parentSettingsDirectory != null && parentSettingsDirectory.Exists)
			{
				DirectoryInfo[] dirInfos = parentSettingsDirectory.GetDirectories();
				foreach (DirectoryInfo dirInfo in dirInfos)
				{
					AddPreviousSettingsPathsFromDirectory(dirInfo, dir);
				}
			}
			if (grandParentSettingsDirectory != null && grandParentSettingsDirectory.Exists)
			{
				AddPreviousSettingsPathsFromDirectory(grandParentSettingsDirectory, dir);
			}

			return FilterPaths(dir, sectionName);
		}

		/// <summary>
		/// Keeps entries whose user.config contains the section and whose version
		/// UpgradableSettingHelperUtility.IsUpgradingToNewerVersion accepts against the running
		/// product version.
		/// </summary>
		private Dictionary<SoftwareVersion, string> FilterPaths(Dictionary<SoftwareVersion, string> dir, string sectionName)
		{
			SoftwareVersion currentVersion = new SoftwareVersion(productInformation.ProductVersion);
			return dir.Where(entry => IsValidSettingsFile(entry.Value, sectionName))
					.Where(entry => UpgradableSettingHelperUtility.IsUpgradingToNewerVersion(entry.Key, currentVersion))
					.ToDictionary(entry => entry.Key, entry => entry.Value);
		}

		private static bool IsValidSettingsFile(string path, string sectionName)
		{
			// A missing or unreadable file loads as an empty document, so the lookup finds nothing
			// and the folder is rejected.
			XmlDocument settingsXml = LoadDocument(Path.Combine(path, SettingsFileName));
			XmlNode sectionNode = settingsXml.SelectSingleNode(SettingsRoot + "/" + UserSettings + "/" + sectionName);

			Log.Debug(() => $"Config file {path} valid: {sectionNode != null}");

			return sectionNode != null;
		}

		/// <summary>
		/// Each subfolder name is parsed as a version; names that do not parse, such as "logs", are
		/// skipped, and a version already present is not replaced.
		/// </summary>
		private static void AddPreviousSettingsPathsFromDirectory(DirectoryInfo dirInfo, Dictionary<SoftwareVersion, string> settingsPaths)
		{
			DirectoryInfo[] dirInfos = dirInfo.GetDirectories();
			foreach (DirectoryInfo dir in dirInfos)
			{
				SoftwareVersion version = new SoftwareVersion(dir.Name);
				if ( version.IsVersionValid && !settingsPaths.ContainsKey(version) )
				{
					settingsPaths.Add(version, dir.FullName);
				}
			}
		}

		/// <summary>
		/// Returns the full path of the most recently written entry in the folder, which can be a
		/// subfolder as well as a file. Returns null for an invalid path, an empty or missing
		/// folder, or a logged error.
		/// </summary>
		private static string GetLatestUsedFileInFolderPath(string folderPath)
		{
			if ( folderPath == null || folderPath.IndexOfAny( Path.GetInvalidPathChars()) >= 0)
			{
				Log.Error("Invalid folder path: {0}", folderPath);
				return null;
			}

			try
			{
				var dirInfo = new System.IO.DirectoryInfo(folderPath);
				List<FileSystemInfo> fileSystemInfos = dirInfo.GetFileSystemInfos().ToList();
				if (fileSystemInfos.Any())
				{
					SortByLastWriteTime(fileSystemInfos);
					return fileSystemInfos.First().FullName;
				}
			}
			catch (SecurityException exception)
			{
				Log.Error("Could not find file path, {0}", exception);
			}
			catch (PathTooLongException exception)
			{
				Log.Error("Could not find file path, {0}", exception);
			}
			catch (DirectoryNotFoundException exception)
			{
				// This section deals with ClearSettingsFolder not removing files if they are being used.
				Log.Trace("Could not find file path, {0}", exception);
			}

			return null;
		}

		private static void SortByLastWriteTime(List<FileSystemInfo> fileSystemInfos)
		{
			try
			{
				// Comparing f2 to f1 sorts newest first. If reading times fails, the list is left
				// in whatever order it reached.
				Comparison<FileSystemInfo> comparison = (f1, f2) => f2.LastWriteTime.CompareTo(f1.LastWriteTime);
				fileSystemInfos.Sort(comparison);
			}
			catch (PlatformNotSupportedException exception)
			{
				Log.Warn("Could not sort by last write time, {0}", exception);
			}
			catch (IOException exception)
			{
				Log.Warn("Could not sort by last write time, {0}", exception);
			}
		}

		/// <summary>
		/// Builds the XML section name from the settings group and optional settings key, for
		/// example group "App.Settings" and key "Main" give "App.Settings.Main". The name is then
		/// encoded to a valid XML name, so a space becomes _x0020_. Throws when the context has no
		/// group name.
		/// </summary>
		private static string GetSectionName(SettingsContext context)
		{
			string sectionName = null;

			string settingsClass = (string) context["GroupName"];
			string settingsKey = (string) context["SettingsKey"];

			if (settingsClass != null)
			{
				sectionName = settingsClass;
				if (!string.IsNullOrEmpty(settingsKey))
				{
					sectionName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", sectionName, settingsKey);
				}
			}
			if (sectionName == null)
			{
				throw new InvalidOperationException("No section name could be evaluated.");
			}

			return XmlConvert.EncodeLocalName(sectionName);
		}

		/// <summary>
		/// Applies every value to the in-memory user document and, when saveToFile is true, writes
		/// it to the current version's user.config. A failed save is logged and not raised to the
		/// caller.
		/// </summary>
		private void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection, bool saveToFile)
		{
			string sectionName = GetSectionName(context);

			foreach (SettingsPropertyValue propVal in collection)
			{
				SetValue(propVal, sectionName);
			}

			if (saveToFile)
			{
				lock (syncRoot)
				{
					try
					{
						UserconfigXML.Save(GetCurrentWinUserLocalSettingsFilePathCurrentVersion(SettingsFileName));
					}
					catch (Exception e) when (e.IsNotFatal())
					{
						Log.Error("Unable to save settings. {0}", e.Message);
					}
				}
			}
		}

		/// <summary>
		/// Never returns null: an invalid path or a load failure gives an empty document, which
		/// callers detect by its empty InnerXml or by lookups that find nothing.
		/// </summary>
		private static XmlDocument LoadDocument(string path)
		{
			XmlDocument doc = new XmlDocument();

			if (!FileUtilities.IsValidFilePath(path))
			{
				Log.Info("Unable to load settings because the path {0} is invalid", path);
				return doc;
			}

			try
			{
				doc.Load(path);
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Info("Unable to load settings {0}", e.Message);
			}

			return doc;
		}

		private string GetCurrentWinUserLocalSettingsFilePathCurrentVersion(string fileName)
		{
			return Path.Combine(locations.CurrentWinUserLocalSettingsFolderPathWithVersionNumber, fileName);
		}

		/// <summary>
		/// User-scoped settings are read from the user document and all others from the
		/// executable's config. A missing setting node falls back to the property's default or to
		/// the empty string. A node that exists but has no child yields the empty string rather
		/// than the default.
		/// </summary>
		private string GetValue(SettingsProperty setting, string sectionName)
		{
			string returnValue = string.Empty;
			XmlNode node = null;
			XmlDocument xmlDoc;
			string settingsGroup;

			// Determine if local setting or application setting 
			if (IsUserSetting(setting))
			{
				xmlDoc = UserconfigXML;
				settingsGroup = UserSettings;
			}
			else
			{
				xmlDoc = AppconfigXML;
				settingsGroup = ApplicationSettings;
			}

			// Find node for setting in XML structure
			try
			{
				node = xmlDoc.SelectSingleNode(SettingsRoot + "/" + settingsGroup + "/" + sectionName + "/setting[@name='" + XmlConvert.EncodeLocalName(setting.Name) + "']");
			}
			catch (XPathException ex)
			{
				Log.Error("Application settings file seems missformed. Unable to get value {0}", ex.Message);
			}

			// Check if node valid and contains data
			if (node != null)
			{
				XmlNode serealizedValueNode = node.FirstChild;
				if (serealizedValueNode != null)
				{
					XmlNode serializeAs = node.Attributes.GetNamedItem("serializeAs");
					if (serializeAs != null)
					{
						// Serialization type found, (string or Xml)
						if (StringToSerializeAs(serializeAs.Value) == SettingsSerializeAs.Xml)
						{
							returnValue = serealizedValueNode.InnerXml;
						}
						else if (StringToSerializeAs(serializeAs.Value) == SettingsSerializeAs.String)
						{
							returnValue = serealizedValueNode.InnerText;
						}
					}
				}
			}

			// Not found, then fallback to default value
			if (node == null || returnValue == null)
			{
				if (setting.DefaultValue != null)
				{
					returnValue = setting.DefaultValue.ToString();
				}
				else
				{
					returnValue = string.Empty;
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Writes only user-scoped settings. An existing value node is updated in place. Otherwise
		/// the userSettings and section elements are created as needed, a setting element with name
		/// and serializeAs attributes is built when absent, and a new value element is added. An
		/// XPath error leaves the document unchanged.
		/// </summary>
		private void SetValue(SettingsPropertyValue propVal, string sectionName)
		{
			XmlElement userElement = null;
			XmlElement sectionElement = null;

			if (propVal == null)
			{
				return;
			}

			// Store settings only under user scope
			if (!IsUserSetting(propVal.Property))
			{
				return;
			}

			XmlNode settingNode;

			string settingsGroup = UserSettings;
			XmlDocument xmlDoc = UserconfigXML;

			// Check if setting exists
			try
			{
				settingNode = xmlDoc.SelectSingleNode(SettingsRoot + "/" + settingsGroup + "/" + sectionName +
													  "/setting[@name='" + XmlConvert.EncodeLocalName(propVal.Name) + "']");
			
				var valueNode = xmlDoc.SelectSingleNode(SettingsRoot + "/" + settingsGroup + "/" + sectionName +
													  "/setting[@name='" + XmlConvert.EncodeLocalName(propVal.Name) + "']/value");
				// Value found, setting exists
				if (valueNode != null)
				{
					if (propVal.Property.SerializeAs == SettingsSerializeAs.Xml)
					{
						// XML values have their declaration removed first, because a declaration
						// cannot appear inside the value element.
						valueNode.InnerXml = RemoveXmlHeader(propVal.SerializedValue.ToString());
					}
					else
					{
						valueNode.InnerText = propVal.SerializedValue.ToString();
					}
					return;
				}
			}
			catch (XPathException ex)
			{
				Log.Error("Unable to set value {0} due to likely faulty application settings file:", ex.Message);
				return;
			}

			// No setting found, create new one

			// Create settings and section parent if not yet created
			userElement = EnsureElementExists(userElement, settingsGroup, SettingsRoot);
			sectionElement = EnsureElementExists(sectionElement, sectionName, SettingsRoot + "/" + settingsGroup);

			if (sectionElement == null)
			{
				return;
			}

			if (settingNode == null)
			{
				// Create setting node
				settingNode = xmlDoc.CreateElement("setting");
				XmlNode attribName = xmlDoc.CreateNode(XmlNodeType.Attribute, "name", null);
				attribName.Value = XmlConvert.EncodeLocalName(propVal.Name);
				if (settingNode.Attributes == null)
				{
					Log.Error($"Failed to set value {propVal} in {sectionName}, property settingNode.Attributes is null");
					return;
				}
				settingNode.Attributes.SetNamedItem(attribName);
				XmlNode attribSerializeAs = xmlDoc.CreateNode(XmlNodeType.Attribute, "serializeAs", null);
				attribSerializeAs.Value = SerializeAsToString(propVal.Property.SerializeAs);
				settingNode.Attributes.SetNamedItem(attribSerializeAs);
			}

			// Create value node
			XmlElement newValueNode = xmlDoc.CreateElement("value");
			if (propVal.Property.SerializeAs == SettingsSerializeAs.Xml)
			{
				newValueNode.InnerXml = RemoveXmlHeader(propVal.SerializedValue.ToString());
			}
			else
			{
				newValueNode.InnerText = propVal.SerializedValue.ToString();
			}
			// When the setting element already existed without a value, the new value goes into
			// it, and the append below moves that element to the end of the section.
			settingNode.AppendChild(newValueNode);

			// Insert setting in XMLs structure
			sectionElement.AppendChild(settingNode);
		}

		/// <summary>
		/// Parses the string and drops any XML declaration, for example "&lt;?xml
		/// version=\"1.0\"?&gt;&lt;a/&gt;" becomes "&lt;a/&gt;". Input that does not parse as XML,
		/// such as plain text, is returned unchanged.
		/// </summary>
		private static string RemoveXmlHeader(string documentString)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(documentString);
				foreach (XmlNode node in doc.ChildNodes)
				{
					if (node.NodeType == XmlNodeType.XmlDeclaration)
					{
						doc.RemoveChild(node);
					}
				}
				return doc.InnerXml.ToString(CultureInfo.InvariantCulture);
			}
			catch (XmlException)
			{
				return documentString;
			}
		}

		/// <summary>
		/// Only Xml maps to "Xml"; String, ProviderSpecific and any other value are written as
		/// "String".
		/// </summary>
		private static string SerializeAsToString(SettingsSerializeAs settingsSerializeAs)
		{
			string str = "String";
			switch (settingsSerializeAs)
			{
				case SettingsSerializeAs.Xml:
					str = "Xml";
					break;
				case SettingsSerializeAs.String:
				case SettingsSerializeAs.ProviderSpecific:
				default:
					str = "String";
					break;
			}
			return str;
		}

		/// <summary>
		/// Matches "Xml" without regard to case; any other text, including null, counts as String.
		/// </summary>
		private static SettingsSerializeAs StringToSerializeAs(string str)
		{
			if (string.Equals(str, "Xml", StringComparison.OrdinalIgnoreCase))
			{
				return SettingsSerializeAs.Xml;
			}
			return SettingsSerializeAs.String;
		}

		/// <summary>
		/// Makes sure an element exists under the parent XPath and returns it.
		/// </summary>
		/// <returns>Returns null if failure occurs while trying to create element, otherwise the element.</returns>
		private XmlElement EnsureElementExists(XmlElement element, string elementName, string parentXPath)
		{
			XmlElement returnElement = null;
			lock (syncRoot)
			{
				// Create settings parent if not yet created
				try
				{
					returnElement = (XmlElement)UserconfigXML.SelectSingleNode(parentXPath + "/" + elementName);

					if (returnElement == null)
					{
						returnElement = UserconfigXML.CreateElement(elementName);
						UserconfigXML.SelectSingleNode(parentXPath).AppendChild(returnElement);
					}
				}
				catch (XPathException ex)
				{
					Log.Error("Application settings file seems missformed. {0}", ex.Message);
					return null;
				}
			}
			return returnElement;
		}

		/// <summary>
		/// A property is user-scoped only when its attribute dictionary holds a
		/// UserScopedSettingAttribute; a null property counts as not user-scoped.
		/// </summary>
		private static bool IsUserSetting(SettingsProperty setting)
		{
			return setting != null && setting.Attributes[typeof(UserScopedSettingAttribute)] is UserScopedSettingAttribute;
		}
	}
}
