using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

namespace BelmeZa
{
    /// <summary>
    /// Save and Load Quick Save File method
    /// Use Register to declare the file in your
    /// profile manager system
    /// </summary>
    public class SaveMethodQuick : SaveMethodGlobal
    {
        /// <summary>
        /// Appended to every file name, so quick saves never share a key or file with normal saves
        /// of the same name.
        /// </summary>
        private const string SUFFIX_QUICK = "_Qu";
        private const string PATH_FOLDER_BASE = "/";
        /// <summary>
        /// All quick-save registrations share this manager id, so registering the same name twice
        /// logs a duplicate error.
        /// </summary>
        private const string NAME_MANAGER_DEFAULT = "QuickManagerId";

        public string GetSuffixQuick { get { return SUFFIX_QUICK; } }

        /// <summary>
        /// Method to register a new file on the profile manager system
        /// </summary>
        public void Register(string aNameFile, Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset, int aVersion, bool aUserfolder, bool aCloudBackup)
        {
            string lNewNameFile = aNameFile + SUFFIX_QUICK;
            // m_File keeps the name without the suffix, while the dictionary key and the file on
            // disk both use the suffixed name.
            RegistrationInfo lInfoRegistration = new RegistrationInfo(PATH_FOLDER_BASE, aNameFile, NAME_MANAGER_DEFAULT, aLoad, aSave, aReset, aVersion, aUserfolder, aCloudBackup);
            // Key is "/" + name + "_Qu", e.g. "Slot1" gives "/Slot1_Qu".
            RegisterDic(aUserfolder ? m_DicDatasUser : m_DicDatasGlobal, PATH_FOLDER_BASE + lNewNameFile, lInfoRegistration);
        }

        public void Register(string aNameFile, Func<BinaryReader, int, uint, IEnumerator> aLoadAsync, uint aLoadAsyncMaxIterations, Action<BinaryWriter> aSave, Action aReset, int aVersion, bool aUserfolder, bool aCloudBackup)
        {
            string lNewNameFile = aNameFile + SUFFIX_QUICK;
            RegistrationInfo lInfoRegistration = new RegistrationInfo(PATH_FOLDER_BASE, aNameFile, NAME_MANAGER_DEFAULT, aLoadAsync, aLoadAsyncMaxIterations, aSave, aReset, aVersion, aUserfolder, aCloudBackup);
            RegisterDic(aUserfolder ? m_DicDatasUser : m_DicDatasGlobal, PATH_FOLDER_BASE + lNewNameFile, lInfoRegistration);
        }

        /// <summary>
        /// Method to unregister a file
        /// </summary>
        public void Unregister(string aNameFile, bool aUserOnly)
        {
            string lNewNameFile = aNameFile + SUFFIX_QUICK;
            // aUserOnly picks the dictionary, so it must match the aUserfolder given to Register.
            UnregisterDic(aUserOnly ? m_DicDatasUser : m_DicDatasGlobal, PATH_FOLDER_BASE + lNewNameFile, NAME_MANAGER_DEFAULT);
        }

        /// <summary>
        /// Method to load from a file from the aNameFile and the aUserFile
        /// If the file is a user your must set the curent user before load
        /// </summary>
        public ELoadResult LoadDataFromFile(string aNameFile, bool aUserFile)
        {
            string lKey;
            string lNameFile;
            lNameFile = aNameFile + SUFFIX_QUICK;
            lKey = PATH_FOLDER_BASE + lNameFile;

            // The error message shows the unsuffixed name the caller passed.
            if (!IdRegistrationExist(lKey, aNameFile, aUserFile))
            {
                return ELoadResult.NoRegistrationForFile;
            }

            if (!aUserFile)
            {
                return LoadDataFromFile(GetGlobalPath(PATH_FOLDER_BASE, lNameFile), m_DicDatasGlobal[lKey]);
            }

            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                return LoadDataFromFile(GetUserPath(PATH_FOLDER_BASE, lNameFile), m_DicDatasUser[lKey]);
            }

            Logger.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");
            return ELoadResult.CurrentUserNotSelected;
        }

        public IEnumerator LoadDataFromFileAsync(string aNameFile, bool aUserFile)
        {
            string lNameFile = aNameFile + SUFFIX_QUICK;
            string lKey = PATH_FOLDER_BASE + lNameFile;

            // Failures are reported only through m_LastLoadResult, since this enumerator returns
            // no value.
            if (!IdRegistrationExist(lKey, aNameFile, aUserFile))
            {
                m_LastLoadResult = ELoadResult.NoRegistrationForFile;
            }
            else if (!aUserFile)
            {
                yield return LoadDataFromFileAsync(GetGlobalPath(PATH_FOLDER_BASE, lNameFile), m_DicDatasGlobal[lKey]);
            }
            else if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                yield return LoadDataFromFileAsync(GetUserPath(PATH_FOLDER_BASE, lNameFile), m_DicDatasUser[lKey]);
            }
            else
            {
                Logger.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");
                m_LastLoadResult = ELoadResult.CurrentUserNotSelected;
            }
        }

        /// <summary>
        /// Method to save to a file from the aNameFile and the aUserFile
        /// If the file is a user your must set the curent user before save
        /// </summary>
        public ESaveResult SaveDataToFile(string aNameFile, bool aUserFile)
        {
            string lKey;
            string lNameFile;
            lNameFile = aNameFile + SUFFIX_QUICK;
            lKey = PATH_FOLDER_BASE + lNameFile;

            if (!IdRegistrationExist(lKey, aNameFile, aUserFile))
            {
                return ESaveResult.NoRegistrationForFile;
            }

            if (!aUserFile)
            {
                return SaveDataToFile(GetGlobalPath(PATH_FOLDER_BASE, lNameFile), m_DicDatasGlobal[lKey]);
            }

            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                return SaveDataToFile(GetUserPath(PATH_FOLDER_BASE, lNameFile), m_DicDatasUser[lKey]);
            }

            Logger.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");
            return ESaveResult.CurrentUserNotSelected;
        }

        /// <summary>
        /// Method to reset a file
        /// If the file is a user your must set the curent user before save
        /// </summary>
        public void ResetDataFile(string aNameFile, bool aUserFile)
        {
            string lKey;
            string lNameFile;
            lNameFile = aNameFile + SUFFIX_QUICK;
            lKey = PATH_FOLDER_BASE + lNameFile;

            if (!IdRegistrationExist(lKey, aNameFile, aUserFile))
            {
                return;
            }

            // With no current user, a user-file reset is skipped silently, with no warning and no
            // result.
            if (aUserFile)
            {
                if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
                {
                    // The key, not a full path, is passed; it is used only to name the file in
                    // warnings.
                    ResetDataFile(lKey, m_DicDatasUser[lKey]);
                }
            }
            else
            {
                ResetDataFile(lKey, m_DicDatasGlobal[lKey]);
            }
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        public EDeleteResult DeleteFile(string aFileName, bool aUserFile)
        {
            string lFileName = aFileName + SUFFIX_QUICK;
            // The suffix is added here, and InternalDeleteFile builds "/" + name + "_Qu", the same
            // key Register used.
            return InternalDeleteFile(PATH_FOLDER_BASE, lFileName, aUserFile);
        }

        /// <summary>
        /// Files exists.
        /// </summary>
        public EFileExistsResult FileExists(string aFileName, bool aUserFile)
        {
            string lFileName = aFileName + SUFFIX_QUICK;
            return InternalFileExists(PATH_FOLDER_BASE, lFileName, aUserFile);
        }
    }
}
