/*
 * Creates the manager prefab only when no ApplicationManager singleton exists yet, then removes
 * itself.
 */
using BelmeZa;
using UnityEngine;

public class ApplicationManagerSpawner : MonoBehaviour
{
    public GameObject ManagerGameObject;

    protected void Awake()
    {
        if (!MonoSingleton<ApplicationManager>.IsInstantiated)
            GameObjectExtensions.Instantiate(ManagerGameObject);

        Destroy(gameObject);
    }
}
