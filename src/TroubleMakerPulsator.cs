/*
 * Copies the trouble maker's pulse interval and radius into the base pulsator. Each attendant it
 * affects is disturbed with a probability that depends on whether the trouble maker is a task
 * target.
 */
using UnityEngine;

public class TroubleMakerPulsator : AbstractAttendantPulsator
{
	private TroubleMakerController mTroubleMaker;

	protected override void Start()
	{
		base.Start();
		mTroubleMaker = GetComponent<TroubleMakerController>();
		PulseInterval = mTroubleMaker.PulseEffectInterval;
		PulseRadius = mTroubleMaker.PulseEffectRadius;
	}

	protected override void AffectAttendant(AttendantController aAttendant)
	{
		if (!(mTroubleMaker == null))
		{
			// Example: a chance of 0.25 disturbs when Random.value is at most 0.25, roughly one
			// pulse in four.
			float chanceToDisturb = ((!mTroubleMaker.IsTaskTarget) ? mTroubleMaker.NormalizedChanceToDisturb : mTroubleMaker.NormalizedAssignedChanceToDisturb);
			if (Random.value <= chanceToDisturb)
			{
				aAttendant.GetDisturbed(mTroubleMaker);
			}
		}
	}
}
