/*
 * Serializable AbstractCharacter subtype that adds two ints, a superfan reference identifier and a
 * rank. Its only logic is a debug string.
 */
using UnityEngine;
using System;

namespace com.garrarel.conman.character.type
{
	[Serializable]
	public class SuperfanCharacter : AbstractCharacter
	{

	//----------------------------------------------------
	//	Public Properties

		public int superfanReferenceIdentifier;
		public int rank;
	
	//-----------------------------------
	//	Public Methods
		
		public override String ToString()
		{
			// Only the two fields declared here are printed, not inherited ones.
			return "[SuperfanCharacter superfanReferenceIdentifier=\"" + superfanReferenceIdentifier + "\", rank=\"" + rank + "\"]";
		}

	//----------------------------------------------------
	}
}
