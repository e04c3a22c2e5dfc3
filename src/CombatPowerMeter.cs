using UnityEngine;

/// <summary>
/// The crowd power meter on the combat board: shows its fill ratio (0 to 1) by scaling Fill on y,
/// and shows FullEffect while full.
/// </summary>
public class CombatPowerMeter : MonoBehaviour
{
    public Transform Fill;
    public GameObject FullEffect;

    public float Value { get; private set; }

    public void SetValue(float aNormalizedValue)
    {
        Value = Mathf.Clamp01(aNormalizedValue);

        if (Fill != null)
        {
            Vector3 aScale = Fill.localScale;
            aScale.y = Value;
            Fill.localScale = aScale;
        }

        if (FullEffect != null)
        {
            FullEffect.SetActive(Value >= 1.0f);
        }
    }
}
