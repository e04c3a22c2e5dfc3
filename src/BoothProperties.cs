/*
 * Inspector-filled references for a booth prefab. They cover its grid footprint, entrance, the
 * bubble, reward and construction containers, click and collision detectors, objects hidden during
 * construction or given the selection shader, and points of interest.
 */
using System.Collections.Generic;
using allalor.conman.input;
using UnityEngine;

public class BoothProperties : MonoBehaviour
{
	public Vector2 GridSize;

	public Transform Entrance;

	public Transform BubblesContainer;

	public Transform RewardsContainer;

	public Transform ConstructionContainer;

	public List<ClickDetector> ClickDetectorsList;

	public List<ConventionFloorObjectCollisionDetection> CollisionDetectorsList;

	public GameObject[] ObjectsHiddenInConstructionList;

	public GameObject[] ObjectsReceivingSelectionShaderList;

	public Transform[] PointsOfInterestList;
}
