/*
 * Save record holding a reference identifier and a reward-analytic logging flag.
 */
using System;
using FullSerializer;


[Serializable]
public class ConBagSaveData {
	
	[fsProperty( "rid" )]
	public int ReferenceIdentifier;
	
	[fsProperty( "ana" )]
	public bool LogRewardAnalytic;

}
