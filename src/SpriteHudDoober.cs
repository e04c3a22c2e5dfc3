/*
 * Shows a collected doober on the HUD as its sprite and formatted quantity, copying the sprite
 * name from the doober's child renderer.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteHudDoober : HudDoober
{
	public string SpriteName { get; set; }
	public Text m_QuantityText;
	private ImageIgloo mImageIgloo;

	protected void Start()
	{
		base.Start();
		GetImageComponent();
		SetImageSprite();
	}

	public override void Initialize(Doober aDoober)
	{
		base.Initialize(aDoober);
		SpriteRendererIgloo spriteRenderer = aDoober.GetComponentInChildren<SpriteRendererIgloo>();
		SpriteName = spriteRenderer.SpriteName;

		m_QuantityText.text = LocalizationUtil.Format(aDoober.SaveData.Quantity);
		
		// Before Start has found the image, Initialize skips this step and Start applies the
		// sprite later, so either call order works.
		if (mImageIgloo == null) {
			return;
		}

		SetImageSprite();
	}
	
	private void GetImageComponent()
	{
		mImageIgloo = GetComponentInChildren<ImageIgloo>();
	}

	private void SetImageSprite()
	{
		mImageIgloo.ChangeSprite(SpriteName);
        mImageIgloo.SetNativeSize();
	}
    public override void SetActive(bool aIsActive)
    {
        mImageIgloo.gameObject.SetActive(aIsActive);
    }
}
