using UnityEngine;

public class DisableOnPlatform : MonoBehaviour
{
    public bool WindowsStandalone;


    void Awake()
    {
        Refresh();
    }

    void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
#if UNITY_STANDALONE_WIN
		if(WindowsStandalone)
		{
			gameObject.SetActive(false);
			return;
		}
#endif
    }
}
