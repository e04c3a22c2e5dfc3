using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating combat number: rises and drifts sideways over 2 seconds, fading out during the second
/// half, then hands itself back through the callback.
/// </summary>
public class BasicCombatIndicator : MonoBehaviour
{
	public Text m_Label;

	/// <summary>
	/// Kill any running tween when destroyed to avoid any error.
	/// </summary>
	protected void OnDestroy()
	{
		DOTween.Kill(m_Label, false);
		DOTween.Kill(transform, false);
	}

	public void UpdateLabel(string aLabelText)
	{
		// Reset alpha to avois weird behavior when reusing an already transparent indicator.
		var color = m_Label.color;
		color.a = 1.0f;
		m_Label.color = color;

		m_Label.text = aLabelText;
	}

	public void Run(System.Action<BasicCombatIndicator> aCallback)
	{
		// Horizontal drift is random within plus or minus 120 local units, so several numbers at
		// one spot fan out instead of stacking.
		var randomXOffset = Random.Range(-120.0f, 120.0f);
		var position = transform.localPosition + new Vector3(randomXOffset, 80.0f, 0.0f);

		// The fade starts after a 1 second delay and lasts 1 second, so it ends with the 2 second
		// move; the label is fully transparent on release.
		m_Label.DOFade(0.0f, 1.0f).SetDelay(1.0f);
		// The callback fires only when the move finishes, so a tween killed early never returns
		// the indicator.
		transform.DOLocalMove(position, 2.0f).OnComplete(() => aCallback(this));
	}
}
