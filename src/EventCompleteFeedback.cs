/*
 * Fades a label in, holds it, fades it out, then destroys its own GameObject. Start sets things
 * up, and one coroutine runs the fade in, the hold and the fade out in order.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using BelmeZa;
using UnityEngine.UI;
using Event = allalor.conman.minigame.traversal.Event;

public class EventCompleteFeedback : MonoBehaviour
{
	[SerializeField] private Text m_Label;
	private SuspendForSeconds suspend;
	private readonly float TRANSITION_TIME = 5.00f; 
	private readonly float ALPHA_SCALING_RATE = 0.05f;
	
	void Start () 
	{
		suspend = TimeModule.Instance.SuspendForSeconds(ETimeContext.Convention, TRANSITION_TIME);
		// The label is hidden before the first frame, so it can't flash at full opacity before the
		// fade starts.
		m_Label.canvasRenderer.SetAlpha(0f);
		StartCoroutine(ShowCoroutine());
	}

	private IEnumerator ShowCoroutine()
	{
		float alpha = 0f;
		// Each frame adds 0.05 to alpha, so the fade takes about 20 frames whatever the frame
		// rate.
		while (alpha < 1f)
		{
			alpha += ALPHA_SCALING_RATE;
			m_Label.canvasRenderer.SetAlpha(alpha);

			yield return null;
		}

		// The label holds at full opacity while the suspend created in Start is yielded, which
		// lasts TRANSITION_TIME (5 seconds) in the Convention time context.
		yield return suspend;

		while (alpha > 0f)
		{
			alpha -= ALPHA_SCALING_RATE;
			m_Label.canvasRenderer.SetAlpha(alpha);
			
			yield return null;
		}
		
		GameObject.Destroy(gameObject);
		
	}
}
