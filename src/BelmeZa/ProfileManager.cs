using UnityEngine;
using System.Collections.Generic;
using System.IO;
using BelmeZa;

using BelmeZa.CommonInterface.Common;

namespace BelmeZa
{
	/// <summary>
	/// ProfileManager est la liste de noms d'utilisateurs et permet de sauvegarder des informations pour
	/// chaque joueur. <para>
	/// Il est possible d'avoir plusieurs utilisateur ("Profile") dans le même jeu: chaque 
	/// utilisateur possède ses propres informations(ScorManager, HighscoreManager, CreditsManager,
	/// AchievementManager, parametre etc ..) ainsi que plusieurs sauvegardes pour pouvoir charger 
	/// et rejouer a un niveau qu'on a deja joué. </para>
	/// Les profils sont propres a chaque machine.
	/// </summary>
	[AllalorManager]
	public class ProfileManager : MonoBehaviour
	{
		/// <summary>
		/// Usage of the singleton.
		/// </summary>
		public static ProfileManager Instance { get; private set; }

		static ProfileManager ()
		{
			Instance = null ;
		}
		public string m_ExtensionFile = ".svg";
		public string m_NameFileGlobalBase = "BaseGlobalFile";
		/// <summary>
		/// nom du Sous-Dossier de sauvegarde
		/// </summary>
		protected string m_SaveGameSubFolder	= ""; 		// nom du Sous-Dossier de sauvegarde

		/// <summary>
		/// The save version of the profile manager save files.<para>
		/// It's use for backwards compatibility while loading old versions of save file.
		/// </para>
		/// start at 1
		/// </summary>
		public int m_SaveVersion	= 1;

		#region MonoBehaviour
		/// <summary>
		/// Initialisation de ProfileManager:
		/// - Initialisation du path de sauvegarde
		/// - Différenciation si l'on est soit Desktop soit WebPlayer
		/// </summary>
		protected virtual void Awake ()
		{
			InternalLogWrapper logger	= Debug.GetInternalLogger( Debug.GenerateLoggerName( typeof(ProfileManager) ) );

			if ( Instance != null )
			{
				logger.ErrorFormat( "{0} - Duplicate instance found '{1}': an instance already exists, we expect that this manager work as a singleton." +
								    "\nWill override '{2}' by the new one" , typeof(ProfileManager).Name, GetType().Name, Instance.GetType().Name);
			}

			// The last instance to wake replaces any earlier one; the error above is logged but
			// the earlier instance is kept alive and still registered with the save system.
			Instance = this ;

			// Every value the logic reads later is captured here, so the inspector fields and the
			// save sub-folder must be set before Awake runs; the getters are passed as delegates
			// so later changes to the extension, base name and version are still seen.
			ProfileManagerLogic.LogicInitArguments configuration	= new ProfileManagerLogic.LogicInitArguments()
			{
				m_PersistentDataPath		= Application.persistentDataPath + m_SaveGameSubFolder,
				m_LogWrapper				= logger,
				GetExtensionFile			= GetExtensionFile,
				GetNameFileGlobalBase		= GetNameFileGlobalBase,
				GetSaveVersion				= GetSaveVersion,
				m_IsWebPlayer				= Application.isWebPlayer,
				m_DirectoryWrapper			= new DirectoryWrapper(),
				m_SaveMethodAdvanced		= new SaveMethodAdvanced(),
				m_SaveMethodQuick			= new SaveMethodQuick(),
			};

			// The web player gets its own read/write backend; the choice is made once here and can
			// be replaced later through SetReadWriteMethods.
			if ( Application.isWebPlayer )
			{
				configuration.m_ReadWriteMethods	= new ReadWriteDataWebPlayer();
			}
			else
			{
				configuration.m_ReadWriteMethods	= new ReadWriteData();
			}

			// The logic object is only created in Awake, so every member below that uses it
			// without a null check throws if it is called before Awake.
			m_ManagerLogic	= new ProfileManagerLogic();
			m_ManagerLogic.Init( configuration );
		}
		#endregion

		#region Variable Member
		private ProfileManagerLogic m_ManagerLogic ;
		#endregion

		/// <summary>
		/// Save and load only the data located in all directory of the ProfileManager location.
		/// </summary>
		public void LoadDataManager ()
		{
			m_ManagerLogic.LoadDataManager() ;
		}

