using UnityEngine;

/// <summary>
/// The beam stretched from the power meter toward the touch while the meter is dragged; the
/// operator aims and stretches it, this shows and hides it.
/// </summary>
public class CombatPowerMeterDragEffect : MonoBehaviour
{
    public void Show()
    {
        transform.localScale = new Vector3(1.0f, 1.0f, 0.0f);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The drag ended on an actor that took the power ability.
    /// </summary>
    public void HideAfterAssign()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The drag ended elsewhere; the meter keeps its charge.
    /// </summary>
    public void HideAfterCancel()
    {
        gameObject.SetActive(false);
    }
}
