/*
 * Stores the data of registered managers in one encrypted file and reads it back. On save, each
 * manager's save callback writes a section that starts with its version number, and the sections
 * are gathered into a dictionary keyed by manager id. That dictionary is serialized, encrypted and
 * written to disk. Loading reverses the path: open, decrypt, deserialize the map, then give each
 * section's reader and version to that manager's load callback, or call its reset callback when
 * the section is absent. The synchronous loads drain the same enumerators that the async loads
 * yield step by step, and all paths share the m_FStream and m_LastLoadResult fields.
 */
namespace BelmeZa
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using AllalorTools;
    using OptimizedSerialization;
    using UnityEngine;

    /// <summary>
    /// An ISaveLoadMethods implementation whose file body is one encrypted Dictionary&lt;string,
    /// byte[]&gt;, so a partial save or load must still decrypt and rewrite or read the whole map.
    /// </summary>
    public class ReadWriteData : ISaveLoadMethods
    {
        /// <summary>
        /// Current file stream of whichever operation ran last; the open, write and partial-save
        /// paths each overwrite it, and the failure branches of the helpers dispose it.
        /// </summary>
        protected Stream m_FStream;
        /// <summary>
        /// Result of the current load; it is reset to Success at the start of every load, and a
        /// failed synchronous section load can change it to ReadFileError.
        /// </summary>
        private ELoadResult m_LastLoadResult;

        private readonly InternalLogWrapper m_Log =
            global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(ReadWriteData), ""));

        /// <summary>
        /// Builds the map from scratch, so any section already in the file whose manager is not in
        /// aRegsData is dropped. The directory is created before anything is serialized, so a
        /// directory failure returns early and no callback runs.
        /// </summary>
        public ESaveResult SaveToFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            try
            {
                AllalorTools.IO.Directory.CreateDirectory(Path.GetDirectoryName(aPath));
            }
            catch (Exception e)
            {
                this.m_Log.WarnFormat("[ProfileManager] Directory error! Exception : {0}", e);
                return ESaveResult.CreateDirectoryError;
            }

            Dictionary<string, byte[]> dicToSave = new Dictionary<string, byte[]>();
            string fileName = Path.GetFileNameWithoutExtension(aPath);
            var backupToCloud = false;
            foreach (SaveMethodGlobal.RegistrationInfo registrationInfo in aRegsData)
            {
                if (registrationInfo.m_SaveFunction != null)
                {
                    // A single registration that asks for cloud backup is enough to mark the whole
                    // file for backup.
                    backupToCloud = backupToCloud || registrationInfo.m_CloudBackup;

                    using (var ms = new MemoryStream())
                    using (var bw = new BinaryWriter(ms)) {
                        // The version goes ahead of the manager's own bytes; InvokeLoadCallbacks
                        // reads this int back before it calls the load callback.
                        OptzSerializer<int>.Write(bw, registrationInfo.m_Version);

                        registrationInfo.m_SaveFunction(bw);

                        // Dictionary.Add throws on a repeated key, and nothing here catches it, so
                        // each manager id may appear only once in aRegsData.
                        dicToSave.Add(registrationInfo.m_ManagerId, ms.ToArray());
                    }
                }
                else
                {
                    this.m_Log.ErrorFormat("[ProfileManager] Save Callback file ({0}) and manager ({1}) is NULL",
                                           fileName,
                                           registrationInfo.m_ManagerId);
                    // Returns before SaveFileCheck, so one missing save callback leaves the file
                    // on disk untouched, even when earlier sections were already built.
                    return ESaveResult.SaveFunctionNull;
                }
            }

            // On success the map is either fully rebuilt or, on a missing callback, not written at
            // all.
            return this.SaveFileCheck(aPath, dicToSave, backupToCloud);
        }

        /// <summary>
        /// Replaces only the aManagerId section and keeps every other section as it was read from
        /// the existing file.
        /// </summary>
        public ESaveResult SavePartialToFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            // With no directory or no file there is no map to merge into, so this falls back to a
            // full save of every registration.
            if (!AllalorTools.IO.Directory.Exists(Path.GetDirectoryName(aPath)) || !AllalorTools.IO.File.Exists(aPath))
            {
                return this.SaveToFile(aPath, aRegsData);
            }

            Dictionary<string, byte[]> dicToSave;

            try
            {
                this.m_FStream = AllalorTools.IO.File.OpenRead(aPath);
            }
            catch (Exception e)
            {
                this.m_Log.ErrorFormat("[ProfileManager] File {0} read error Exception : {1}",
                                       aPath,
                                       e);
                return ESaveResult.ReadFileError;
            }

            try
            {
                using (var ms = new MemoryStream())
                {
                    // The whole file is decrypted into memory before it is deserialized; unlike
                    // the load path, this path needs no separate decrypt helper.
                    EncryptData.Decrypt(this.m_FStream, ms);
                    using (BinaryReader br = new BinaryReader(ms))
                    {
                        OptzSerializer<Dictionary<string, byte[]>, string, byte[]>.Read(br, out dicToSave);
                    }
                    // The file stream is closed before writing, because WriteFile recreates the
                    // same path.
                    AllalorTools.IO.StreamUtils.CloseStream(this.m_FStream);
                }
            }
            catch (Exception e)
            {
                AllalorTools.IO.StreamUtils.CloseStream(this.m_FStream);
                this.m_Log.ErrorFormat("[ProfileManager] File {0} read error Exception : {1}",
                                       aPath,
                                       e);
                return ESaveResult.ReadFileError;
            }

            var fileName = Path.GetFileNameWithoutExtension(aPath);
            var backupToCloud = false;
            // Only the first registration whose id equals aManagerId is used; the return inside
            // the loop ends the method after that entry.
            foreach (SaveMethodGlobal.RegistrationInfo registrationInfo in aRegsData)
            {
                if (registrationInfo.m_ManagerId != aManagerId)
                {
                    continue;
                }

                if (registrationInfo.m_SaveFunction != null)
                {
                    // Takes the matching entry's flag directly instead of OR-ing, so the whole
                    // file's backup setting follows this one manager.
                    backupToCloud = registrationInfo.m_CloudBackup;

                    using (var ms = new MemoryStream())
                    using (var bw = new BinaryWriter(ms)) {
                        OptzSerializer<int>.Write(bw, registrationInfo.m_Version);

                        registrationInfo.m_SaveFunction(bw);

                        // An id that is not yet in the file is added, so a partial save can
                        // introduce a new section.
                        if (dicToSave.ContainsKey(aManagerId))
                        {
                            dicToSave[aManagerId] = ms.ToArray();
                        }
                        else
                        {
                            dicToSave.Add(aManagerId, ms.ToArray());
                        }
                    }
                }
                else
                {
                    this.m_Log.ErrorFormat("[ProfileManager] Save Callback file <{0}> and manager <{1}> is NULL",
                                           fileName,
                                           registrationInfo.m_ManagerId);
                    return ESaveResult.SaveFunctionNull;
                }

                return this.SaveFileCheck(aPath, dicToSave, backupToCloud);
            }

            // Reached when no registration matches aManagerId. The map is rewritten unchanged,
            // with backupToCloud left false, which sets the no-backup flag on the file.
            return this.SaveFileCheck(aPath, dicToSave, backupToCloud);
        }

        /// <summary>
        /// Synchronous full load. Steps are open, decrypt, read the map, then run every
        /// registration's callback in list order. Each failing step sets the matching result and
        /// returns.
        /// </summary>
        public ELoadResult LoadFromFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            this.m_LastLoadResult = ELoadResult.Success;
            // On failure, OpenFileStream has already run the reset callback of every registration,
            // so the managers start fresh and the result is FileNotFound.
            if (!this.OpenFileStream(aPath, aRegsData, out this.m_FStream))
            {
                this.m_LastLoadResult = ELoadResult.FileNotFound;
                return this.m_LastLoadResult;
            }

            MemoryStream decryptedFileStream;
            if (!this.DecryptFileStream(aPath, this.m_FStream, out decryptedFileStream))
            {
                this.m_LastLoadResult = ELoadResult.ReadFileError;
                return this.m_LastLoadResult;
            }

            Dictionary<string, byte[]> managerMap;
            if (!this.LoadFileManagerMap(aPath, decryptedFileStream, out managerMap))
            {
                this.m_LastLoadResult = ELoadResult.ReadFileError;
                return this.m_LastLoadResult;
            }

            // Draining the enumerator by hand runs the same callback code as the async path
            // without a coroutine driver. A failed section sets m_LastLoadResult but does not stop
            // later managers.
            IEnumerator enumerator = this.InvokeLoadCallbacks(aPath, aRegsData, managerMap, false);
            while (enumerator.MoveNext()) { }
            // LoadFileManagerMap's BinaryReader has already disposed this stream; disposing a
            // MemoryStream again has no effect.
            decryptedFileStream.Dispose();
            this.m_FStream.Dispose();

            return this.m_LastLoadResult;
        }

        /// <summary>
        /// Async full load. It reports only through m_LastLoadResult, since the enumerator yields
        /// no result.
        /// </summary>
        public IEnumerator LoadFromFileAsync(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            this.m_LastLoadResult = ELoadResult.Success;
            if (!this.OpenFileStream(aPath, aRegsData, out this.m_FStream))
            {
                this.m_LastLoadResult = ELoadResult.FileNotFound;
                yield break;
            }

            MemoryStream decryptedFileStream;
            if (!this.DecryptFileStream(aPath, this.m_FStream, out decryptedFileStream))
            {
                this.m_LastLoadResult = ELoadResult.ReadFileError;
                yield break;
            }

            // Splits decryption and deserialization across two steps, so a frame-driven caller
            // spreads the work out.
            yield return null;

            Dictionary<string, byte[]> managerMap;
            if (!this.LoadFileManagerMap(aPath, decryptedFileStream, out managerMap))
            {
                this.m_LastLoadResult = ELoadResult.ReadFileError;
                yield break;
            }

            // Yields the nested enumerator; a driver that runs nested enumerators, such as a Unity
            // coroutine, finishes all callbacks before the disposal below. Async load failures
            // from InvokeLoadAsync do not set m_LastLoadResult.
            yield return this.InvokeLoadCallbacks(aPath, aRegsData, managerMap, true);
            decryptedFileStream.Dispose();
            if (this.m_FStream != null)
            {
                this.m_FStream.Dispose();
            }
        }

        /// <summary>
        /// Reads the whole file but calls back only the aManagerId registration. An open failure
        /// still resets every registration in aRegsData, not just this one.
        /// </summary>
        public ELoadResult LoadPartialFromFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            this.m_LastLoadResult = ELoadResult.Success;
            if (!this.OpenFileStream(aPath, aRegsData, out this.m_FStream))
            {
                this.m_LastLoadResult = ELoadResult.FileNotFound;
                return this.m_LastLoadResult;
            }

            MemoryStream decryptedFileStream;
            if (!this.DecryptFileStream(aPath, this.m_FStream, out decryptedFileStream))
            {
                this.m_LastLoadResult = ELoadResult.ReadFileError;
                return this.m_LastLoadResult;
            }

            Dictionary<string, byte[]> managerMap;
            if (!this.LoadFileManagerMap(aPath, decryptedFileStream, out managerMap))
            {
                this.m_LastLoadResult = ELoadResult.ReadFileError;
                return this.m_LastLoadResult;
            }

            // The first registration with that id, or null when none matches.
            SaveMethodGlobal.RegistrationInfo registrationInfo = this.FindRegistrationInfo(aManagerId, aRegsData);
            IEnumerator enumerator = this.InvokeLoadCallbacks(aPath, registrationInfo, managerMap, false);
            while (enumerator.MoveNext()) { }
            decryptedFileStream.Dispose();
            this.m_FStream.Dispose();

            return this.m_LastLoadResult;
        }

        /// <summary>
        /// Async partial load. It follows the steps of LoadPartialFromFile with one yield after
        /// decryption, and its result is left in m_LastLoadResult.
        /// </summary>
        public IEnumerator LoadPartialFromFileAsync(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            this.m_LastLoadResult = ELoadResult.Success;
            if (!this.OpenFileStream(aPath, aRegsData, out this.m_FStream))
            {
                this.m_LastLoadResult = ELoadResult.FileNotFound;
                yield break;
            }

            MemoryStream decryptedFileStream;
            if (!this.DecryptFileStream(aPath, this.m_FStream, out decryptedFileStream))
            {
                this.m_LastLoadResult = ELoadResult.ReadFileError;
                yield break;
            }

            yield return null;

            Dictionary<string, byte[]> managerMap;
            if (!this.LoadFileManagerMap(aPath, decryptedFileStream, out managerMap))
            {
                this.m_LastLoadResult = ELoadResult.ReadFileError;
                yield break;
            }
            SaveMethodGlobal.RegistrationInfo registrationInfo = this.FindRegistrationInfo(aManagerId, aRegsData);
            yield return this.InvokeLoadCallbacks(aPath, registrationInfo, managerMap, true);
            decryptedFileStream.Dispose();
            if (this.m_FStream != null)
            {
                this.m_FStream.Dispose();
            }
        }

        /// <summary>
        /// Checks only that the path exists; the file is not opened or decrypted.
        /// </summary>
        public EFileExistsResult FileExists(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            if (!AllalorTools.IO.File.Exists(aPath))
            {
                return EFileExistsResult.FileNotFound;
            }

            return EFileExistsResult.FileExists;
        }

        /// <summary>
        /// Returns FileNotFound when there is nothing to delete, and leaves any copy file made by
        /// SaveFileCheck in place.
        /// </summary>
        public EDeleteResult DeleteFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            if (AllalorTools.IO.File.Exists(aPath))
            {
                AllalorTools.IO.File.Delete(aPath);
                return EDeleteResult.Success;
            }

            return EDeleteResult.FileNotFound;
        }

        /// <summary>
        /// Refreshes the copy file, writes the new data, then sets the platform's cloud-backup flag
        /// on aPath. The flag is set whatever WriteFile returns.
        /// </summary>
        protected ESaveResult SaveFileCheck(string aPath, Dictionary<string, byte[]> aDicToSave, bool aBackupToCloud)
        {
            // The copy path is the same directory and base name with COPY_SAVE_EXTENSION appended,
            // then the profile's file extension; the separator is always a forward slash.
            string copyFile = string.Format("{0}/{1}{2}{3}",
                                            Path.GetDirectoryName(aPath),
                                            Path.GetFileNameWithoutExtension(aPath),
                                            ProfileManager.COPY_SAVE_EXTENSION,
                                            ProfileManager.Instance.m_ExtensionFile);
            // A copy is refreshed only when one already exists, and it receives the previous file
            // contents, since this runs before WriteFile replaces aPath.
            if (AllalorTools.IO.File.Exists(copyFile))
            {
                AllalorTools.IO.File.Delete(copyFile);
                AllalorTools.IO.File.Copy(aPath, copyFile, false);
                CurrentDevice.SetNoCloudBackupFlag(aPath);
            }

            ESaveResult result = this.WriteFile(aPath, aDicToSave);

            // Runs after the write so that the final flag on aPath matches aBackupToCloud,
            // overriding the flag set during the copy step.
            if (aBackupToCloud)
            {
                CurrentDevice.ResetNoCloudBackupFlag(aPath);
            }
            else
            {
                CurrentDevice.SetNoCloudBackupFlag(aPath);
            }

            return result;
        }

        /// <summary>
        /// Serializes the map into memory, then encrypts that buffer into a newly created file at
        /// aPath. The m_FStream field is left holding the disposed file stream.
        /// </summary>
        protected ESaveResult WriteFile(string aPath, Dictionary<string, byte[]> aDicToSave)
        {
            // The free-space check uses the raw payload size from GetSizeRequired. It does not
            // count the serializer's framing or any growth from encryption.
            if (!CurrentDevice.HasStorageFreeSpace(GetSizeRequired(aDicToSave)))
            {
                return ESaveResult.NotEnoughFreeStorageSpace;
            }

            try
            {
                using (MemoryStream fileMemoryStream = new MemoryStream())
                using (m_FStream = AllalorTools.IO.File.Create(aPath))
                using (BinaryWriter binaryWriter = new BinaryWriter(fileMemoryStream))
                {
                    OptzSerializer<Dictionary<string, byte[]>, string, byte[]>.Write(binaryWriter, aDicToSave);
                    // Writing leaves the memory stream at its end; rewinding lets Encrypt read the
                    // serialized map from its first byte.
                    fileMemoryStream.Seek(0, SeekOrigin.Begin);

                    EncryptData.Encrypt(fileMemoryStream, m_FStream);
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged here; the load paths log the whole
                // exception.
                m_Log.ErrorFormat("Error while writing the file: {0}", e.Message);
                return ESaveResult.WriteFileError;
            }

            return ESaveResult.Success;
        }

        /// <summary>
        /// Sums the UTF-8 byte count of each key and the length of each value. For example, key "A"
        /// with 10 bytes and key "BC" with 5 bytes gives 1 + 10 + 2 + 5 = 18.
        /// </summary>
        private static Int32 GetSizeRequired(Dictionary<string, byte[]> aDicToSave)
        {
            var totalSize = 0;
            foreach (var saveData in aDicToSave)
            {
                totalSize += System.Text.Encoding.UTF8.GetByteCount(saveData.Key);
                totalSize += saveData.Value.Length;
            }
            return totalSize;
        }

        /// <summary>
        /// Opens aPath for reading. On any exception it runs every registration's reset callback,
        /// logging those that have none, and returns false, so callers only map the failure to a
        /// result.
        /// </summary>
        private bool OpenFileStream(string aPath, IEnumerable<SaveMethodGlobal.RegistrationInfo> aRegsData, out Stream aFileStream)
        {
            var fileName = Path.GetFileNameWithoutExtension(aPath);
            aFileStream = null;
            try
            {
                aFileStream = AllalorTools.IO.File.OpenRead(aPath);
            }
            catch (Exception e)
            {
                foreach (SaveMethodGlobal.RegistrationInfo registrationInfo in aRegsData)
                {
                    if (registrationInfo.m_ResetFunction != null)
                    {
                        registrationInfo.m_ResetFunction();
                    }
                    else
                    {
                        this.m_Log.ErrorFormat(
                                               "[ProfileManager] Reset Callback file ({0}) and manager ({1}) is NULL Exception : {2}",
                                               fileName,
                                               registrationInfo.m_ManagerId,
                                               e);
                    }
                }

                if (aFileStream != null)
                {
                    aFileStream.Dispose();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Decrypts the whole file into a new MemoryStream. On success the caller owns both
        /// streams; on failure both are disposed here and false is returned.
        /// </summary>
        private bool DecryptFileStream(string aPath, Stream aFileStream, out MemoryStream aDecyptedStream)
        {
            aDecyptedStream = new MemoryStream();
            try
            {
                EncryptData.Decrypt(aFileStream, aDecyptedStream);
            }
            catch (Exception e)
            {
                this.m_Log.ErrorFormat("[ProfileManager] Unable to decrypt data file : {0}  Exception : {1}",
                                       aPath, e);
                aFileStream.Dispose();
                aDecyptedStream.Dispose();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deserializes the full manager-id-to-bytes map. Disposing the BinaryReader also disposes
        /// aDecryptedFileStream, so the stream cannot be read again afterwards.
        /// </summary>
        private bool LoadFileManagerMap(string aPath, Stream aDecryptedFileStream, out Dictionary<string, byte[]> aManagerMap)
        {
            aManagerMap = null;
            try
            {
                using (BinaryReader binaryReader = new BinaryReader(aDecryptedFileStream))
                {
                    OptzSerializer<Dictionary<string, byte[]>, string, byte[]>.Read(binaryReader, out aManagerMap);
                }
            }
            catch (Exception e)
            {
                this.m_Log.ErrorFormat("[ProfileManager] Some data can't be read in file : {0}  Exception : {1}",
                                       aPath, e);
                // Disposes the shared file stream field, not the stream passed in.
                this.m_FStream.Dispose();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads one manager's section. A missing section resets the manager and a missing load
        /// callback is only logged; neither case changes m_LastLoadResult.
        /// </summary>
        private IEnumerator InvokeLoadCallbacks(string aPath, SaveMethodGlobal.RegistrationInfo aRegistrationInfo, IDictionary<string, byte[]> aManagerMap, bool aIsAsync)
        {
            byte[] managerData;
            // An absent id means the file was saved without this manager, so its reset callback
            // gives it a default state instead.
            if (!aManagerMap.TryGetValue(aRegistrationInfo.m_ManagerId, out managerData))
            {
                if (aRegistrationInfo.m_ResetFunction != null)
                {
                    aRegistrationInfo.m_ResetFunction();
                    yield break;
                }
                this.m_Log.ErrorFormat("[ProfileManager] Reset Callback file ({0}) and manager ({1}) is NULL",
                                       aPath, aRegistrationInfo.m_ManagerId);

                yield break;
            }

            if (!aRegistrationInfo.IsLoadCallbackDefined)
            {
                this.m_Log.ErrorFormat("[ProfileManager] Load Callback file ({0}) and manager ({1}) is NULL",
                                       aPath, aRegistrationInfo.m_ManagerId);
                yield break;
            }

            int version;
            using (var ms = new MemoryStream(managerData))
            using (var br = new BinaryReader(ms)) {
                // Reads the version prefix that SaveFileCheck's callers wrote first, leaving the
                // reader positioned at the manager's own bytes.
                OptzSerializer<int>.Read(br, out version);

                // Async mode yields the load enumerator without checking its outcome; only the
                // synchronous InvokeLoad returns a success flag.
                if (aIsAsync)
                {
                    yield return aRegistrationInfo.InvokeLoadAsync(br, version);
                }
                else if (!aRegistrationInfo.InvokeLoad(br, version))
                {
                    this.m_Log.ErrorFormat("[ProfileManager] Error reading data file section for '{0}', file : {1}",
                                           aRegistrationInfo.m_ManagerId, aPath);
                    // A failed synchronous section marks the whole load as failed, and the callers
                    // still return after all managers have run.
                    this.m_LastLoadResult = ELoadResult.ReadFileError;
                    this.m_FStream.Dispose();
                    yield break;
                }

                // One extra step after each section, so an async caller advances once per manager.
                yield return null;
            }
        }

        /// <summary>
        /// Runs the single-manager overload for each registration in list order. Async mode yields
        /// each nested enumerator, while sync mode drains it in place.
        /// </summary>
        private IEnumerator InvokeLoadCallbacks(string aPath, IList<SaveMethodGlobal.RegistrationInfo> aRegsData, IDictionary<string, byte[]> aManagerMap, bool aIsAsync)
        {
            for (int i = 0; i < aRegsData.Count; i++)
            {
                SaveMethodGlobal.RegistrationInfo registrationInfo = aRegsData[i];
                if (aIsAsync)
                {
                    yield return this.InvokeLoadCallbacks(aPath, registrationInfo, aManagerMap, true);
                }
                else
                {
                    IEnumerator ie = this.InvokeLoadCallbacks(aPath, registrationInfo, aManagerMap, false);
                    while (ie.MoveNext())
                    {
                        // NOP!
                    }
                }
            }
        }

        /// <summary>
        /// Linear search using ordinal string equality; returns the first match, or null for no
        /// match or an empty list.
        /// </summary>
        private SaveMethodGlobal.RegistrationInfo FindRegistrationInfo(string aManagerId, IList<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            for (int i = 0; i < aRegsData.Count; i++)
            {
                if (aRegsData[i].m_ManagerId == aManagerId)
                {
                    return aRegsData[i];
                }
            }
            return null;
        }
    }
}
