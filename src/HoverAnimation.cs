/*
 * Bobs the object along a sine wave around its starting local y, with height m_Amplitude and one
 * full cycle every m_CycleSpeedInSeconds seconds.
 */
using UnityEngine;

public class HoverAnimation : BelmeZa.UnityBehaviour
{
	private const float CYCLE_TIME_CONSTANT = Mathf.PI * 2;
	public float m_CycleSpeedInSeconds = 2;
	public float m_Amplitude = 1;

	private float mSinProgress;
	private Vector3 mTempVector3;
	private float mInitialY;

	void Start()
	{
		mTempVector3 = transform.localPosition;
		mInitialY = mTempVector3.y;
	}

	void FixedUpdate()
	{
		mSinProgress += Time.deltaTime * (CYCLE_TIME_CONSTANT / m_CycleSpeedInSeconds);
		var newY = Mathf.Sin(mSinProgress);
		mTempVector3.y = mInitialY + m_Amplitude * newY;
		transform.localPosition = mTempVector3;

		// Subtracting 2π keeps the phase small without changing its sine.
		if(mSinProgress > CYCLE_TIME_CONSTANT)
		{
			mSinProgress -= CYCLE_TIME_CONSTANT;
		}
	}
}