		/// <summary>
		/// Save and load only the data located in all directory of the ProfileManager location.
		/// </summary>
		public void SaveDataManager ()
		{
			m_ManagerLogic.SaveDataManager() ;
		}

		/// <summary>
		/// Called on Destroy.
		/// </summary>
		protected void OnDestroy ()
		{
			// Unregisters the global base file from the save system, so no later global save or
			// load calls back into this destroyed component.
			m_ManagerLogic.OnDestroy();
		}
		#region Methods Flux
		/// <summary>
		/// Can called when we go in / off the game
		/// </summary>
		/// <param name='aFocus'>
		/// bool
		/// </param>
		protected virtual void OnApplicationFocus(bool aFocus)
		{
		}

		/// <summary>
		/// Can be called something that kill a game. 
		/// </summary>
		protected virtual void OnApplicationQuit()
		{
		}
		#endregion

		#region Accessors

		/// <summary>
		/// Return à:
		/// Application.persistentDataPath + the save sub-folder
		/// </summary>
		/// <value>
		/// string
		/// </value>
		public string Persistent
		{
			get { return m_ManagerLogic.Persistent ; }
		}

		/// <summary>
		/// Return à:
		/// Application.persistentDataPath + the save sub-folder + "/User/"
		/// </summary>
		/// <value>
		/// string
		/// </value>
		public string PersistentUser
		{
			get { return m_ManagerLogic.PersistentUser ; }
		}

		/// <summary>
		/// Return currentUser.
		/// </summary>
		/// <value>
		/// string
		/// </value>
		public string CurrentUser
		{
			get { return m_ManagerLogic.CurrentUser ; }
		}
		#endregion

		#region PublicMethods
		/// <summary>
		/// Set the global array instance for the save methods.
		/// </summary>
		/// <param name='aReadWriteInstance'>
		/// an Instance.
		/// </param>
		public void SetReadWriteMethods (ISaveLoadMethods aReadWriteInstance)
		{
			m_ManagerLogic.SetReadWriteMethods( aReadWriteInstance );
		}

		/// <summary>
		/// Loads the overall data of the ProfileManager.
		/// </summary>
		/// <param name='aBinread'>
		/// BinaryReader
		/// </param>
		/// <param name='aVersion'>
		/// le numero de version de sauvegarde .
		/// </param>
		public void Load (BinaryReader aBinread, int aVersion)
		{
			m_ManagerLogic.Load( aBinread, aVersion );
		}

		/// <summary>
		/// Saves the overall data of the ProfileManager.
		/// </summary>
		/// <param name='aBinwrite'>
		/// BinaryWriter
		/// </param>
		public void Save (BinaryWriter aBinwrite)
		{
			m_ManagerLogic.Save( aBinwrite );
		}

		/// <summary>
		/// Reset all variable.
		/// </summary>
		public void Reset ()
		{
			// Reset is guarded because the save system or Unity can call it before Awake has
			// created the logic object.
			if ( m_ManagerLogic != null )
			m_ManagerLogic.Reset();
		}

		/// <summary>
		/// Select the Profile of user.<para>
		/// Create it if it don't find the entry.</para>
		/// </summary>
		/// <param name='aProfileName'>
		/// Name of the user.
		/// </param>
		public void SelectProfile (string aProfileName)
		{
			// Adds the name when it is not yet listed, makes it current and writes the global file
			// at once.
			m_ManagerLogic.SelectProfile( aProfileName );
		}

		/// <summary>
		/// Destroy the profile if it exist in the list.<para>
		/// Also it destroy the direcctory of the user associated to it.
		/// </para>
		/// </summary>
		/// <param name='aProfileName'>
		/// Name of the user.
		/// </param>
		/// <returns>
		/// bool: if the user has been remove sucefully.
		/// </returns>
		public bool DestroyProfile (string aProfileName)
		{
			// Returns false and writes nothing when the name is not in the list; otherwise the
			// user folder is deleted recursively and the global file is saved.
			return m_ManagerLogic.DestroyProfile( aProfileName );
		}

