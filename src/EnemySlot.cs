using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One enemy of the targeted group in the combat assignment popup: shows the enemy's face icon
/// (placed under m_FaceIconContainer by the popup), a highlight while selected, and reports a
/// press on its button.
/// </summary>
public class EnemySlot : MonoBehaviour
{
    public GameObject m_FaceIconContainer;
    public GameObject SelectionHighlight;
    public Button Button;

    public EnemyController Enemy;

    public event Action<EnemySlot> Pressed;

    private bool mSelected;

    public bool Selected
    {
        get { return mSelected; }
        set
        {
            mSelected = value;
            if (SelectionHighlight != null)
            {
                SelectionHighlight.SetActive(value);
            }
        }
    }

    private void Awake()
    {
        if (Button != null)
        {
            Button.onClick.AddListener(OnButtonPressed);
        }
    }

    public void OnButtonPressed()
    {
        if (Pressed != null)
        {
            Pressed(this);
        }
    }
}
