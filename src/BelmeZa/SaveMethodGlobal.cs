/*
 * Keeps registrations of per-manager save, load and reset callbacks, each keyed by path plus file
 * name, in two maps: one for global files and one for per-user files. It turns a registration key
 * into a full path under the persistent folder, where user paths substitute the selected user.
 * Work is handed to the static ReadWriteInstance back end, and every back-end call first checks
 * that instance and reports ReadWriteInstanceNull when it is unset. Derived classes register files
 * and then call the protected helpers. Async loads cannot return a value, so their failures are
 * left in m_LastLoadResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    #region Save/Load File

    /// <summary>
    /// Save and Load File method
    /// use Register to declare the file in your
    /// profile manager system
    /// </summary>
    public abstract class SaveMethodGlobal
    {
        /// <summary>
        /// Base-folder marker and separator. A path equal to it places the file directly in the
        /// base folder; any other path is inserted after it.
        /// </summary>
        private const string PATH_FOLDER_BASE = "/";

        #region  Log
        protected InternalLogWrapper m_Log;

        /// <summary>
        /// Creates the logger on first use and caches it in m_Log. Its name comes from
        /// SaveMethodGlobal, so derived classes log under that same name.
        /// </summary>
        protected InternalLogWrapper Logger
        {
            get { return m_Log ?? (m_Log = global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(SaveMethodGlobal), ""))); }
        }

        #endregion
        /// <summary>
        /// In this class it is written only when the back end is missing.
        /// </summary>
        protected ELoadResult m_LastLoadResult;

        /// <summary>
        /// Lets callers of the enumerator-returning loads read a failure afterwards. A synchronous
        /// load that reaches the back end returns its result without updating this.
        /// </summary>
        public ELoadResult GetLastLoadResult()
        {
            return m_LastLoadResult;
        }

        /// <summary>
        /// One manager's claim on a file: its location, version and folder kind, plus callbacks
        /// that write, read or reset that manager's data. The constructor used decides whether the
        /// sync or the async load callback is filled.
        /// </summary>
        public class RegistrationInfo
        {
            /// <summary>
            /// Sync-load registration; the async callback stays null and its iteration limit stays
            /// zero.
            /// </summary>
            public RegistrationInfo(string aPath, string aFile, string aManagerId, Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset, int aVersion, bool aUserfolder, bool aCloudBackup) : this(aPath, aFile, aManagerId, aVersion, aUserfolder, aCloudBackup)
            {
                m_LoadFunction = aLoad;
                m_SaveFunction = aSave;
                m_ResetFunction = aReset;
            }

            /// <summary>
            /// Async-load registration; aLoadAsyncMaxIterations is passed unchanged to the callback
            /// each time it is invoked.
            /// </summary>
            public RegistrationInfo(string aPath, string aFile, string aManagerId, Func<BinaryReader, int, uint, IEnumerator> aLoadAsync, uint aLoadAsyncMaxIterations, Action<BinaryWriter> aSave, Action aReset, int aVersion, bool aUserfolder, bool aCloudBackup) : this(aPath, aFile, aManagerId, aVersion, aUserfolder, aCloudBackup)
            {
                m_LoadFunctionAsync = aLoadAsync;
                m_LoadFunctionAsyncMaxIterations = aLoadAsyncMaxIterations;
                m_SaveFunction = aSave;
                m_ResetFunction = aReset;
            }

            // For save/load we need to store the info
            public string m_File = string.Empty;
            /// <summary>
            /// Tells apart registrations that share one file key. RegisterDic logs a repeated id,
            /// while UnregisterDic and ResetPartialFile match on it.
            /// </summary>
            public string m_ManagerId = string.Empty;
            public string m_Path = string.Empty;

            /// <summary>
            /// Holds the setup common to both load styles, so each public constructor only adds its
            /// callbacks.
            /// </summary>
            private RegistrationInfo(string aPath, string aFile, string aManagerId, int aVersion, bool aUserfolder, bool aCloudBackup)
            {
                m_File = aFile;
                m_Path = aPath;
                m_ManagerId = aManagerId;
                m_Version = aVersion;
                m_UserFolder = aUserfolder;
                m_CloudBackup = aCloudBackup;
            }

            /// <summary>
            /// Check if there are any callback function registered to load the data.
            /// </summary>
            public bool IsLoadCallbackDefined
            {
                // False for a registration that has only save and reset callbacks.
                get { return m_LoadFunction != null || m_LoadFunctionAsync != null; }
            }

            /// <summary>
            /// Handles triggering a synchronous function callbacks.
            /// </summary>
            /// <returns><c>true</c>, if invocation was handled successfully, <c>false</c> otherwise.</returns>
            public bool InvokeLoad(BinaryReader aStreamReader, int aVersion)
            {
                // The sync callback wins when both are set, which can happen because the fields
                // are public and can be assigned after construction.
                if (m_LoadFunction != null)
                {
                    m_LoadFunction(aStreamReader, aVersion);
                }
                else if(m_LoadFunctionAsync != null)
                {
                    IEnumerator resultIEnum = m_LoadFunctionAsync(aStreamReader, aVersion, m_LoadFunctionAsyncMaxIterations);
                    // Drains the enumerator here so the load completes before returning. Only the
                    // outer MoveNext is called, so any nested enumerator it yields is not stepped.
                    while (resultIEnum.MoveNext()) { }
                }
                else
                {
                    // With no load callback nothing is read, and false tells the caller this
                    // registration could not load.
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Handles triggering an asynchronous function callback.
            /// This is a decorator for a normal or async callback function,
            /// throwing the result from the inner call to the next outter decorator
            /// or to the caller.
            /// </summary>
            /// <returns>The load async.</returns>
            public IEnumerator InvokeLoadAsync(BinaryReader aStreamReader, int aVersion)
            {
                // With a sync callback the data is read before the first yield, and the single
                // null step gives a coroutine driver one frame to resume on.
                if (m_LoadFunction != null)
                {
                    m_LoadFunction(aStreamReader, aVersion);

                    // callback was synchronous, must return at least once
                    yield return null;
                }
                else if (m_LoadFunctionAsync != null)
                {
                    // Yields the callback's enumerator rather than stepping it, leaving a driver
                    // such as Unity's coroutine scheduler to run it. With no callback at all, the
                    // enumerator ends without yielding.
                    yield return m_LoadFunctionAsync(aStreamReader, aVersion, m_LoadFunctionAsyncMaxIterations);
                }
            }

            public bool m_CloudBackup;
            public Action<BinaryReader, int> m_LoadFunction;
            public Func<BinaryReader, int, uint, IEnumerator> m_LoadFunctionAsync;
            /// <summary>
            /// Iteration bound handed to the async callback; how it is used is up to that callback.
            /// </summary>
            public uint m_LoadFunctionAsyncMaxIterations;
            public Action m_ResetFunction;
            public Action<BinaryWriter> m_SaveFunction;
            public bool m_UserFolder;
            /// <summary>
            /// Stored at registration; InvokeLoad uses the version its caller passes in, not this
            /// field.
            /// </summary>
            public int m_Version;
        }

        /// <summary>
        /// Gets or sets the read write instance.
        /// </summary>
        /// <value>The read write instance.</value>
        public static ISaveLoadMethods ReadWriteInstance { private get; set; }

        /// <summary>
        /// Register a file to the profile manager dictionaries
        /// </summary>
        protected void RegisterDic(Dictionary<string, List<RegistrationInfo>> aDico, RegistrationInfo aInfoRegistration)
        {
            // The key is path and file joined with no separator, e.g. "/" + "Options" gives
            // "/Options". Callers that supply their own key must build it the same way, or later
            // lookups miss.
            var lKey = aInfoRegistration.m_Path + aInfoRegistration.m_File;
            RegisterDic(aDico, lKey, aInfoRegistration);
        }

        protected void RegisterDic(Dictionary<string, List<RegistrationInfo>> aDico, string aPath, RegistrationInfo aInfoRegistration)
        {
            if (aDico.ContainsKey(aPath))
            {
                var lExistingInfo = aDico[aPath].Find(delegate(RegistrationInfo aX) { return aX.m_ManagerId == aInfoRegistration.m_ManagerId; });

                // A repeated manager id on the same key is only logged. It is still added below,
                // so the list holds both entries and ResetDataFile would reset both.
                if (lExistingInfo != null)
                {
                    Logger.Error(" you already have a manager " + aInfoRegistration.m_ManagerId +
                                      " register to the filepath => " + aPath);
                }
            }

            if (!aDico.ContainsKey(aPath))
            {
                // The first registration for a key creates its list. UnregisterDic leaves an
                // emptied list in place, so ContainsKey stays true for that key.
                aDico.Add(aPath, new List<RegistrationInfo>());
            }

            aDico[aPath].Add(aInfoRegistration);
        }

        /// <summary>
        /// Unregister a file to the profile manager dictionaries
        /// </summary>
        protected void UnregisterDic(Dictionary<string, List<RegistrationInfo>> aDico, string aPath, string aManagerId)
        {
            // An unknown key is ignored silently.
            if (!aDico.ContainsKey(aPath))
            {
                return;
            }

            List<RegistrationInfo> list = aDico[aPath];

            // Removes only the first entry whose id matches and returns at once, so the loop never
            // indexes past the shortened list. A repeated id stays registered.
            for (int cpt = aDico[aPath].Count, i = 0; i < cpt; i++)
            {
                if (list[i].m_ManagerId == aManagerId)
                {
                    list.Remove(list[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Check if registration exist..
        /// </summary>
        protected bool IdRegistrationExist(string aKey, string aNameFile, bool aUserFile)
        {
            bool lExist;
            // aUserFile picks the map that aKey is looked up in; aNameFile only feeds the log
            // message.
            if (aUserFile)
            {
                lExist = m_DicDatasUser.ContainsKey(aKey);
            }
            else
            {
                lExist = m_DicDatasGlobal.ContainsKey(aKey);
            }

            if (!lExist)
            {
                var sb = new StringBuilder();
                sb.Append("No Registration for ID: \"");
                sb.Append(aNameFile);
                sb.Append("\", type save: ");
                sb.Append(aUserFile ? "\"User File\"" : "\"Global File\"");
                // A missing key is logged as an error on every call, besides being returned as
                // false.
                Logger.Error(sb);
            }

            return lExist;
        }

        /// <summary>
        /// Loads the datas from the file.
        /// </summary>
        protected ELoadResult LoadDataFromFile(string aPath, List<RegistrationInfo> aRegsData)
        {
            // A missing back end is both stored in m_LastLoadResult and returned.
            if (ReadWriteInstance == null)
            {
                DisplayErrorInterface();
                m_LastLoadResult = ELoadResult.ReadWriteInstanceNull;
                return m_LastLoadResult;
            }

            // The back end's result is returned without being stored in m_LastLoadResult.
            return ReadWriteInstance.LoadFromFile(aPath, aRegsData);
        }

        protected IEnumerator LoadDataFromFileAsync(string aPath, List<RegistrationInfo> aRegsData)
        {
            if (ReadWriteInstance == null)
            {
                // Without a back end the enumerator ends without yielding, and the failure is
                // visible only through GetLastLoadResult.
                DisplayErrorInterface();
                m_LastLoadResult = ELoadResult.ReadWriteInstanceNull;
            }
            else
            {
                // Yields the back end's enumerator for the driver to run; the outcome of that load
                // is not recorded here.
                yield return ReadWriteInstance.LoadFromFileAsync(aPath, aRegsData);
            }
        }

        protected ELoadResult LoadDataPartialFromFile(string aPath, string aManagerId, List<RegistrationInfo> aRegsData)
        {
            if (ReadWriteInstance == null)
            {
                DisplayErrorInterface();
                m_LastLoadResult = ELoadResult.ReadWriteInstanceNull;
                return m_LastLoadResult;
            }

            // Forwards aManagerId together with the whole registration list for the file.
            return ReadWriteInstance.LoadPartialFromFile(aPath, aManagerId, aRegsData);
        }

        protected IEnumerator LoadDataPartialFromFileAsync(string aPath, string aManagerId, List<RegistrationInfo> aRegsData)
        {
            if (ReadWriteInstance == null)
            {
                DisplayErrorInterface();
                m_LastLoadResult = ELoadResult.ReadWriteInstanceNull;
            }
            else
            {
                yield return ReadWriteInstance.LoadPartialFromFileAsync(aPath, aManagerId, aRegsData);
            }
        }

        /// <summary>
        /// Saves the datas to the file.
        /// </summary>
        protected ESaveResult SaveDataToFile(string aPath, List<RegistrationInfo> aRegsData)
        {
            // Save results are only returned and never touch m_LastLoadResult.
            if (ReadWriteInstance == null)
            {
                DisplayErrorInterface();
                return ESaveResult.ReadWriteInstanceNull;
            }

            return ReadWriteInstance.SaveToFile(aPath, aRegsData);
        }

        protected ESaveResult SaveDataPartialFile(string aPath, string aManagerId, List<RegistrationInfo> aRegsData)
        {
            if (ReadWriteInstance == null)
            {
                DisplayErrorInterface();
                return ESaveResult.ReadWriteInstanceNull;
            }

            return ReadWriteInstance.SavePartialToFile(aPath, aManagerId, aRegsData);
        }

        /// <summary>
        /// Resets the datas from the file.
        /// </summary>
        protected void ResetDataFile(string aPath, List<RegistrationInfo> aRegsData)
        {
            // Calls every registration's reset callback in list order without using the back end,
            // so it works even when ReadWriteInstance is null. A missing callback is warned about
            // and skipped, and aPath serves only the warning text.
            foreach (var lRegistrationInfo in aRegsData)
            {
                if (lRegistrationInfo.m_ResetFunction != null)
                {
                    lRegistrationInfo.m_ResetFunction();
                }
                else
                {
                    Logger.Warn("[ProfileManager] Reset Callback file (" + Path.GetFileNameWithoutExtension(aPath) + ") and manager (" + lRegistrationInfo.m_ManagerId + ") is NULL");
                }
            }
        }

        protected void ResetPartialFile(string aPath, string aManagerId, List<RegistrationInfo> aRegsData)
        {
            foreach (var lRegistrationInfo in aRegsData)
            {
                // Only the first registration with aManagerId is reset or warned about; both break
                // statements stop the loop there.
                if (!(lRegistrationInfo.m_ManagerId == aManagerId))
                {
                    continue;
                }

                if (lRegistrationInfo.m_ResetFunction != null)
                {
                    lRegistrationInfo.m_ResetFunction();
                    break;
                }
				Logger.Warn("[ProfileManager] Reset Callback for file (" + Path.GetFileNameWithoutExtension(aPath) + ") and manager (" + lRegistrationInfo.m_ManagerId + ") is NULL");
                break;
            }
        }

        /// <summary>
        /// Convert path to unix format.
        /// </summary>
        public static string PathToUnixFormat(string aPath)
        {
            // Only backslashes change, e.g. "Saves\Slot1" becomes "Saves/Slot1".
            return aPath.Replace("\\", "/");
        }

        /// <summary>
        /// Gets the user path.
        /// </summary>
        protected string GetUserPath(string aPath, string aNameFile)
        {
            aPath = PathToUnixFormat(aPath);
            // The comparison runs after conversion, so "\" also counts as the base folder.
            if (aPath == PATH_FOLDER_BASE)
            {
                return (ProfileManager.Instance.PersistentUser + ProfileManager.USER_DIRECTORY + PATH_FOLDER_BASE + aNameFile + ProfileManager.Instance.m_ExtensionFile).Replace("@CurUser", ProfileManager.Instance.CurrentUser);
            }

            // aPath must already end in a separator, since none is added before the file name:
            // "Saves/" with "Slot1" gives PersistentUser + USER_DIRECTORY + "/Saves/Slot1" +
            // extension, but "Saves" gives "/SavesSlot1". Any "@CurUser" token in the result is
            // replaced by CurrentUser.
            return (ProfileManager.Instance.PersistentUser + ProfileManager.USER_DIRECTORY + PATH_FOLDER_BASE + aPath + aNameFile + ProfileManager.Instance.m_ExtensionFile).Replace("@CurUser", ProfileManager.Instance.CurrentUser);
        }

        /// <summary>
        /// Gets the global path.
        /// </summary>
        protected string GetGlobalPath(string aPath, string aNameFile)
        {
            aPath = PathToUnixFormat(aPath);
            if (aPath == PATH_FOLDER_BASE)
            {
                return ProfileManager.Instance.Persistent + PATH_FOLDER_BASE + aNameFile + ProfileManager.Instance.m_ExtensionFile;
            }

            // Same layout as GetUserPath but under Persistent, with no user folder and no token
            // replacement.
            return ProfileManager.Instance.Persistent + PATH_FOLDER_BASE + aPath + aNameFile + ProfileManager.Instance.m_ExtensionFile;
        }

        /// <summary>
        /// Gets the path.
        /// </summary>
        protected string GetPath(string aPath)
        {
            aPath = PathToUnixFormat(aPath);
            if (aPath == PATH_FOLDER_BASE)
            {
                // "/" stays "/", so it can be joined directly with a file name.
                return aPath;
            }

            // Adds a trailing slash, e.g. "Saves" becomes "Saves/". A path already ending in one
            // gets a second, so "Saves/" becomes "Saves//".
            return aPath + PATH_FOLDER_BASE;
        }

        private void DisplayErrorInterface()
        {
            // Logged at Debug level; the calling method still returns its ReadWriteInstanceNull
            // code.
            Logger.Debug("No ISaveLoadMethod implementation initialized, use SetReadWriteMethods from ProfileManager.");
        }

        protected EDeleteResult InternalDeleteFile(string aPath, string aFileName, bool aUserFile)
        {
            // Checks run in order: back end set, registration present, then a selected user for
            // user files. The first failure decides the result.
            if (ReadWriteInstance == null)
            {
                DisplayErrorInterface();
                return EDeleteResult.ReadWriteInstanceNull;
            }

            string lFullPath;
            List<RegistrationInfo> lDataRegistration;

            // Built with the same concatenation as RegisterDic and with no slash conversion, so
            // aPath must match the registered form exactly.
            string lKey = aPath + aFileName;

            if (!IdRegistrationExist(lKey, aFileName, aUserFile))
            {
                return EDeleteResult.NoRegistrationForFile;
            }

            if (aUserFile)
            {
                // The user check follows the registration check, so an unregistered user file
                // reports NoRegistrationForFile even when no user is selected.
                if (string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
                {
                    return EDeleteResult.CurrentUserNotSelected;
                }

                lFullPath = GetUserPath(aPath, aFileName);
                lDataRegistration = m_DicDatasUser.ContainsKey(lKey) ? m_DicDatasUser[lKey] : null;
            }
            else
            {
                lFullPath = GetGlobalPath(aPath, aFileName);
                lDataRegistration = m_DicDatasGlobal.ContainsKey(lKey) ? m_DicDatasGlobal[lKey] : null;
            }

            return ReadWriteInstance.DeleteFile(lFullPath, lDataRegistration);
        }

        protected EFileExistsResult InternalFileExists(string aPath, string aFileName, bool aUserFile)
        {
            // Mirrors InternalDeleteFile in both its check order and how it resolves the path.
            if (ReadWriteInstance == null)
            {
                DisplayErrorInterface();
                return EFileExistsResult.ReadWriteInstanceNull;
            }

            string lFullPath;
            List<RegistrationInfo> lDataRegistration;

            string lKey = aPath + aFileName;

            if (!IdRegistrationExist(lKey, aFileName, aUserFile))
            {
                return EFileExistsResult.NoRegistrationForFile;
            }

            if (aUserFile)
            {
                if (string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
                {
                    return EFileExistsResult.CurrentUserNotSelected;
                }

                lFullPath = GetUserPath(aPath, aFileName);
                lDataRegistration = m_DicDatasUser.ContainsKey(lKey) ? m_DicDatasUser[lKey] : null;
            }
            else
            {
                lFullPath = GetGlobalPath(aPath, aFileName);
                lDataRegistration = m_DicDatasGlobal.ContainsKey(lKey) ? m_DicDatasGlobal[lKey] : null;
            }

            // The back end gets the resolved full path plus the key's registration list.
            return ReadWriteInstance.FileExists(lFullPath, lDataRegistration);
        }

        // associate a file (key) to a register
        protected Dictionary<string, List<RegistrationInfo>> m_DicDatasGlobal = new Dictionary<string, List<RegistrationInfo>>();
        /// <summary>
        /// User registrations use the same key form as global ones. The file resolves under
        /// whichever user is current at call time, so one registration serves every user.
        /// </summary>
        protected Dictionary<string, List<RegistrationInfo>> m_DicDatasUser = new Dictionary<string, List<RegistrationInfo>>();

        // All the profiles identified
        protected List<string> m_Profiles = new List<string>();
    }

    #endregion
}
