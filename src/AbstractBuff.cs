using com.garrarel.conman.buff.type;
using UnityEngine;

/// <summary>
/// Base of the buff components BuffModule adds to a child GameObject when a buff is activated
/// ("Buff" + reference id, or MultiplierBuff when no such class exists); destroying that
/// GameObject ends the buff.
/// </summary>
public abstract class AbstractBuff : MonoBehaviour
{
    public Buff Template { get; private set; }

    /// <summary>
    /// The template's multiplier (1 when the template leaves it unset).
    /// </summary>
    public float Multiplier { get; private set; }

    public virtual void Initialize(Buff aBuffTemplate)
    {
        Template = aBuffTemplate;
        Multiplier = (float)aBuffTemplate.multiplier;
    }
}
