using UnityEngine;

/// <summary>
/// Panel of the combat assignment popup that describes the targeted enemies; its content is laid
/// out in the popup's prefab.
/// </summary>
public class EnemyInfoPanel : MonoBehaviour
{
}
