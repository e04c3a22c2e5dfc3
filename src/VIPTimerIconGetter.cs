/*
 * Waits frame by frame until the parent VIP controller reports a nonzero identifier, then loads
 * that VIP's timer icon resource if needed and instantiates it under this object. Every enable
 * repeats this and adds another icon.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;

public class VIPTimerIconGetter : MonoBehaviour
{
	private void OnEnable()
	{
		StartCoroutine(WaitForComponents());
	}

	private System.Collections.IEnumerator WaitForComponents()
	{
		AbstractVIPController controller = GetComponentInParent<AbstractVIPController>();
		EVip type;
		while (true)
		{
			type = controller.ReferenceIdentifier;
			if (type != 0)
			{
				break;
			}
			yield return null;
		}
		RData rData = MonoSingleton<ResourceModule>.Instance.Vip.GetTimerIconRData(type);
		if (!rData.IsLoaded)
		{
			yield return rData.Load();
		}
		GameObject icon = Object.Instantiate((GameObject)rData.target);
		icon.transform.SetParent(base.transform, false);
	}
}
