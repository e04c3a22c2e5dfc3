/*
 * Tints a Text component with the colour chosen by AbstractColorLink, fading over the colour
 * block's fade duration.
 */
namespace BelmeZa
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class TextColorLink : AbstractColorLink<Text>
    {
        public TextColorLink() : base() { }

        protected new void Awake()
        {
            Target = GetComponent<Text>();

            // Without a Text component the link disables itself and skips base.Awake.
            if(Target == null)
            {
                UnityEngine.Debug.LogError(string.Format("{0} :: A Text component is required", typeof(TextColorLink)), gameObject);
                enabled = false;
                return;
            }

            base.Awake();
        }

        protected override void ColorUpdated(bool aInstant)
        {
            base.ColorUpdated(aInstant);

            StartColorTween(m_CurrentColor * m_Colors.colorMultiplier, aInstant, m_Colors.fadeDuration);
        }

        protected void StartColorTween(Color aTargetColor, bool aInstant, float aFadeDuration)
        {
            // Inactive text is not tweened; an instant update fades over 0 seconds, and the fade
            // ignores time scale and includes alpha.
            if (Target.IsActive())
                Target.CrossFadeColor(aTargetColor, aInstant ? 0f : aFadeDuration, true, true);
        }
    }
}
