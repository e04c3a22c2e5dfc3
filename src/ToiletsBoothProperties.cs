/*
 * Adds bathroom transforms; AllBathrooms builds a new two-element array on each call.
 */
using UnityEngine;

public class ToiletsBoothProperties : BoothProperties
{
	public Transform MaleBathroom;

	public Transform FemaleBathroom;

	public Transform[] AllBathrooms => new[]
	{
		MaleBathroom,
		FemaleBathroom
	};
}
