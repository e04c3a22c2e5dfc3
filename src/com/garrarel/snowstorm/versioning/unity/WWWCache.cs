/*
 * Keeps downloaded file bytes on disk under the persistent data directory, keyed by a version
 * number and a Base64 form of the file name, so later loads can read them back through a file URL.
 * WriteCache first deletes the newest cached copy at or below the given version, then writes the
 * new bytes. On iOS, when a backup-flag method was found by reflection during type initialization,
 * it also flags the new file. HasFileCached and GetCachedUrl resolve the same path; GetCachedUrl
 * throws when the file is missing, so callers test with HasFileCached first.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;

using UnityEngine;

using allalor.common.log;
using allalor.common.typeregistry;

namespace com.garrarel.snowstorm.versioning.unity
{
	public static class WwwCache
	{
		private const string FileProtocol = "file:///";
		private const string CachingDirectoryName = "caching";
		private const string IglooCloudBackupUtilClassName = "BelmeZa.CloudBackupUtil";

		/// <summary>
		/// Stays null off iOS or when the type lookup fails, in which case WriteCache writes files
		/// without flagging them.
		/// </summary>
		private static readonly MethodInfo SetNoBackupFlagMethod;

		static WwwCache()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Type iglooFileUtilityType = TypeRegistry.GetTypeFromClassName(IglooCloudBackupUtilClassName);
				if (iglooFileUtilityType != null)
				{
					SetNoBackupFlagMethod =
						iglooFileUtilityType.GetMethod("SetNoBackupFlag", new Type[] {typeof(string)});
				}
				else
				{
					Log.Fatal(
						"Application is running on iOs but we couldn't find the 'No iCloud backup' flagging function from Igloo. Your app will most likely be rejected by Apple. Contact the Snowstorm team ASAP.");
				}
			}
		}

		static private string StrToBase64(string str)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
		}

		static private string UrlToCachePath(string fileName, int version)
		{
			// For version 3 this yields persistentDataPath/caching/3/ followed by the Base64 text
			// of the file name.
			return CombinePaths(Application.persistentDataPath, CachingDirectoryName, version.ToString(), StrToBase64(fileName));
		}

		static private string CombinePaths(params string[] chunks)
		{
			// Folding from the empty string works because Path.Combine of an empty string and a
			// chunk returns that chunk; each later chunk is then appended.
			return chunks.Aggregate(string.Empty, Path.Combine);
		}

		public static bool HasFileCached(string fileName, int version)
		{
			return !Application.isWebPlayer && DoesFileExist(UrlToCachePath(fileName, version));
		}

		static private bool DoesFileExist(string localPath)
		{
			return File.Exists(localPath);
		}

		static private void RemoveCachedVersions(string fileName, int currentVersion)
		{
			const int noVersionFound = 0;

			int mostRecentVersionFound = noVersionFound;

			// Searches downward from the current version for the latest version of a file available. Bails at the first version found.
			int currentLowerBoundary = 1;
			// Scans from currentVersion down to 1, including the current version itself, so
			// rewriting the same version deletes its old file first; a version of zero or less
			// skips the loop.
			while (currentVersion >= currentLowerBoundary)
			{
				int candidateVersion = currentVersion;
				string candidateFilePath = UrlToCachePath(fileName, candidateVersion);

				if (DoesFileExist(candidateFilePath))
				{
					mostRecentVersionFound = candidateVersion;
					break;
				}
				else
				{
					currentVersion = candidateVersion - 1;
				}
			}

			// Only the single newest match is deleted; any older versions stay on disk.
			if (mostRecentVersionFound != noVersionFound)
			{
				string cachedFilePath = UrlToCachePath(fileName, mostRecentVersionFound);

				try
				{
					File.Delete(cachedFilePath);

					// Attempt to prune parent directory after deletion of the file (has no effect if the directory is not empty)
					string parentDirectoryPath = Path.GetDirectoryName(cachedFilePath);
					if (parentDirectoryPath != null)
					{
						var files = Directory.GetFileSystemEntries(parentDirectoryPath);
						// Removes the version directory once it is empty.
						if (files.Length == 0)
							Directory.Delete(parentDirectoryPath);
					}
				}
				catch (Exception e)
				{
					Log.Error("Caught exception when deleting cached content for '{0}' at version '{1}'. Exception = '{2}'.", fileName, mostRecentVersionFound, e);
				}
			}
		}

		public static void WriteCache(string fileName, int version, byte[] fileContent)
		{
			if (Application.isWebPlayer) return;
			
			RemoveCachedVersions(fileName, version);

			string cachedFilePath = UrlToCachePath(fileName, version);

			Log.Debug("Cached content for '{0}' at '{1}'.", fileName, cachedFilePath);
			// Failures while creating the directory, writing, or invoking the flag method are
			// logged and not rethrown.
			try
			{
				string directoryPath = Path.GetDirectoryName(cachedFilePath);
				if (directoryPath != null && !Directory.Exists(directoryPath)) Directory.CreateDirectory(directoryPath);

				using (var fileStream = File.Create(cachedFilePath, fileContent.Length))
				{
					fileStream.Write(fileContent, 0, fileContent.Length);
				}

				if (SetNoBackupFlagMethod != null)
				{
					SetNoBackupFlagMethod.Invoke(null, new object[] {cachedFilePath});
				}
			}
			catch (Exception e)
			{
				Log.Error("Caught exception when caching content for '{0}'. Exception = '{1}'.", fileName, e);
			}
		}

		public static string GetCachedUrl(string fileName, int version)
		{
			string filePath = UrlToCachePath(fileName, version);
			if (!DoesFileExist(filePath))
			{
				throw new InvalidOperationException(string.Format("No cached content for file '{0}' at version '{1}'.", fileName, version));
			}
			// The absolute cache path is turned into a file URL.
			return FileProtocol + filePath;
		}
	}
}
