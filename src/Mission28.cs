/*
 * Progress is driven directly by the hard currency's OnSubtract event, so every subtraction
 * advances it. The handler is attached in StartMission and detached in Destroy.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission28 : AbstractMission
{
    #region Public methods

    #endregion

    #region Private methods

    protected override void Destroy()
    {
        MonoSingleton<InventoryModule>.Instance.HardCurrency.OnSubtract -= IncrementProgress;
    }

    protected override void StartMission()
    {
        MonoSingleton<InventoryModule>.Instance.HardCurrency.OnSubtract += IncrementProgress;
    }
    #endregion
}
