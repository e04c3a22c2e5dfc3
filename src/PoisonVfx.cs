/*
 * Poison visual. Awake makes a child container at zero scale, Initialize loads the poison prefab
 * into it, and Fade stops particle emission and destroys the whole object two seconds later.
 */
using BelmeZa;
using UnityEngine;

public class PoisonVfx : MonoBehaviour, ICombatEffectVfx
{
	#region Fields

	private const string ContainerName = "Animation";
	private const string RDataPath = "Prefabs/vfx";
	private const string RDataName = "vfx_poison";

	private GameObject mContainer;

	#endregion // Fields

	#region Methods

	private void Awake()
	{
		mContainer = new GameObject(ContainerName);
		mContainer.transform.SetParent(transform, false);
		// The container starts at zero scale, and nothing in this class changes it.
		mContainer.transform.localScale = Vector3.zero;
	}

	public void Initialize()
	{
		RData data = new RData(RDataPath, RDataName, typeof(GameObject));
		GameObject go = (data.target as GameObject).Instantiate();
		go.transform.SetParent(mContainer.transform, false);
	}

	public void Fade()
	{
		ParticleSystem[] pss = mContainer.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in pss)
		{
			ParticleSystem.EmissionModule em = ps.emission;
			em.enabled = false;
		}

		// The delay lets particles already emitted play out before the object is destroyed.
		MonoSingleton<ApplicationManager>.Instance.DelayCall(OnVfxFaded, 2.0f);
	}

	private void OnVfxFaded()
	{
		Destroy(gameObject);
	}

	#endregion // Methods
}
