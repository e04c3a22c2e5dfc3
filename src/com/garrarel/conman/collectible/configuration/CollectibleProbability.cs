/*
 * Serializable weighted entry that ties a reference identifier to an enabled flag and a weight. A
 * new instance starts enabled with weight 1.
 */
using System;

namespace com.garrarel.conman.collectible.configuration
{
	[Serializable]
	public class CollectibleProbability
	{
		public bool enabled = true;
		public int referenceIdentifier;
		public double weight = 1;

		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[CollectibleProbability enabled=\"" + enabled + "\", referenceIdentifier=\"" + referenceIdentifier + "\", weight=\"" + weight + "\"]";
		}
	}
}
