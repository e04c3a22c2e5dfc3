/*
 * Singleton that owns the combat crowd. Init builds fixed lists of positive and negative reaction
 * animations. Preload is a coroutine that fills the crowd, and each reaction call gives every
 * registered member an animation drawn from one list. For each CombatCrowdMember under
 * CrowdContainer, Preload picks a random character and initializes it. The member is made a fan
 * half the time, but only when the user level meets the attendees configuration. Preload waits
 * until that member is ready before moving on, then builds the NPC clip and waits for it.
 * Reactions only reach members that Preload has added so far.
 */
using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.character.type;
using BelmeZa;
using UnityEngine;

public class CombatCrowdOperator : MonoSingleton<CombatCrowdOperator>
{
	/// <summary>
	/// Passed to each member's delayed PlayAnimation, so start times spread between 0 and 1.
	/// </summary>
	private const float MaximumDelayBeforeAnimation = 1f;

	public GameObject CrowdContainer;
	public NpcMovieClipCreator AlanCreator;

	private readonly List<CombatCrowdMember> mCombatCrowdMemberList = new List<CombatCrowdMember>();
	private readonly List<CombatCrowdAnimation> mPositiveAnimationList = new List<CombatCrowdAnimation>();
	private readonly List<CombatCrowdAnimation> mNegativeAnimationList = new List<CombatCrowdAnimation>();

	protected override void Init()
	{
		CreatePositiveCrowdMemberAnimations();
		CreateNegativeCrowdMemberAnimations();
	}

	/// <summary>
	/// Each entry's phases play in order. Applause plays "in", then loops 4 to 7 times (the int
	/// Random.Range excludes the maximum), then plays "out" and returns to idle.
	/// </summary>
	private void CreatePositiveCrowdMemberAnimations()
	{
		CombatCrowdAnimation combatCrowdAnimation;

		combatCrowdAnimation = new CombatCrowdAnimation();
		combatCrowdAnimation.PhaseList = new CombatCrowdAnimationPhase[3];
		combatCrowdAnimation.PhaseList[0] = new CombatCrowdAnimationPhase {AnimationName = "applause/in"};
		combatCrowdAnimation.PhaseList[1] = new CombatCrowdAnimationPhase
			{AnimationName = "applause/loop", MinimumRepetitions = 4, MaximumRepetitions = 8};
		combatCrowdAnimation.PhaseList[2] = new CombatCrowdAnimationPhase {AnimationName = "applause/out"};
		
		mPositiveAnimationList.Add(combatCrowdAnimation);

		combatCrowdAnimation = new CombatCrowdAnimation();
		combatCrowdAnimation.PhaseList = new CombatCrowdAnimationPhase[1];
		// A single phase with no repetitions plays once, and then the member returns to idle.
		combatCrowdAnimation.PhaseList[0] = new CombatCrowdAnimationPhase {AnimationName = "pictures/out"};

		mPositiveAnimationList.Add(combatCrowdAnimation);

		combatCrowdAnimation = new CombatCrowdAnimation();
		combatCrowdAnimation.PhaseList = new CombatCrowdAnimationPhase[1];
		// A single looping phase: dance runs 2 or 3 cycles, then idle.
		combatCrowdAnimation.PhaseList[0] = new CombatCrowdAnimationPhase
			{AnimationName = "dance/loop", MinimumRepetitions = 2, MaximumRepetitions = 4};

		mPositiveAnimationList.Add(combatCrowdAnimation);

		combatCrowdAnimation = new CombatCrowdAnimation();
		combatCrowdAnimation.PhaseList = new CombatCrowdAnimationPhase[3];
		combatCrowdAnimation.PhaseList[0] = new CombatCrowdAnimationPhase {AnimationName = "tweet/in"};
		combatCrowdAnimation.PhaseList[1] = new CombatCrowdAnimationPhase
			{AnimationName = "tweet/loop", MinimumRepetitions = 2, MaximumRepetitions = 4};
		combatCrowdAnimation.PhaseList[2] = new CombatCrowdAnimationPhase {AnimationName = "tweet/out"};

		mPositiveAnimationList.Add(combatCrowdAnimation);

		combatCrowdAnimation = new CombatCrowdAnimation();
		combatCrowdAnimation.PhaseList = new CombatCrowdAnimationPhase[3];
		combatCrowdAnimation.PhaseList[0] = new CombatCrowdAnimationPhase {AnimationName = "greet/in"};
		combatCrowdAnimation.PhaseList[1] = new CombatCrowdAnimationPhase
			{AnimationName = "greet/loop", MinimumRepetitions = 2, MaximumRepetitions = 4};
		combatCrowdAnimation.PhaseList[2] = new CombatCrowdAnimationPhase {AnimationName = "greet/out"};

		mPositiveAnimationList.Add(combatCrowdAnimation);

		combatCrowdAnimation = new CombatCrowdAnimation();
		combatCrowdAnimation.PhaseList = new CombatCrowdAnimationPhase[1];
		// Cheering loops 4 or 5 times with no entry or exit phase.
		combatCrowdAnimation.PhaseList[0] = new CombatCrowdAnimationPhase
			{AnimationName = "fight/cheering/loop", MinimumRepetitions = 4, MaximumRepetitions = 6};

		mPositiveAnimationList.Add(combatCrowdAnimation);
	}

