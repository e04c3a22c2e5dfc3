/*
 * Serializable AbstractCharacter subtype that adds a single skin string, which ToString shows.
 */
using System;

namespace com.garrarel.conman.character.type
{
	[Serializable]
	public class VendorCharacter : AbstractCharacter
	{

	//----------------------------------------------------
	//	Public Properties

		public string skin;
		
	//-----------------------------------
	//	Public Methods
		
		public override String ToString()
		{
			// A null skin prints as empty quotes, because C# concatenation treats null as an empty
			// string.
			return "[VendorCharacter skin=\"" + skin + "\"]";
		}

	//----------------------------------------------------
	}
}
