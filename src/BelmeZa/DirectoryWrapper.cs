using BelmeZa.CommonInterface.Common;

namespace BelmeZa
{
	/// <summary>
	/// Directory wrapper.
	/// Wrap un wrapper gere la compatibilité entre le WebPlayer et le PC
	/// </summary>
	public class DirectoryWrapper:IDirectoryWrapper
	{
		public DirectoryWrapper()
		{

		}

		public bool Exists( string aPath )
		{
			return AllalorTools.IO.Directory.Exists( aPath );
		}
		
		public void Delete( string aPath )
		{
			// Deletion is recursive, so every save inside the profile folder goes with it.
			AllalorTools.IO.Directory.Delete( aPath, true );
		}
		
		public string[] GetDirectories( string aPath )
		{
			return AllalorTools.IO.Directory.GetDirectories( aPath );
		}
		
		public string GetFileName( string aPath )
		{
			// Folder names are taken without extension, so a folder named with a dot loses its
			// last suffix as a profile name.
			return AllalorTools.IO.File.GetFileName( aPath, bWithExtension: false );
		}
	
	}
	
}// namespace BelmeZa
