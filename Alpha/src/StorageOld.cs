/*
 * Saves and loads serializable objects as name.dat files in internal storage and keeps
 * name_old.dat as a backup. Save writes name_tmp.dat first. It then turns the current main file
 * into the backup and renames the temp file to main. Load reads the main file, or the backup when
 * main is absent or forced. FixLoadingIssues moves the player and session files over from
 * Application.persistentDataPath.
 */
using System;
using System.IO;
using Hive;
using UnityEngine;
using Application=UnityEngine.Application;

public static class StorageOld
{
	private static IStorage _storage = new UStorage();

	public static void Save(ISerializable instance, string name)
	{
		var tempFileName = GetFileName(name, Postfix.Temp);
		var tempFile = _storage.CreateFile(tempFileName);
		// When the temp file cannot be created, Save stops before any existing file is touched.
		if (tempFile == null) return;

		var mainFileName = GetFileName(name, Postfix.None);
		var oldFileName = GetFileName(name, Postfix.Old);

		// Disposing the writer closes the temp stream before the files are renamed below.
		using (var writer = new BinaryWriter(tempFile))
		{
			instance.Serialize(writer);
		}

		// After two saves of "player", player.dat holds the newer data and player_old.dat the
		// previous data. Any earlier backup is deleted first.
		if (_storage.FileExist(mainFileName))
		{
			if (_storage.FileExist(oldFileName))
			{
				_storage.DeleteFile(oldFileName);
			}
			_storage.MoveFile(mainFileName, oldFileName);
		}

		_storage.MoveFile(tempFileName, mainFileName);
	}

    /// <summary>
    /// With forceOld the main file is skipped. This overload does not fall back to the backup when
    /// deserializing the main file fails; it returns false.
    /// </summary>
    public static bool Load(ISerializable instance, string name, bool forceOld, Action<Exception> onError = null)
    {
		Stream file = null;
		string fileName = null;
		
		if (!forceOld)
		{
			fileName = GetFileName(name, Postfix.None);
			if (_storage.FileExist(fileName))
			{
				file = _storage.OpenFile(fileName, FileMode.Open);
			}
		}

		if (file == null)
		{
			fileName = GetFileName(name, Postfix.Old);
			if (_storage.FileExist(fileName))
			{
				file = _storage.OpenFile(fileName, FileMode.Open);
			}
		}

		// No file at all counts as success and leaves the instance untouched, so callers keep
		// their defaults.
		if (file == null) return true;

		try
		{
	        using (var reader = new BinaryReader(file))
	        {
	            instance.Deserialize(reader);
	        }
			Debug.LogFormat("File '{0}' is loaded", fileName);
			return true;
		}
		catch (Exception e)
		{
			// A failed read is logged and reported to onError, and the method then returns false.
			Debug.LogErrorFormat("File '{0}' is corrupted. Take a look to the next message for more information", fileName);
			Debug.LogException(e);
			if (onError != null)
				onError(e);
		}
		return false;
    }

	public static bool Load(ISerializable instance, string name, Action<Exception> onFirstAttemptFailed = null, Action<Exception> onSecondAttemptFailed = null)
	{
		// The second attempt, which forces the backup, runs only when the first returns false. If
		// main was missing, the first attempt already read the backup, so a corrupt backup is read
		// twice.
		return Load(instance, name, false, onFirstAttemptFailed) || Load(instance, name, true, onSecondAttemptFailed);
	}

	public static void Delete(string name)
	{
		var fileName = GetFileName(name, Postfix.None);
		var oldFileName = GetFileName(name, Postfix.Old);
		// Only the main and backup files are removed here.
		if (_storage.FileExist(fileName))
		{
			_storage.DeleteFile(fileName);
		}
		if (_storage.FileExist(oldFileName))
		{
			_storage.DeleteFile(oldFileName);
		}
	}

	public static bool FileExists(string name)
	{
		var fileName = GetFileName(name, Postfix.None);
		var oldFileName = GetFileName(name, Postfix.Old);
		return _storage.FileExist(fileName) || _storage.FileExist(oldFileName);
	}

	private static string GetFileName(string name, Postfix postfix)
	{
		return Path.Combine(HiveFoundation.Instance.InternalStoragePath, GetShortFileName(name, postfix));
	}

	private static string GetShortFileName(string name, Postfix postfix)
	{
		string postfixName = string.Empty;
		// For example, "player" with Old gives "player_old.dat", and with Temp gives
		// "player_tmp.dat".
		if (postfix == Postfix.Old)
		{
			postfixName = "_old";
		}
		else if (postfix == Postfix.Temp)
		{
			postfixName = "_tmp";
		}
		return string.Format("{0}{1}.dat", name, postfixName);
	}

	#region Backward compatibility
	/**<summary>
	Все файлы из старой папки перемещаются в новую.
	</summary>*/
	public static void FixLoadingIssues()
	{
		var oldPath = Application.persistentDataPath;
		var newPath = HiveFoundation.Instance.InternalStoragePath;

		// When both folders are the same there is nothing to move.
		if (oldPath == newPath) return;

		FixLoadingIssue(oldPath, newPath, "player", Postfix.None);
		FixLoadingIssue(oldPath, newPath, "session", Postfix.None);
	}

	private static void FixLoadingIssue(string oldPath, string newPath, string name, Postfix postfix)
	{
		name = GetShortFileName(name, postfix);
		var newFileName = Path.Combine(newPath, name);
		var oldFileName = Path.Combine(oldPath, name);

		if (!File.Exists(oldFileName)) return;

		var newFileExists = File.Exists(newFileName);
		// The old-folder file is moved when the new folder has no copy or its copy was created
		// earlier than the old one.
		if (!newFileExists || (newFileExists && DateTime.Compare(File.GetCreationTimeUtc(newFileName), File.GetCreationTimeUtc(oldFileName)) < 0))
		{
			if (newFileExists)
			{
				// name already ends in ".dat", so the extension is removed first: "player.dat"
				// becomes "player_tmp.dat". The replaced file is kept there instead of being
				// deleted.
				var newTempName = Path.Combine(newPath, GetShortFileName(Path.GetFileNameWithoutExtension(name), Postfix.Temp));
				if (File.Exists(newTempName))
				{
					File.Delete(newTempName);
				}
				File.Move(newFileName, newTempName);
			}
			Debug.LogFormat("Moving file '{0}' from '{1}' to '{2}'", name, oldPath, newPath);
			File.Move(oldFileName, newFileName);
		}
	}

	private enum Postfix
	{
		None,
		Old,
		Temp
	}
	#endregion
}
