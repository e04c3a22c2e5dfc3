/*
 * Keeps the list of player profile names, the current user and a first-load flag, and persists
 * them as one global file in the root folder through the advanced save method. Init must run
 * first: it stores the configuration, derives the persistent and per-user paths, publishes the
 * quick and advanced save methods as statics, and sets the shared read/write instance. It then
 * registers Load, Save and Reset for the global file and loads that file. SelectProfile and
 * DestroyProfile change the list and save the global file at once, while reading GetProfiles or
 * selecting a profile first merges in the folder names found under the user directory.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using OptimizedSerialization;
using BelmeZa.CommonInterface.Common;

namespace BelmeZa
{
	internal class ProfileManagerLogic
	{
		/// <summary>
		/// Bundles everything Init needs; the Func members are read at call time, so a changed save
		/// version on the owner is picked up by the next Save.
		/// </summary>
		public class LogicInitArguments
		{
			public string					m_PersistentDataPath;
			public InternalLogWrapper		m_LogWrapper;
			public bool						m_IsWebPlayer;
			public ISaveLoadMethods			m_ReadWriteMethods;
			public Func<string>				GetExtensionFile;
			public Func<string>				GetNameFileGlobalBase;
			public Func<int>				GetSaveVersion;
			public IDirectoryWrapper		m_DirectoryWrapper;
			public ISaveMethodAdvanced		m_SaveMethodAdvanced;
			public SaveMethodQuick			m_SaveMethodQuick;
		}

		private const string USER_DIRECTORY = "@CurUser";
		private const string COPY_SAVE_EXTENSION = "CopySave";
		private const string STRING_GUEST = "Guest";
		private const string USER_DIRECTORY_NAME = "User";
		/// <summary>
		/// These are static so the save methods can be reached without an instance; each Init
		/// overwrites them, so the most recently initialised logic wins.
		/// </summary>
		private static SaveMethodQuick s_SaveMethodQuick;
		private static ISaveMethodAdvanced s_SaveMethodAdvanced;
		private static InternalLogWrapper	s_Logger;
		#region variables members
		private bool m_FirstLoadComplete = false;
		private List<string> m_Profiles = new List<string>();
		private string m_CurrentUser = STRING_GUEST;
		private string m_Persistent = string.Empty;
		private string m_PersistentUser = string.Empty;
		private LogicInitArguments m_LogicInitArguments;
		private Action m_LoadProfileMethod;
		#endregion
		#region PublicMethods
		public static SaveMethodQuick InstanceQuick
		{
			get { return s_SaveMethodQuick ; }
		}

		public static ISaveMethodAdvanced InstanceAdvanced
		{
			get { return s_SaveMethodAdvanced ; }
		}

		public static string GetUserDirectory
		{
			get { return USER_DIRECTORY ; }
		}

		public static string GetCopySaveExtension
		{
			get { return COPY_SAVE_EXTENSION ; }
		}

		public Action LoadProfileMethod
		{
			// Falls back to LoadProfileList when nothing is assigned, so assigning null through
			// the setter restores the default on the next read.
			get { return m_LoadProfileMethod ?? (m_LoadProfileMethod = LoadProfileList); }
			set { m_LoadProfileMethod = value ; }
		}

		public static string GetUserDirectoryName
		{
			get { return USER_DIRECTORY_NAME ; }
		}
		
		public bool FirstLoadComplete
		{
			get { return m_FirstLoadComplete; }
			set { m_FirstLoadComplete = value ; }
		}

		public List<string> GetProfiles
		{
			get
			{
				// Each read rescans the user folder, so this getter does disk work; names already
				// in the list stay even if their folder no longer exists.
				LoadProfileMethod();
				return m_Profiles;
			}
		}

		public List<string> ProfilesList
		{
			get { return m_Profiles ; }
			set { m_Profiles = value ; }
		}

		public string GetGuestString
		{
			get { return STRING_GUEST ; }
		}

		public void Init( LogicInitArguments aInitArgsArguments )
		{
			m_LogicInitArguments	= aInitArgsArguments ;

			m_Persistent			= m_LogicInitArguments.m_PersistentDataPath ;
			// For example, a persistent path "/data/save" gives "/data/save/User/"; DestroyProfile
			// and LoadProfileList append a profile name directly to this string.
			m_PersistentUser		= m_LogicInitArguments.m_PersistentDataPath + "/" + USER_DIRECTORY_NAME + "/";


			s_Logger				= m_LogicInitArguments.m_LogWrapper;
			s_SaveMethodAdvanced	= m_LogicInitArguments.m_SaveMethodAdvanced;
			s_SaveMethodQuick		= m_LogicInitArguments.m_SaveMethodQuick;
			SetReadWriteMethods( m_LogicInitArguments.m_ReadWriteMethods );

			LoadProfileMethod		= LoadProfileList;


			InitializeSelf();
		}

		private void InitializeSelf()
		{
			// Registered under folder "/" with the key "ProfileManager"; OnDestroy must unregister
			// with the same folder, file name and key.
			SaveMethodGlobal.RegistrationInfo	aRegisterInfo	= new SaveMethodGlobal.RegistrationInfo( "/",
																	m_LogicInitArguments.GetNameFileGlobalBase(),
																	"ProfileManager",
																	Load,
																	Save, 
																	Reset,
																	0, 
																	false, 
																	false );

			InstanceAdvanced.Register( aRegisterInfo );

			//Load Register
			if ( InstanceAdvanced.LoadDataFromFile( "/", m_LogicInitArguments.GetNameFileGlobalBase(), false ) != ELoadResult.Success )
				InstanceAdvanced.ResetDataFile( "/", m_LogicInitArguments.GetNameFileGlobalBase(), false );
		}

		public void LoadDataManager ()
		{
			InstanceAdvanced.LoadDataFromFile( "/", m_LogicInitArguments.GetNameFileGlobalBase(), false ) ;
		}

		public void SaveDataManager ()
		{
			InstanceAdvanced.SaveDataToFile( "/", m_LogicInitArguments.GetNameFileGlobalBase(), false );

		}
		
		public void OnDestroy()
		{
			InstanceAdvanced.Unregister( "/", m_LogicInitArguments.GetNameFileGlobalBase(), "ProfileManager", false );
		}
		
		public string Persistent
		{
			get { return m_Persistent ; }
		}

		public string PersistentUser
		{
			get { return m_PersistentUser ; }
		}

		public string CurrentUser
		{
			get { return m_CurrentUser ; }
		}
		
		/// <summary>
		/// See <see cref="ProfileManager.SetReadWriteMethods"/>
		/// </summary>
		/// <param name="aReadWriteInstance"></param>
		public void SetReadWriteMethods ( ISaveLoadMethods aReadWriteInstance )
		{
			SaveMethodGlobal.ReadWriteInstance	= aReadWriteInstance ;
		}

		public void Load( BinaryReader aBinread, int aVersion )
		{
			int nSaveVersion;
			// The leading version decides which fields follow: a file written at version 0 ends
			// after the current user, so m_Profiles keeps whatever it held before; a negative
			// version reads nothing more.
			OptzSerializer<int>.Read( aBinread, out nSaveVersion );

			if ( nSaveVersion >= 0 ) //V0
			{
				OptzSerializer<bool>.Read( aBinread, out m_FirstLoadComplete );
				OptzSerializer<string>.Read( aBinread, out m_CurrentUser );
			}
			if ( nSaveVersion >= 1 ) //V1
			{
				OptzSerializer<List<string>,string>.Read( aBinread, out m_Profiles );
			}
		}

		/// <summary>
		/// Saves the data to the specified aBinwrite.
		/// </summary>
		/// <param name='aBinwrite'>
		/// A binwrite.
		/// </param>
		public void Save( BinaryWriter aBinwrite )
		{
			// All fields are always written after the version, so this order must match the reads
			// in Load: version, first-load flag, current user, profile list.
			int nSaveVersion = m_LogicInitArguments.GetSaveVersion();
			OptzSerializer<int>.Write( aBinwrite, nSaveVersion );
			OptzSerializer<bool>.Write( aBinwrite, m_FirstLoadComplete );
			OptzSerializer<string>.Write( aBinwrite, m_CurrentUser );
			OptzSerializer<List<string>,string>.Write( aBinwrite, m_Profiles );
		}
		
		/// <summary>
		/// See <see cref="BelmeZa.ProfileManager.Reset()"/>
		/// </summary>
		public void Reset()
		{
			m_FirstLoadComplete = false;
			m_CurrentUser = STRING_GUEST;
			m_Profiles.Clear();
		}

		public void SelectProfile ( string aProfileName )
		{
			LoadProfileMethod();

			// Find returns null when the name is absent, so an existing name is never added twice;
			// both branches make it the current user.
			string sUser = m_Profiles.Find( aUser => aUser == aProfileName ) ;
			if ( sUser == null )
			{
				m_Profiles.Add( aProfileName ) ;
				m_CurrentUser	= aProfileName ;
			}
			else
			{
				m_CurrentUser	= aProfileName ;
			}

			InstanceAdvanced.SaveDataToFile( "/", m_LogicInitArguments.GetNameFileGlobalBase(), false );
		}

		public bool DestroyProfile ( string aProfileName )
		{
			if ( m_Profiles.Remove( aProfileName ) )
			{
				// Destroying the current profile leaves the current user empty, not "Guest" as
				// Reset does.
				if ( m_CurrentUser == aProfileName )
					m_CurrentUser	= string.Empty ;

				// The wrapper deletes recursively, so everything saved under that user's folder
				// goes with it.
				if ( m_LogicInitArguments.m_DirectoryWrapper.Exists( m_PersistentUser + aProfileName ) )
				{
					m_LogicInitArguments.m_DirectoryWrapper.Delete( m_PersistentUser + aProfileName );
				}

				InstanceAdvanced.SaveDataToFile( "/", m_LogicInitArguments.GetNameFileGlobalBase(), false );
				return true;
			}
			
			return false;
		}

		public void ResetProfiles ()
		{
			// Unlike Reset, this keeps the current user and first-load flag and does not save the
			// global file.
			if ( m_Profiles == null )
			{	m_Profiles = new List<string>(); }
			else
			{	m_Profiles.Clear(); }
		}

		public void LoadProfileList()
		{
			// Scans the "/User/" folder where the user files are saved and that DestroyProfile
			// deletes from.
			string sPathUser = m_PersistentUser ;

			// On the web player no folder scan happens; the list comes only from the loaded global
			// file.
			if ( ! m_LogicInitArguments.m_IsWebPlayer
				&& m_LogicInitArguments.m_DirectoryWrapper.Exists( sPathUser ) )
			{
				string[] aFolders = m_LogicInitArguments.m_DirectoryWrapper.GetDirectories( sPathUser );
				string sDirectoryName;

				foreach ( string stDir in aFolders)
				{
					// The wrapper returns the last path segment without extension as the profile
					// name; Contains keeps names found both on disk and in the saved list from
					// being duplicated.
					sDirectoryName	= m_LogicInitArguments.m_DirectoryWrapper.GetFileName(stDir) ;

					if ( !m_Profiles.Contains( sDirectoryName ) )
						m_Profiles.Add( sDirectoryName ) ;
				}
			}
		} //methode LoadProfileList
		#endregion
	} //Class ProfileManagerLogic
}
