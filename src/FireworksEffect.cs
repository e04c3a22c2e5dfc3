using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Allalor.Game.Data;
using allalor.conman.facade;

public class FireworksEffect : MonoBehaviour
{
	public FireWorkPosition[] fireWorkPoints;
	public Transform tmp;

	/// <summary>
	/// Is the float representing the delay between each fireworks.
	/// </summary>
	public float delay = 2.0f;

	public float scale = 1.0f;
	public float fixscale = 0.2f; //1920*1080
	public float maxFireBurst = 10;
	public float minFireBurst = 5;

	float randomScale = -1;
	float screenScale = -1;

	/// <summary>
	/// Called when start.
	/// start the coroutine for fireworks.
	/// </summary>
	void Start ()
	{
		float screen = BelmeZa.MonoSingleton<ScreenResolutionModule>.Instance.initialScreenSize.Area;
		BelmeZa.MonoSingleton<ScreenResolutionModule>.Instance.screenSizeChanged += OnScreenSizeChange;
		// Scale is screen area relative to 1920×1080 (2,073,600): a 1280×720 screen gives 1 +
		// (921,600 − 2,073,600) / 2,073,600 ≈ 0.44.
		screenScale = 1.0f + ((screen - 2073600.0f) / 2073600.0f);
		obtainRandomScale ();
		foreach (FireWorkPosition point in fireWorkPoints)
		{
			point.FireLight.SetActive(true);
			point.FireLight.transform.localScale *= screenScale;
		}
		StartCoroutine(SpawnFireworks());
	}

	public void OnScreenSizeChange(ScreenSize aPreviousSize, ScreenSize aCurrentSize)
	{
		float previous = aPreviousSize.Area;
		float current = aCurrentSize.Area;
		// Resizes apply the area ratio, keeping screenScale equal to area / 2,073,600.
		float factor = current / previous;
		screenScale *= factor;
		foreach (FireWorkPosition point in fireWorkPoints)
		{
			point.FireLight.transform.localScale *= factor;
		}
	}
	float obtainRandomScale()
	{
		return UnityEngine.Random.Range(0f, 0.15f) + 0.3f;
	}
	void Update()
	{
		// randomScale starts at -1, so the first frame draws a value in [0.3, 0.45] and keeps it.
		if (randomScale <= 0f)
			randomScale = obtainRandomScale ();
		if (screenScale <= 0)
			screenScale = 1.0f;
		transform.localScale = new Vector3 (randomScale* screenScale, randomScale* screenScale, randomScale* screenScale);
	}
	/// <summary>
	/// Performs the actual fire work production
	/// </summary>
	/// <returns>n the enumeration.</returns>
	private IEnumerator SpawnFireworks()
	{
		int pickedNum; //Will store the index of the launch point position selected, then use this to select a random transform.position (x,y,z)
		System.Random rnd = new System.Random ();
		string fw;
		float randomtimeDelay;

		// Each burst uses one launch point, and the theme resource list is indexed by it, so the
		// list needs at least as many entries as fireWorkPoints.
		for (int i = 0; i < maxFireBurst; i++)
		{
			//Pick a random transform to provide a coordinate for the GameObject (specifically a particleSystem) and save it into pickedNum
			pickedNum = UnityEngine.Random.Range(0, fireWorkPoints.Length);
			// rnd.Next draws again at every check with an exclusive upper bound, so a burst fires
			// at least 5 and at most 9 effects.
			for (int b = 0; b < rnd.Next((int)minFireBurst, (int)maxFireBurst); b++)
			{
				//Since we are going to have a Resources.Load(string) use the picked number to construct an array of fireworks and save it into fw. New functionality will last bullet point
				fw = parseFireWorks (pickedNum);
				//Create a random delay to add a chance of fireworks exploding at the same time, in a trail, etc. 
				randomtimeDelay = UnityEngine.Random.Range (0.01f, 0.2f);
				yield return new WaitForSeconds (randomtimeDelay);
				//Instantiate the Gameobject as a particleSystem prefab and then send it into newFw until the next construction phase
				ParticleSystem newFw = Instantiate(Resources.Load(fw) as GameObject).GetComponent<ParticleSystem>();
				//Set the transform of this prefab to the corresponding index of the picked transform. 
				newFw.transform.localScale *= BelmeZa.MonoSingleton<ConventionModule>.Instance.ActiveConventionSkin.Theme.FireworkRatio;
				newFw.transform.position = fireWorkPoints [pickedNum].FirePos.transform.position;
				// The 30-unit local z offset is added after the world position is set.
				newFw.transform.localPosition += new Vector3(0, 0, 30);
				//Play the effect after successfully constructing it.
				newFw.Play ();
			}
			//Wait for the set wait time (as of this writing it is 2 seconds)
			//Used to achieve the effect at the beginning of production, to ensure that it does not end within the fixed delay.
			yield return new WaitForSeconds(delay);
		}
		BelmeZa.MonoSingleton<ScreenResolutionModule>.Instance.screenSizeChanged -= OnScreenSizeChange;
	}
	/// <summary>
	/// a Function to keep the code as simple as possible (a matter of DRY principles)
	/// Constructs the correct path for the intended particleSystem
	/// </summary>
	/// <returns>The selected firework directory as a string.</returns>
	protected string parseFireWorks(int pickedNum)
	{
		//Since all our particle systems are saved in the following folders as "firework_x" we can dynamically load it from the path using pickedNum
		return string.Format(Resources.Load<ThemeResource>("Avenue_Special_Theme").Pynotechnie.Resources[pickedNum], pickedNum);
	}

	/// <summary>
	/// A simple structure to detail the list of firework points sorted by our image.
	/// </summary>
	[Serializable]
	public struct FireWorkPosition
	{
		public Transform FirePos;
		public GameObject FireLight;
	}

}
