/*
 * Starts a convention scene. Start hands this controller, the grid and the booth container to the
 * editor module, then a coroutine waits until every child convention component reports ready. It
 * then shows the HUDs, notifies the components, builds the booth list from the editor's floor
 * objects and sets up the convention component, whose callback raises ConventionSystemReady. Later
 * public calls keep the booth list in step as floor objects are added, removed or moved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;



	public class ConventionController : MonoBehaviour
	{
		public GameObject ComponentsContainer;
		public LevelEditorGrid m_LevelEditorGrid;
		public GameObject m_LevelEditorBoothContainer;

		public ShowdownHUDComponent m_ShowdownHUDComponent;
		public ConventionComponent m_ConventionComponent;
		private List<ConventionFloorObject> m_FloorObjectList = new List<ConventionFloorObject>();
		private ConventionEditorModule mConventionEditorModule;

		public event Action<ConventionController> ConventionSystemReady;

		protected void OnDestroy()
		{
			// Pools are cleared only when the pool manager singleton is already instantiated.
			if (MonoSingleton<PoolManager>.IsInstantiated)
			{
				PoolManager.Instance.BubblePool.RemoveAllPools();
				PoolManager.Instance.BubblePool.Clear();
			}

			// Clears all subscribers so none stay attached after this object is destroyed.
			ConventionSystemReady = null;
		}

		private void Start()
		{
			// Static agent and visitor state is initialized before the editor module is wired up
			// and before components are awaited.
			NavMeshAgentController.InitializeStatic();
			VisitorsSystem.InitializeStatic();

			mConventionEditorModule = MonoSingleton<ConventionEditorModule>.Instance;
			mConventionEditorModule.SetConventionController(this);
			mConventionEditorModule.SetLevelEditorGrid(m_LevelEditorGrid);
			mConventionEditorModule.SetLevelEditorBoothContainer(m_LevelEditorBoothContainer);

			StartCoroutine(WaitForComponentsToBeReady());
		}

		private IEnumerator WaitForComponentsToBeReady()
		{
			AbstractConventionComponent[] componentList = ComponentsContainer.GetComponentsInChildren<AbstractConventionComponent>();
			// Components are checked in order, yielding one frame at a time until each is ready,
			// so the wait ends only once all are ready; an empty container continues in the same
			// frame.
			for (int i = 0; i < componentList.Length; i++)
			{
				while (!componentList[i].IsReady)
				{
					yield return null;
				}
			}

			m_ShowdownHUDComponent.DisplayHUD();
			MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudShowdown);
			MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudCellphone);
			MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudItemDescriptionPopup);
			mConventionEditorModule.DisplayHUD();
			// Components are notified only after all are ready and the HUDs are shown.
			componentList.ForEachExt((AbstractConventionComponent component) => component.OnConventionReady());

			StartConvention();
		}

		private void StartConvention()
		{
			// The booth list is built before Setup so the convention component starts with the
			// current booths.
			UpdateFloorObjectList(mConventionEditorModule.ConventionFloorObjectList);
			ConventionAssetFinder.Prepare();
			m_ConventionComponent.Setup(OnReady);
		}

		private void OnReady()
		{
			RaiseConventionSystemReady();
		}

		private void RaiseConventionSystemReady()
		{
			ConventionSystemReady?.Invoke(this);
		}

		public void UpdateFloorObjectList(List<ConventionFloorObject> aFloorObjectList)
		{
			// The list is stored by reference, and Booths is rebuilt from the floor objects'
			// BoothController components.
			m_FloorObjectList = aFloorObjectList;
			m_ConventionComponent.Booths = m_FloorObjectList.CreateListNonNull(floorObject => floorObject.gameObject.GetComponent<BoothController>());
		}

		public void AddFloorObjectToList(ConventionFloorObject aFloorObject)
		{
			BoothController boothController = aFloorObject.GetComponent<BoothController>();
			// Floor objects without a BoothController are ignored.
			if (boothController == null)
			{
				return;
			}

			// Only a non-facility VIP booth is left not ready here; any other theme, or any
			// facility, is marked ready at once.
			if (boothController.BoothTheme != EBoothTheme.Vip || boothController.IsFacility)
			{
				boothController.IsReady = true;
			}

			m_ConventionComponent.Booths.Add(boothController);
			m_ConventionComponent.AddBoothToListDelegate(boothController);
		}

		public void RemoveFloorItemFromList(ConventionFloorObject aObject)
		{
			if (m_FloorObjectList.Contains(aObject))
			{
				m_FloorObjectList.Remove(aObject);
			}

			BoothController boothController = aObject.GetComponent<BoothController>();
			// Returns when the booth was never tracked, so the remove delegate fires only for
			// listed booths.
			if (!m_ConventionComponent.Booths.Contains(boothController))
			{
				return;
			}

			m_ConventionComponent.Booths.Remove(boothController);
			m_ConventionComponent.RemoveBoothFromListDelegate(boothController);
		}

		public void BoothChangedPlace(ConventionFloorObject aObject)
		{
			BoothController boothController = aObject.GetComponent<BoothController>();
			// A move changes no lists; it only forwards the booth to the convention component.
			m_ConventionComponent.OnBoothChangedPlaceDelegate(boothController);
		}
	}
