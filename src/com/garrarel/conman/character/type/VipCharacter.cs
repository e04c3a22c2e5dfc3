/*
 * Serializable AbstractCharacter subtype that holds one int, a VIP reference identifier, and
 * prints it in ToString.
 */
using System;

namespace com.garrarel.conman.character.type
{
	[Serializable]
	public class VipCharacter : AbstractCharacter 
	{

	//----------------------------------------------------
	//	Public Properties
	
		public int vipReferenceIdentifier;
		
	//-----------------------------------
	//	Public Methods
		
		public override String ToString()
		{
			// Inherited fields are not part of this string.
			return "[VipCharacter vipReferenceIdentifier=\"" + vipReferenceIdentifier + "\"]";
		}

	//----------------------------------------------------

	}
}
