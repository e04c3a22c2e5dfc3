/*
 * Base for convention behaviours: Unity's Start and OnDestroy messages are forwarded to the
 * abstract OnStart and Destroy hooks, and subclasses set IsReady themselves.
 */
using BelmeZa;
using UnityEngine;

public abstract class AbstractConventionComponent : MonoBehaviour
{
    [SerializeField]
    protected ConventionController m_ConventionController;

    #region Properties
    public bool IsReady { get; protected set; }
    #endregion

    #region Methods
    protected abstract void Destroy();

    protected void OnDestroy()
    {
        Destroy();
    }

    protected abstract void OnStart();

    void Start()
    {
        OnStart();
    }

    public abstract void OnConventionReady();

    #endregion
}
