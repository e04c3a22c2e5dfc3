/*
 * Doober that shows the sprite named by its type's DooberAttribute through a child
 * SpriteRendererIgloo, found in Start.
 */
using com.garrarel.conman.doober;
using UnityEngine;

public class SpriteDoober : Doober
{
	private SpriteRendererIgloo mSpriteRendererIgloo;

	public string SpriteName { get; set; }

	// Use this for initialization
	protected void Start()
	{
		GetImageComponent();
		SetImageSprite();
	}

	/// <summary>
	/// If this runs before Start, the renderer is still null, so only the name is stored and Start
	/// applies it. On later calls the renderer's scale is zeroed before the sprite is swapped.
	/// </summary>
	public override void Initialize(DooberAttribute aDooberAttribute)
	{
		base.Initialize(aDooberAttribute);

		SpriteName = aDooberAttribute.SpriteName;
		if (mSpriteRendererIgloo == null) {
			return;
		}

    	mSpriteRendererIgloo.transform.localScale = Vector3.zero;

		SetImageSprite();
	}

	private void GetImageComponent()
	{
		mSpriteRendererIgloo = GetComponentInChildren<SpriteRendererIgloo>();
	}

	private void SetImageSprite()
	{
		mSpriteRendererIgloo.ChangeSprite(SpriteName);
	}
}
