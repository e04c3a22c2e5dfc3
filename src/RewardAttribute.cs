/*
 * Attribute that tags a member with a unique reward name and a doober type.
 */
using System;


public class RewardAttribute : Attribute {
	public readonly string UniqueName;
	public readonly EDooberType DooberType;

	public RewardAttribute( string aUniqueName, EDooberType aDooberType ) {
		UniqueName = aUniqueName;
		DooberType = aDooberType;
	}
}
