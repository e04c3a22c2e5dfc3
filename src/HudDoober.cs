/*
 * Base HUD doober. It copies a collected world doober's id, type and quantity, then tweens its
 * sprite child to a HUD target over one second. On arrival it calls an optional one-shot callback,
 * then raises DestinationReached. DooberModule subscribes to that event before starting the move,
 * then releases the object when it fires.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class HudDoober : MonoBehaviour
{
    private const float DooberTravelDuration = 1.0f;

    public int UniqueId { get; set; }
    public EDooberType Type { get; set; }
    public int Quantity { get; set; }
    public Transform m_SpriteTarget;
    
    /// <summary>
    /// Callback for the current trip only; each new move replaces it, null included.
    /// </summary>
    private Action<HudDoober> mCallback;
    
    public event Action<HudDoober> DestinationReached;

    protected void Start()
    {
    }

    /// <summary>
    /// The type is cast back from the save record's stored value. OnDooberDestinationReached uses
    /// these three values.
    /// </summary>
    public virtual void Initialize(Doober aDoober)
    {
        UniqueId = aDoober.UniqueId;
        Type = (EDooberType)aDoober.SaveData.Type;
		Quantity = aDoober.SaveData.Quantity;
    }

    public virtual void MoveToDestination(Transform aTravelDestination)
    {
        MoveToDestination(aTravelDestination, null);
    }

    public virtual void MoveToDestination(Transform aTravelDestination, Action<HudDoober> aCallback)
    {
		gameObject.SetActive(true);
	    MoveToDestinationInternal(aTravelDestination, aCallback);
    }

    /// <summary>
    /// Empty here; subclasses may override it to react to DooberModule.IsHudDoobersVisible.
    /// </summary>
    public virtual void SetActive(bool aIsActive)
    {
        
    }

    /// <summary>
    /// The sprite is reset onto this object's origin, then moved in world space toward the target's
    /// position as sampled at the start, easing in and out over DooberTravelDuration.
    /// </summary>
    void MoveToDestinationInternal(Transform aTravelDestination, Action<HudDoober> aCallback = null)
    {
        mCallback = aCallback;

        m_SpriteTarget.transform.localPosition = Vector3.zero;
        DOTween.Kill(transform, false);
        var tweener = m_SpriteTarget.DOMove(aTravelDestination.position, DooberTravelDuration);
        tweener.SetEase(Ease.InOutQuad);
        tweener.SetAutoKill();
        tweener.OnComplete(OnTweenComplete);
    }

    /// <summary>
    /// The callback runs before the event; DooberModule's handler returns this object to the pool.
    /// </summary>
    void OnTweenComplete()
    {
        if (mCallback != null) {
            mCallback(this);
        }
        if (DestinationReached != null) {
            DestinationReached(this);
        }
    }
}
