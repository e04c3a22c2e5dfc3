/*
 * Task kinds as bytes; the staff tasks come after EscortSurpriseVip.
 */
using UnityEngine;

public enum ETasks : byte {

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

	/// <summary>
	/// The explicit 19 leaves 18 without a member, since ChaseAttendant is 17; the members after it
	/// run on from 20 to 36.
	/// </summary>
	EscortSurpriseVip = 19,

	// Staff tasks listed by the tutorial's TargetStaffDependency (maintenance, promo, security), from 20 on.
	GarbageTakeout, Repair, TicketCollection, ColorWall, GarbageCan, Recycle, PhysicalKeyboardPuzzle, FloorCleaning,
	BordelAnvil, JerrySchedule, ArtistAutograph, FakeFirecracker, GooglyFill, ToastResharpening,
	ShoplifterSearch, CamgoDemonstration, CamgoTakedown
}
