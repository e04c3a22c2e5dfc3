/*
 * Carries the values the HUD needs: the rush price, whether the rush option is shown, the
 * transform to point at and the task timer. The constructor copies each argument into the field of
 * the same meaning.
 */
using UnityEngine;
using BelmeZa;

public class TaskTargetInteractionHUDData {
	public int SpeedUpPrice;
	public bool DisplayRushTaskOption;
	public Transform StaffLocaliserTransform;
	public SimpleTimer RemainingTime;

	public TaskTargetInteractionHUDData( int aSpeedUpPrice
	                              , bool aDisplayRushTaskOption
	                              , Transform aStaffLocaliserTransform
	                              , SimpleTimer aRemainingTime
	                              ) {
		SpeedUpPrice = aSpeedUpPrice;
		DisplayRushTaskOption = aDisplayRushTaskOption;
		StaffLocaliserTransform = aStaffLocaliserTransform;
		RemainingTime = aRemainingTime;
	}
}