	/// <summary>
	/// Negative reactions: a one-shot impatient clip, or a hide sequence looping 2 or 3 times.
	/// </summary>
	private void CreateNegativeCrowdMemberAnimations()
	{
		CombatCrowdAnimation combatCrowdAnimation = new CombatCrowdAnimation();
		combatCrowdAnimation.PhaseList = new CombatCrowdAnimationPhase[1];
		combatCrowdAnimation.PhaseList[0] = new CombatCrowdAnimationPhase {AnimationName = "impatient/out"};
		
		mNegativeAnimationList.Add(combatCrowdAnimation);

		combatCrowdAnimation = new CombatCrowdAnimation();
		combatCrowdAnimation.PhaseList = new CombatCrowdAnimationPhase[3];
		combatCrowdAnimation.PhaseList[0] = new CombatCrowdAnimationPhase {AnimationName = "hide/in"};
		combatCrowdAnimation.PhaseList[1] = new CombatCrowdAnimationPhase
			{AnimationName = "hide/loop", MinimumRepetitions = 2, MaximumRepetitions = 4};
		combatCrowdAnimation.PhaseList[2] = new CombatCrowdAnimationPhase {AnimationName = "hide/out"};

		mNegativeAnimationList.Add(combatCrowdAnimation);
	}

	public IEnumerator Preload()
	{
		// Fan eligibility is computed once for the whole crowd.
		bool isFanEnabled = InventoryModule.Instance.UserLevel >= ConventionModule.Instance.AttendeesConfiguration.requiredLevelForFans;

		// Each member draws one of these 17 reference identifiers uniformly, and repeats are
		// allowed.
		var characterList = new[]
		{
			61, 62, 63, 64, 65, 66, 67, 68, 69,
			70, 71, 72, 73, 74, 75, 76, 77
		};

		// GetComponentsInChildren without includeInactive returns only members on active objects.
		var creatorList = CrowdContainer.GetComponentsInChildren<CombatCrowdMember>();

		foreach(var creator in creatorList)
		{
			var index = Random.Range(0, characterList.Length);

			var character =
				(CrowdCharacter) DialogModule.Instance.GetCharacterByReferenceIdentifier(characterList[index]);

			// Random.value is at least 0.5 about half the time, so roughly half of the eligible
			// members become fans.
			creator.Initialize(character, isFanEnabled && Random.value >= 0.5f);

			mCombatCrowdMemberList.Add(creator);

			// Waiting here builds the members one at a time, in the order they were found.
			while(!creator.IsReady)
			{
				yield return null;
			}
		}

		var alanCharacterId = ResourceModule.Instance.Npc.WrayCharacterId;
		var alanCharacter = (NpcCharacter) DialogModule.Instance.GetCharacterByReferenceIdentifier(alanCharacterId);

		// The NPC clip is built only after every crowd member is ready.
		AlanCreator.Create(alanCharacter);

		while(!AlanCreator.IsComplete)
		{
			yield return null;
		}
	}

	public void ReactToPositiveAction()
	{
		// The count is read once, so members added during the loop are not reached.
		var memberCount = mCombatCrowdMemberList.Count;

		for(var index = 0 ; index < memberCount ; ++index)
		{
			// Random() is called once per member, so each member gets its own pick.
			mCombatCrowdMemberList[index].PlayAnimation(mPositiveAnimationList.Random(), MaximumDelayBeforeAnimation);
		}
	}

	public void ReactToNegativeAction()
	{
		var memberCount = mCombatCrowdMemberList.Count;

		for(var index = 0 ; index < memberCount ; ++index)
		{
			mCombatCrowdMemberList[index].PlayAnimation(mNegativeAnimationList.Random(), MaximumDelayBeforeAnimation);
		}
	}
}
