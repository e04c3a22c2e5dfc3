/*
 * Wraps SaveMethodGlobal so that every file name it receives gets the "_Ad" suffix before
 * registration, lookup, load, save, reset, delete or existence checks. Registrations go into the
 * user or global dictionary according to the user-folder flag. Each load, save and reset rebuilds
 * the lookup key from path plus suffixed name, returns early when IdRegistrationExist rejects it,
 * and then calls the matching base method with the global path or, for user files, the user path.
 * User-file operations need ProfileManager.Instance.CurrentUser to be non-empty.
 */
namespace BelmeZa
{
	public class SaveMethodAdvanced : SaveMethodGlobal, ISaveMethodAdvanced
	{			

		/// <summary>
		/// File "Options" with path "Saves/" becomes "Options_Ad" and the lookup key
		/// "Saves/Options_Ad".
		/// </summary>
		private const string SUFFIX_ADVANCED = "_Ad";

		#region ISaveMethodAdvanced methods
		public string GetSuffixAdvanced { get { return SUFFIX_ADVANCED; } }

		/// <summary>
		/// Hides the base Register rather than overriding it, so a call through a
		/// SaveMethodGlobal-typed reference does not add the suffix.
		/// </summary>
		new public void Register(RegistrationInfo aInfoRegistration)
		{
            RegistrationInfo modifiedRegistrationInfo = aInfoRegistration;
            modifiedRegistrationInfo.m_File += SUFFIX_ADVANCED;

            // The flag read from the incoming registration picks the dictionary, while the stored
            // registration carries the suffixed file name.
            RegisterDic(aInfoRegistration.m_UserFolder ? m_DicDatasUser : m_DicDatasGlobal, modifiedRegistrationInfo);
		}

		new public void Unregister(string aPath, string aNameFile, string aManagerId, bool aUserOnly)
		{
			string nomFichier = aNameFile + SUFFIX_ADVANCED;
			// The key is built the same way as in the loaders, path followed by the suffixed name.
			UnregisterDic(aUserOnly ? m_DicDatasUser : m_DicDatasGlobal, aPath + nomFichier, aManagerId);
		}
		#endregion	

		#region other Methodes

		public void Unregister(RegistrationInfo aInfoRegistration)
		{
			Unregister(aInfoRegistration.m_Path, aInfoRegistration.m_File, aInfoRegistration.m_ManagerId, aInfoRegistration.m_UserFolder);		
		}

		public ELoadResult LoadDataFromFile(string aPath, string aNameFile, bool aUserFile)
		{	
			string nomFichier = aNameFile + SUFFIX_ADVANCED;
			string path = aPath + nomFichier;
			// This check runs before the dictionary index below, which would throw on a missing
			// key.
			if (!IdRegistrationExist(path, aNameFile, aUserFile)) return ELoadResult.NoRegistrationForFile;
			if (!aUserFile) return LoadDataFromFile(GetGlobalPath(aPath, nomFichier), m_DicDatasGlobal[path]);
			
			// For a user file with no current user, a warning is logged and CurrentUserNotSelected
			// is returned without loading.
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				return LoadDataFromFile(GetUserPath(aPath, nomFichier), m_DicDatasUser[path]);
			else Logger.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");	
			
			return ELoadResult.CurrentUserNotSelected;
		}


		public ELoadResult LoadPartialFromFile(string aPath, string aNameFile, string aManagerId, bool aUserFile)
		{		
			string nomFichier = aNameFile + SUFFIX_ADVANCED;
			string path = aPath + nomFichier;
			if (!IdRegistrationExist(path, aNameFile, aUserFile)) return ELoadResult.NoRegistrationForFile;
			
			if (!aUserFile)
				return LoadDataPartialFromFile(GetGlobalPath(aPath, nomFichier), aManagerId, m_DicDatasGlobal[path]);
			
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				return LoadDataPartialFromFile(GetUserPath(aPath, nomFichier), aManagerId, m_DicDatasUser[path]);
			else Logger.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");	
			
			return ELoadResult.CurrentUserNotSelected;
		}


		public ESaveResult SaveDataToFile(string aPath, string aNameFile, bool aUserFile)
		{	
			string nomFichier = aNameFile + SUFFIX_ADVANCED;
			string path = aPath + nomFichier;
			
			if (!IdRegistrationExist(path, aNameFile, aUserFile)) return ESaveResult.NoRegistrationForFile;	
			// Global files are saved without consulting the current user.
			if (!aUserFile) return SaveDataToFile(GetGlobalPath(aPath, nomFichier), m_DicDatasGlobal[path]);		
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				return SaveDataToFile(GetUserPath(aPath, nomFichier), m_DicDatasUser[path]);	
			else Logger.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");	
			
			return ESaveResult.CurrentUserNotSelected;
		}		
		
		public ESaveResult SavePartialFile(string aPath, string aNameFile, string aManagerId, bool aUserFile)
		{	
			string nomFichier = aNameFile + SUFFIX_ADVANCED;
			string path = aPath + nomFichier;
			if (!IdRegistrationExist(path, aNameFile, aUserFile)) return ESaveResult.NoRegistrationForFile;
			
			if (!aUserFile) return SaveDataPartialFile(GetGlobalPath(aPath, nomFichier), aManagerId, m_DicDatasGlobal[path]);
			
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				return SaveDataPartialFile(GetUserPath(aPath, nomFichier), aManagerId, m_DicDatasUser[path]);
			else Logger.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");	
			
			return ESaveResult.CurrentUserNotSelected;
		}

		public void ResetDataFile(string aPath, string aNameFile, bool aUserFile)
		{
			string nomFichier = aNameFile + SUFFIX_ADVANCED;
			string path = aPath + nomFichier;
			
			if (!IdRegistrationExist(path, aNameFile, aUserFile)) return;
			
			// Unlike load and save, a user file with no current user is skipped silently, with no
			// warning. Both branches pass the lookup key path rather than a global or user path.
			if (aUserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser)){
					ResetDataFile(path, m_DicDatasUser[path]);
				}
			} 
			else ResetDataFile(path, m_DicDatasGlobal[path]);	
		}

		public void ResetPartialFile(string aPath, string aNameFile, string aManagerId, bool aUserFile)
		{
			string nomFichier = aNameFile + SUFFIX_ADVANCED;
			string path = aPath + nomFichier;
			
			if (!IdRegistrationExist(path, aNameFile, aUserFile)) return;
			
			if (aUserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser)){
					ResetPartialFile(path, aManagerId, m_DicDatasUser[path]);
				}				
			}
			else ResetPartialFile(path, aManagerId, m_DicDatasGlobal[path]);
		}

		public EDeleteResult DeleteFile(string aPath, string aFileName, bool aUserFile)
		{
			string nomFichier = aFileName + SUFFIX_ADVANCED;
			// Only the name is suffixed here; no registration check is made before deleting.
			return InternalDeleteFile(aPath, nomFichier, aUserFile);
		}

		public EFileExistsResult FileExists(string aPath, string aFileName, bool aUserFile)
		{
			string nomFichier = aFileName + SUFFIX_ADVANCED;
			return InternalFileExists(aPath, nomFichier, aUserFile);
		}

		#endregion	
	}
}
