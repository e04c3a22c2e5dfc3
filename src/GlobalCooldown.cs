using UnityEngine;

/// <summary>
/// One cooldown shared by every button: a click starts it, and clicks during it are dropped. The
/// listeners of the same click ask in the same frame and are let through.
/// </summary>
public static class GlobalCooldown
{
	private const float DefaultDuration = 0.2f;

	private static float sCooldownStartTime;
	private static float sCooldownEndTime = float.MinValue;
	private static int sCooldownFrame = -1;

	public static bool IsOnCooldown()
	{
		return IsOnCooldown(DefaultDuration);
	}

	/// <summary>
	/// True while a cooldown runs; otherwise starts one of aDuration seconds and returns false.
	/// </summary>
	public static bool IsOnCooldown(float aDuration)
	{
		if (Time.frameCount == sCooldownFrame)
		{
			return false;
		}
		float lNow = Time.unscaledTime;
		if (lNow >= sCooldownStartTime && lNow < sCooldownEndTime)
		{
			return true;
		}

		sCooldownFrame = Time.frameCount;
		sCooldownStartTime = lNow;
		sCooldownEndTime = lNow + aDuration;
		return false;
	}
}
