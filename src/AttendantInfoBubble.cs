/*
 * Shows a short-lived name label that destroys itself three seconds after waking, or at once when
 * disabled. Initialize sets the text, and the theme overload also picks a colour per booth theme,
 * with white for any theme not listed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AttendantInfoBubble : MonoBehaviour
{
	#region -> Exposed to inspector
	public Text Name;

	public Image BackGroundImage;
	#endregion

	#region -> Private variables
	private Coroutine RemoveInfoBubbleCoroutine = null;
	#endregion

	#region -> Unity methods
	public void Awake()
	{
		RemoveInfoBubbleCoroutine = StartCoroutine(BubbleLifeCoroutine());
	}

	private void OnDisable()
	{
		Destroy(gameObject);
	}

	public void OnDestroy()
	{
		// The timed path clears the field before destroying, so this stop only runs when the
		// bubble is destroyed early, such as through OnDisable.
		if (RemoveInfoBubbleCoroutine != null)
		{
			StopCoroutine(RemoveInfoBubbleCoroutine);
		}
	}
	#endregion

	#region -> Public Methods
	public void Initialize(string aName)
	{
		Name.text = aName;
	}

	public void Initialize(string aName, EBoothTheme aTheme)
	{
		Name.text = aName;

		switch (aTheme)
		{
			case EBoothTheme.Fantasy:
			{
				Name.color = new Color32(19, 255, 0, 255);
			}
			break;
			case EBoothTheme.SciFi:
			{
				Name.color = new Color32(0, 222, 255, 255);
			}
			break;
			case EBoothTheme.Horror:
			{
				Name.color = new Color32(229, 127, 255, 255);
			}
			break;
			case EBoothTheme.Supers:
			{
				Name.color = new Color32(255, 0, 0, 255);
			}
			break;
			default:
			{
				Name.color = new Color32(255, 255, 255, 255);
			}
			break;
		}
	}
	#endregion

	#region -> Private methods
	private void RemoveInfoBubble()
	{   
		RemoveInfoBubbleCoroutine = null;
		Destroy(gameObject);
	}

	private IEnumerator BubbleLifeCoroutine()
	{
		// Awake starts this coroutine, so the three seconds count from creation, not from
		// Initialize.
		yield return new WaitForSeconds(3.0f);
		RemoveInfoBubble();
	}
	#endregion

}
