using UnityEngine;

public enum ETasks : byte {

	/// <summary>
	/// Values are implicit up to ChaseAttendant, which is 18. EscortSurpriseVip is pinned at 19, so
	/// any task inserted earlier would collide with it.
	/// </summary>
	None,
	ConductSurvey,
	DistributeSwag,
	PatrolConvention,
	PaperPlease,
	
	FanBusScifi,
	FanBusFantasy,
	FanBusHorror,
	FanBusSuper,
	
	EmptyGarbageBinLevel1,
	EmptyGarbageBinLevel2,
	EmptyGarbageBinLevel3,
	
	CleaningToiletLevel1,
	CleaningToiletLevel2,
	CleaningToiletLevel3,
	CleaningVomit,
	
	ExorciseFlushtergeist,
	ChaseAttendant,

	EscortSurpriseVip = 19
}
