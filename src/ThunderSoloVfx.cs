/*
 * Thunder Solo visual. Initialize loads the prefab as a child and schedules Fade after the given
 * duration. Fade turns off emission on every child particle system and destroys the object 2 s
 * later, so the remaining particles can finish.
 */
using UnityEngine;
using BelmeZa;

public class ThunderSoloVfx : MonoBehaviour
{
	#region Fields

	private const string RDataPath = "Prefabs/vfx";
	private const string RDataName = "vfx_thunder_solo";

	#endregion // Fields

	#region Methods

	private void Awake()
	{
	}

	public void Initialize(float aDuration)
	{
		RData data = new RData(RDataPath, RDataName, typeof(GameObject));
		GameObject go = (data.target as GameObject).Instantiate();
		go.transform.SetParent(transform, false);

		// The fade delay counts from this call, not from Awake.
		MonoSingleton<ApplicationManager>.Instance.DelayCall(Fade, aDuration);
	}

	public void Fade()
	{
		ParticleSystem[] pss = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in pss)
		{
			ParticleSystem.EmissionModule em = ps.emission;
			em.enabled = false;
		}

		MonoSingleton<ApplicationManager>.Instance.DelayCall(OnVfxFaded, 2.0f);
	}

	private void OnVfxFaded()
	{
		Destroy(gameObject);
	}

	#endregion // Methods
}
