/*
 * Runs the menu where the player picks a staff type. Each Open*Tab method shows the details
 * screen. When that screen has loaded, its callback hides this menu and hands the details
 * controller a HumanRessourceStaffData for that type with no member. Back first waits for a set of
 * movie clips to load. It then plays the out animation, hides the three notification badges and
 * waits for that animation to finish. Last, it shows the top human resources screen and hides this
 * menu in that screen's callback.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;
using System.Collections.Generic;

[RequireComponent(typeof(HumanRessourceStaffSelectionView))]
public class HumanRessourceStaffSelectionController : BaseController<HumanRessourceStaffSelectionModel, HumanRessourceStaffSelectionView> 
{
	/// <summary>
	/// Set only by PlayInAnimation or PlayOpenedAnimation, so one of them must run before Back uses
	/// it.
	/// </summary>
	private Animator m_Animator;
	private readonly string IN_ANIMATION = "UI_ANIM_HRStaffMenu_In";
	private readonly string OPENED_ANIMATION = "UI_ANIM_HRStaffMenu_Opened";
	private readonly string OUT_ANIMATION = "UI_ANIM_HRStaffMenu_Out";

    public void PlayInAnimation()
	{
		m_Animator = GetComponent<Animator>();
		m_Animator.Play(IN_ANIMATION);
	}

	public void PlayOpenedAnimation()
	{
		m_Animator = GetComponent<Animator>();
		m_Animator.Play(OPENED_ANIMATION);
	}

	public void OpenMaintenanceTab()
	{
		ConManScreenManager.Instance.ShowScreen(EScreen.HumanRessourceStaffDetails, OnMaintenanceHumanRessourceDetailsScreenLoaded);
	}

	private void OnMaintenanceHumanRessourceDetailsScreenLoaded(UIScreen aScreen)
	{
		ConManScreenManager.Instance.HideScreen(EScreen.HumanRessourceStaff);

		// The loaded screen is cast with as and used without a check, so it must be a
		// HumanRessourceStaffController.
		HumanRessourceStaffController controller = aScreen as HumanRessourceStaffController;
		controller.InitInfos(new HumanRessourceStaffData(EStaffs.Maintenance));
	}

	public void OpenSecurityTab()
	{
		ConManScreenManager.Instance.ShowScreen(EScreen.HumanRessourceStaffDetails, OnSecurityHumanRessourceDetailsScreenLoaded);
	}

	private void OnSecurityHumanRessourceDetailsScreenLoaded(UIScreen aScreen)
	{
		ConManScreenManager.Instance.HideScreen(EScreen.HumanRessourceStaff);
		
        HumanRessourceStaffController controller = aScreen as HumanRessourceStaffController;
		controller.InitInfos(new HumanRessourceStaffData(EStaffs.Security));
	}

	public void OpenPromoTab()
	{
		ConManScreenManager.Instance.ShowScreen(EScreen.HumanRessourceStaffDetails, OnPromoHumanRessourceDetailsScreenLoaded);
	}

	private void OnPromoHumanRessourceDetailsScreenLoaded(UIScreen aScreen)
	{
		ConManScreenManager.Instance.HideScreen(EScreen.HumanRessourceStaff);
		
		HumanRessourceStaffController controller = aScreen as HumanRessourceStaffController;
		controller.InitInfos(new HumanRessourceStaffData(EStaffs.Promo));
	}

	public void Back()
	{
		StartCoroutine(PreloadHumanResourcesMenu());
	}

	private IEnumerator PreloadHumanResourcesMenu()
	{
		// Starts all the clip loads together and waits for every one to finish before the out
		// animation plays.
		List<Coroutine> rdataList = new List<Coroutine>();
		rdataList.Add(MonoSingleton<ResourceModule>.Instance.Vip.GetMovieClipResource(EVip.BrandaWhite).Load());
		rdataList.Add(MonoSingleton<ResourceModule>.Instance.Vip.GetMovieClipResource(EVip.TiffanyGiselle).Load());
		rdataList.Add(MonoSingleton<ResourceModule>.Instance.Vip.GetMovieClipResource(EVip.StutterDawes).Load());
		rdataList.Add(MonoSingleton<ResourceModule>.Instance.Staff.GetMovieClipResource().Load());
		rdataList.Add(MonoSingleton<ResourceModule>.Instance.Superfan.GetMovieClipResource(ESuperfan.LordOfTheSeth, 0).Load());
		rdataList.Add(MonoSingleton<ResourceModule>.Instance.Superfan.GetMovieClipResource(ESuperfan.RustyPants, 0).Load());
		rdataList.Add(MonoSingleton<ResourceModule>.Instance.Superfan.GetMovieClipResource(ESuperfan.GlennSmeary, 0).Load());
		
		yield return MultiRoutine.StartCoroutines(this, rdataList.ToArray());
		
		m_Animator.Play(OUT_ANIMATION);
		
		View.m_MaintenanceNotificationContainer.SetActive(false);
		View.m_SecurityNotificationContainer.SetActive(false);
		View.m_PromoNotificationContainer.SetActive(false);
		
		StartCoroutine(OutAnimationRoutine());
	}

	private IEnumerator OutAnimationRoutine()
	{
		// First waits until the animator reports the out state, so the second loop does not end at
		// once on a frame where the state has not yet switched.
		while(!m_Animator.GetCurrentAnimatorStateInfo(0).IsName(OUT_ANIMATION))
			yield return null;

		// Then waits until the out animation has left that state before moving on.
		while(m_Animator.GetCurrentAnimatorStateInfo(0).IsName(OUT_ANIMATION))
			yield return null;

		ConManScreenManager.Instance.ShowScreen(EScreen.HumanRessource, HideScreenCallback);
	}

	private void HideScreenCallback(UIScreen aScreen)
	{
		// This menu is hidden only after the human resources screen has been shown, and that
		// screen is given its opened animation.
		ConManScreenManager.Instance.HideScreen(EScreen.HumanRessourceStaff);
		aScreen.GetComponent<HumanRessourceController>().PlayOpenedAnimation();
	}

	public void Close()
	{
		ConManScreenManager.Instance.HideScreen(EScreen.HumanRessourceStaff);
        ((Component)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown)).GetComponent<ShowdownHUDController>().ShowBackground();
	}

	protected override void InitializeModel()
	{
		// Clears the human resource notification on the inventory tray each time this menu's model
		// is set up.
		MonoSingleton<ConventionEditorModule>.Instance.InventoryTrayHUD.RemoveHumanResourceNotification();
	}

	protected override void Destroy()
	{
	}
}
