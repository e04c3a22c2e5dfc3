/*
 * Shows a recording indicator whose dot toggles once per second. Show starts the blink only if it
 * is not already running, and Hide stops it and clears the reference so the next Show starts it
 * again.
 */
using System.Collections;
using UnityEngine;

public class RecordingFeedback : MonoBehaviour 
{
	public GameObject BlinkingDot;

	private IEnumerator mBlinkingCoroutine;
    
	public void Show()
	{
		gameObject.SetActive(true);
		BlinkingDot.SetActive(true);

        if (mBlinkingCoroutine != null)
        {
            return;
        }
		
		mBlinkingCoroutine = BlinkCoroutine();
		StartCoroutine(mBlinkingCoroutine);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
        
        if (mBlinkingCoroutine == null)
        {
            return;
        }
		
		StopCoroutine(mBlinkingCoroutine);
		mBlinkingCoroutine = null;
	}

	private IEnumerator BlinkCoroutine()
	{
		while(true)
		{
			yield return new WaitForSeconds(1);
			BlinkingDot.SetActive(!BlinkingDot.activeSelf);
		}
	}
}
