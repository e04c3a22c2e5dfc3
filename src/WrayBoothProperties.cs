/*
 * Adds a Wray container and a fever mode bubble container.
 */
using UnityEngine;

public class WrayBoothProperties : BoothProperties
{
	public Transform WrayContainer;

	public Transform FeverModeBubbleContainer;

}