		/// <summary>
		/// Reset all the users' profiles.
		/// </summary>
		public void ResetProfiles ()
		{
			// Only empties the in-memory list; the user folders on disk and the current user stay,
			// and nothing is saved.
			m_ManagerLogic.ResetProfiles();
		}
		#endregion

		#region Methods Writing Reading
		/// <summary>
		/// Get the extension of the file<para>
		/// The extension is hard writen.</para>
		/// </summary>
		/// <returns>
		/// The extension file.
		/// </returns>
		private string GetExtensionFile ()
		{
			return m_ExtensionFile ;
		}

		private string GetNameFileGlobalBase ()
		{
			return m_NameFileGlobalBase;
		}

		private int GetSaveVersion ()
		{
			return m_SaveVersion;
		}
		#endregion

		#region Accessor Static
		/// <summary>
		/// Quick save pour des cas cas particuliers, attention, il permet un acces rapide mais
		/// n'effectue pas de test preventif afin de voir si le dossier et le fichier a l'emplacement 
		/// indiqué existe bien.<para>
		/// 
		/// Pour utiliser cette méthode de sauvegarde les problematiques suivantes doivent êtres considérés :</para>
		/// - Il doit toujours avoir un save sur le dossier principal
		/// - Les sauvegardes doivent toujours se faire dans les dossiers des utilisateurs, sous peine
		/// d'etre effacé lors d'une connexion.
		/// </summary>
		public static SaveMethodQuick InstanceQuick
		{
			// These statics are filled by the last Init, so they are null until an instance has
			// woken.
			get { return ProfileManagerLogic.InstanceQuick ; }
		}

		/// <summary>
		/// Advanced save where it check also if existing.<para>
		/// This save method has no problem to start with.</para>
		/// </summary>
		public static SaveMethodAdvanced InstanceAdvanced
		{
			// The cast fails at runtime if the advanced save method given in Init is not a
			// SaveMethodAdvanced.
			get { return (SaveMethodAdvanced) ProfileManagerLogic.InstanceAdvanced ; }
		}

		/// <summary>
		/// Retourne "@CurUser" (pour "current User").
		/// </summary>
		/// <value>
		/// "@CurUser"
		/// </value>
		public static string USER_DIRECTORY
		{
			get { return ProfileManagerLogic.GetUserDirectory ; }
		}

		/// <summary>
		/// Equals to USER_DIRECTORY
		/// </summary>
		/// <seealso cref="USER_DIRECTORY"/>
		/// <value>
		/// "@CurUser"
		/// </value>
		[System.Obsolete("use USER_DIRECTORY instead")]
		public static string REPERTORY_USER
		{
			get { return ProfileManagerLogic.GetUserDirectory ; }
		}

		/// <summary>
		/// Retourne COPY_SAVE_EXTENSION.
		/// </summary>
		/// <value>
		/// "CopySave"<para>
		/// string.
		/// </para>
		/// </value>
		public static string COPY_SAVE_EXTENSION
		{
			get { return ProfileManagerLogic.GetCopySaveExtension ; }
		}

		[System.Obsolete("use COPY_SAVE_EXTENSION instead")]
		public static string EXTENSION_COPY_SAVE
		{
			get { return ProfileManagerLogic.GetCopySaveExtension ; }
		}

		/// <summary>
		/// Is "User" .
		/// </summary>
		/// <value>
		/// "User" .
		/// </value>
		public static string USER_DIRECTORY_NAME
		{
			get { return ProfileManagerLogic.GetUserDirectoryName ; }
		}
		#endregion

		#region MethodItem
		/// <summary>
		/// Determines whether this instance has load.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has load; otherwise, <c>false</c>.
		/// </value>
		public bool FirstLoadComplete
		{
			get { return m_ManagerLogic.FirstLoadComplete; }
			// Set by the game; it is only persisted on the next global save.
			set { m_ManagerLogic.FirstLoadComplete = value ; }
		}

		/// <summary>
		/// Gets the profile list.<para>
		/// And loads the profile list.</para>
		/// </summary>
		/// <value>
		///  List<string>
		/// </value>
		public List<string> GetProfiles
		{
			// Each read rescans the profile folders on disk and adds any new folder name, so the
			// returned list can grow between calls.
			get { return m_ManagerLogic.GetProfiles; }
		}
		#endregion
	} //class ProfileManager
}
