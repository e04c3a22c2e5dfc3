using BelmeZa;
using UnityEngine;

/// <summary>
/// The combat HUD screen: holds the canvas that combat indicators and actor overlays are placed
/// in, gives each spawned team member its health overlay, and handles its forfeit button.
/// </summary>
public class CombatHUDController : UIScreen
{
    public Transform CanvasTransform;

    public CombatActorOverlay CombatActorOverlayPrefab;

    /// <summary>
    /// Creates an overlay from the prefab under the canvas and binds it to the member.
    /// </summary>
    public CombatActorOverlay DisplayCombatActorOverlay(CombatTeamMember aCombatTeamMember)
    {
        CombatActorOverlay aOverlay = Instantiate(CombatActorOverlayPrefab, CanvasTransform, false);
        aOverlay.gameObject.SetActive(true);
        aOverlay.SetCombatActor(aCombatTeamMember);
        return aOverlay;
    }

    public void OnForfeitButtonClicked()
    {
        MonoSingleton<CombatModule>.Instance.ForfeitCombat();
    }
}
