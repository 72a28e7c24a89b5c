/*
 * Moves user settings from older shared-preference XML files into the app's current preference
 * file. It first calls MigrationHelper, then lists DataDir/shared_prefs. It stops if the target
 * file already exists, and otherwise parses each file, keeping only files that contain a
 * session-related key. The candidate with the latest SessionExpiresOn is copied key by key with
 * PutString, and the user settings are then reloaded. Any exception during migration is reported
 * and every file in shared_prefs is deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Java.IO;
using File = Java.IO.File;

namespace JalneTia
{
	public class MonoDroidMigrationService : IMigrationService
	{
		MainActivity _mainActivity;

		/// <summary>
		/// A file qualifies when any single element's name attribute matches one of these; it does
		/// not need all three.
		/// </summary>
		private readonly string[] minimumMellatraSharedPrefAttribute = new string[] { "LoginID", "SessionID", "SessionExpiresOn" };

		public MonoDroidMigrationService(MainActivity mainActivity)
		{
			_mainActivity = mainActivity;
		}

		public void MigrateSettingFiles()
		{
			MigrationHelper.MigrateSensitiveDataToSecureStorage();

			try
			{
				BeginMigrateSettingFiles();
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex);
				ServiceManager.Current.ExceptionService.SendExceptionInBackground(ex);

				// This deletes every file in shared_prefs, including ones that were read
				// successfully, so a failed migration leaves no old settings behind.
				ClearAllSharedPreferences();
			}
		}

		private void ClearAllSharedPreferences()
		{
			var fileNames = GetAllSharedPreferenceFileNames();
			if (fileNames == null || !fileNames.Any())
			{
				return;
			}

			foreach (var fileName in fileNames)
			{
				DeleteSharedPreference(fileName);
			}
		}

		/// <summary>
		/// Returns quietly when the directory or the file is missing, or when the name is a
		/// directory. Exceptions are reported and swallowed, so one failed delete does not stop the
		/// loop in ClearAllSharedPreferences.
		/// </summary>
		private void DeleteSharedPreference(string fileName)
		{
			try
			{
				// The SharedPreference file path
				var path = "shared_prefs";

				// My App Directory
				File androidFile = new File(_mainActivity.ApplicationInfo.DataDir, path);

				// Check if the file path exists
				if (!androidFile.Exists() || !androidFile.IsDirectory)
				{
					return;
				}

				// Load my SharedPreference file
				var completeFilePath = _mainActivity.ApplicationInfo.DataDir + "/" + path;
				File file = new File(completeFilePath, fileName);
				if (!file.Exists() || file.IsDirectory)
				{
					return;
				}

				// Delete the SharedPreference file
				file.Delete();
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex);
				ServiceManager.Current.ExceptionService.SendExceptionInBackground(ex);
			}
		}

		private void BeginMigrateSettingFiles()
		{
			var fileNames = GetAllSharedPreferenceFileNames();
			if (fileNames == null || !fileNames.Any())
			{
				return;
			}

			// Mellatra should only have one sharedPreference
			if (ContainsSharedPreferenceFile(fileNames))
			{
				return;
			}

			var qualifiedUserSettings = new List<Dictionary<string, string>>();
			foreach (var fileName in fileNames)
			{
				var userSetting = ReadPreferenceFile(fileName);
				if (userSetting is null)
				{
					continue;
				}

				qualifiedUserSettings.Add(userSetting);
			}

			if (!(qualifiedUserSettings.Any()))
			{
				return;
			}

			var upToDateUserSetting = GetUpToDateUserSettings(qualifiedUserSettings);
			if (upToDateUserSetting is null)
			{
				return;
			}

			ConstructNewSharedPreferences(upToDateUserSetting);

		}

		private bool ContainsSharedPreferenceFile(string[] fileNames)
		{
			string fullFileName = MainActivity.Instance.SharedPreferenceFileName + ".xml";
			return fileNames.Any(fileName => fileName.Equals(fullFileName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Every value is written as a string, whatever its type in the source XML, and each key is
		/// committed on its own.
		/// </summary>
		private void ConstructNewSharedPreferences(Dictionary<string, string> userSettings)
		{
			foreach (var key in userSettings.Keys)
			{
				if (key is null)
				{
					continue;
				}

				if (userSettings.TryGetValue(key, out var value))
				{
					SetAppSettings(key, value);
				}
			}

			AppContext.Current.ReloadUserSettings();
		}

		/// <summary>
		/// A single candidate is returned without checking SessionExpiresOn. With several
		/// candidates, those without the key are skipped, and null is returned if none has it. A
		/// value DateTime.TryParse cannot read becomes DateTime.MinValue, so it never replaces a
		/// parsed one. On a tie the earlier file in the listing order wins.
		/// </summary>
		private Dictionary<string, string> GetUpToDateUserSettings(List<Dictionary<string, string>> qualifiedUserSettings)
		{
			Dictionary<string, string> upToDateUserSetting = null;
			string upToDateSessionExpiresOn = null;

			if (qualifiedUserSettings.Count == 1)
			{
				return qualifiedUserSettings.FirstOrDefault();
			}

			string settingKey = nameof(AppSettingName.SessionExpiresOn);
			foreach (var userSetting in qualifiedUserSettings)
			{
				if (!userSetting.TryGetValue(settingKey, out var SessionExpiresOn))
				{
					continue;
				}

				if (upToDateSessionExpiresOn is null)
				{
					upToDateSessionExpiresOn = SessionExpiresOn;
					upToDateUserSetting = userSetting;

					continue;
				}

				DateTime.TryParse(SessionExpiresOn, out var date1);
				DateTime.TryParse(upToDateSessionExpiresOn, out var date2);
				if (date1 <= date2)
				{
					continue;
				}

				upToDateSessionExpiresOn = SessionExpiresOn;
				upToDateUserSetting = userSetting;
			}

			return upToDateUserSetting;
		}

		private bool IsMellatraUserSetting(XDocument xmlDocument)
		{
			return xmlDocument.Root.Descendants().Any(settingDescendant => settingDescendant.Attributes().Where(attr => attr.Name == "name").Any(name => minimumMellatraSharedPrefAttribute.Contains(name.Value)));
		}

		/// <summary>
		/// Files are loaded from DataDir/shared_prefs, the same directory
		/// GetAllSharedPreferenceFileNames lists.
		/// </summary>
		private XDocument GetXmlDocument(string settingFileSource)
		{
			return XDocument.Load(Path.Combine(_mainActivity.ApplicationInfo.DataDir, "shared_prefs", settingFileSource));
		}

		/// <summary>
		/// Duplicate names make Add throw, and ReadPreferenceFile then drops the whole file. Value
		/// is the element's "value" attribute when present, otherwise the element's text.
		/// </summary>
		private Dictionary<string, string> ConstructUserSettingDictionary(XDocument xmlDocument)
		{
			var setting = new Dictionary<string, string>();

			foreach (var settingDescendant in xmlDocument.Root.Descendants())
			{
				var nameAttribute = settingDescendant.Attributes().FirstOrDefault(attr => attr.Name == "name");
				if (nameAttribute is null)
				{
					continue;
				}

				setting.Add(nameAttribute.Value, settingDescendant.Attribute("value")?.Value ?? settingDescendant.Value);
			}

			return setting;
		}

		/// <summary>
		/// Any load, parse or duplicate-name error returns null, so the file is skipped instead of
		/// failing the whole migration.
		/// </summary>
		private Dictionary<string, string> ReadPreferenceFile(string settingFileSource)
		{
			try
			{
				var document = GetXmlDocument(settingFileSource);
				if (!IsMellatraUserSetting(document))
				{
					return null;
				}

				var setting = ConstructUserSettingDictionary(document);
				return setting;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns null when DataDir/shared_prefs is missing or not a directory; callers treat null
		/// and an empty array the same.
		/// </summary>
		private string[] GetAllSharedPreferenceFileNames()
		{
			// My SharedPreference directory
			var path = "shared_prefs";

			// My App Directory
			File androidFile = new File(_mainActivity.ApplicationInfo.DataDir, path);

			// Check if the file path exists
			if (!androidFile.Exists() || !androidFile.IsDirectory)
			{
				return null;
			}

			// List the SharedPreference files
			var allFileNames = androidFile.List();
			return allFileNames;
		}

		private void SetAppSettings(string key, string value)
		{
			var preferenceEditor = GetSettings().Edit();
			preferenceEditor.PutString(key, value);
			preferenceEditor.Commit();
		}

		private ISharedPreferences GetSettings()
		{
			// The name has no ".xml" here, while ContainsSharedPreferenceFile adds it to match the
			// on-disk file name.
			return _mainActivity.GetSharedPreferences(MainActivity.Instance.SharedPreferenceFileName, FileCreationMode.Private);
		}
	}
}
