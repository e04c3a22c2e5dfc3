/*
 * Brings the convention scene up as one coroutine. It fills the bubble pool, waits for the
 * application, and loads the convention skin. It then opens the tutorial console and the dialog
 * screen, and finally activates the convention object. Each stage polls a flag or property once
 * per frame before the next begins. The scene is reported ready only when the activated
 * ConventionController raises its ready event.
 */
using Allalor.ConMan.Tutorial;
using BelmeZa;
using BelmeZa.AtlasMaker;
using BelmeZa.Extension.Dotnet;
using System;
using System.Collections;
using UnityEngine;

public class ConventionSceneLauncher : AbstractSceneLauncher
{
	[SerializeField]
	private GameObject m_ConventionGameObject;

	protected override void Destroy()
	{
	}

	protected override void PrepareScene()
	{
		StartCoroutine(PrepareSceneCoroutine());
	}

	private IEnumerator PrepareSceneCoroutine()
	{
		yield return StartCoroutine(CreateBubblePoolContent());
		while (!MonoSingleton<ApplicationManager>.Instance.IsReady)
		{
			yield return null;
		}
		bool isLoaded = false;
		// The callback sets the captured local, which the loop below polls every frame.
		MonoSingleton<ConventionModule>.Instance.LoadConventionSkin(delegate
		{
			isLoaded = true;
		});
		while (!isLoaded)
		{
			yield return null;
		}
		MonoSingleton<TutorialModule>.Instance.ShowTutorialConsole();
		while (MonoSingleton<TutorialModule>.Instance.TutorialScreen == null)
		{
			yield return null;
		}
		// The flag is still true from the skin load, so it must be cleared before being reused for
		// the dialog screen.
		isLoaded = false;
		Action dialogCallback = delegate
		{
			isLoaded = true;
		};
		// Subscribing before the load call means a readiness signal raised during LoadDialogScreen
		// itself is not missed.
		MonoSingleton<DialogModule>.Instance.DialogControllerReady += dialogCallback;
		MonoSingleton<DialogModule>.Instance.LoadDialogScreen();
		while (!isLoaded)
		{
			yield return null;
		}
		MonoSingleton<DialogModule>.Instance.DialogControllerReady -= dialogCallback;
		ConventionController component = m_ConventionGameObject.GetComponent<ConventionController>();
		// Subscribed before SetActive so that a ready event fired while the object activates still
		// reaches the handler.
		component.ConventionSystemReady += OnConventionReady;
		m_ConventionGameObject.SetActive(true);
	}

	private void OnConventionReady(ConventionController aConventionController)
	{
		aConventionController.ConventionSystemReady -= OnConventionReady;
		NavMesh.pathfindingIterationsPerFrame = 400;
		Resources.UnloadUnusedAssets();
		GC.Collect();
		RaiseSceneReady();
	}

	private static IEnumerator CreateBubblePoolContent()
	{
		Array enumArray = Enum.GetValues(typeof(EBubbleType));
		for (int i = 0; i < enumArray.Length; i++)
		{
			// The unboxing cast to byte requires EBubbleType to have byte as its underlying type.
			EBubbleType item = (EBubbleType)(byte)enumArray.GetValue(i);
			if (item == EBubbleType.None)
			{
				continue;
			}
			BubbleAttribute attributeExt = EnumExtension.GetAttributeExt<BubbleAttribute>(item);
			PoolManager.Instance.BubblePool.AddPool(attributeExt.RData, 1);
		}
		RData moneyCollectRData = MonoSingleton<ResourceModule>.Instance.Bubble.GetNotificationBubblePrefabRData();
		PoolManager.Instance.BubblePool.AddPool(moneyCollectRData, 1);
		PoolManager.Instance.BubblePool.Load();
		while (!PoolManager.Instance.BubblePool.IsLoaded)
		{
			yield return null;
		}
	}
}
